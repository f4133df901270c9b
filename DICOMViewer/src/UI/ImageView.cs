/*
 * Displays an image inside a control, either fitted to the control or placed by a manual zoom and
 * pan offset, with height stretched by the ratio of the Y to X resolution. Painting centers the
 * image and adds the offset, and property setters invalidate the control so each change repaints.
 * While the space key is held, read live through Win32, a left-button drag moves the offset,
 * divided by zoom so the image follows the pointer. Mouse, focus and key handlers switch among
 * three cursors to show whether dragging is possible or under way.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;

using DICOMViewer.Windows;

namespace DICOMViewer.UI {
    /// <summary>
    /// 画像の表示機能の付いたコントロールです
    /// </summary>
    public partial class ImageView : Control {
        // フィールド宣言部
        private double resoX = 1;
        /// <summary>
        /// Only the ratio resoY / resoX is used: with resoX 1 and resoY 2, the image is drawn twice
        /// as tall relative to its width.
        /// </summary>
        private double resoY = 1;
        /// <summary>
        /// The Zoom setter keeps this between 1 and 100.
        /// </summary>
        private double zoom = 1;
        private bool use_space_to_drag = true;
        private bool use_back_image = true;
        private bool auto_zoom = false;
        /// <summary>
        /// When null, the control's Text is drawn centered instead.
        /// </summary>
        private Image image_ = null;
        /// <summary>
        /// Pan offset in unscaled image pixels; painting multiplies it by zoom and adds it to the
        /// centered placement.
        /// </summary>
        private PointF position = new PointF(0, 0);
        /// <summary>
        /// Drag start: the offset is copied into point1 and the pointer location into point2 on
        /// mouse down, and moves are measured from them.
        /// </summary>
        private PointF point1 = new Point();
        private PointF point2 = new Point();
        private PointF point3 = new Point();

        [Description("コントロール内で表示する画像")]
        [Category("表示")]
        [DefaultValue(null)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Image Image {
            get { return image_; }
            set {
                image_ = value;
                this.Invalidate(false);
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像のX軸方向の解像度")]
        [DefaultValue(1.0)]
        public double ResolutoinX {
            get { return resoX; }
            // Zero or negative values are ignored and the old resolution kept.
            set {
                if (value > 0) {
                    resoX = value;
                    this.Invalidate(false);
                }
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像のY軸方向の解像度")]
        [DefaultValue(1.0)]
        public double ResolutoinY {
            get { return resoY; }
            set {
                if (value > 0) {
                    resoY = value;
                    this.Invalidate(false);
                }
            }
        }

        [Category("表示")]
        [Description("コントロール内の画像をスペースキーが押されているときにドラッグする")]
        [DefaultValue(true)]
        public bool UseSpaceDrag {
            get { return use_space_to_drag; }
            set {
                use_space_to_drag = value;
            }
        }

        [Category("表示")]
        [Description("背景画像を表示するかどうか")]
        [DefaultValue(true)]
        public bool UseBackgroundImage {
            get { return use_back_image; }
            set {
                use_back_image = value;
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像の拡大率")]
        [DefaultValue(1.0)]
        public double Zoom {
            get { return zoom; }
            set {
                // Values at or below 0 are ignored. Values up to 1 clamp to 1 and reset the
                // offset, so an unzoomed image is centered; 0.5 gives zoom 1 at offset (0,0), and
                // 250 gives 100.
                if (value > 0) {
                    zoom = value;
                    if (zoom <= 1.0) {
                        zoom = 1.0;
                        position = new PointF(0, 0);
                    }
                    else if (zoom > 100) {
                        zoom = 100;
                    }
                    this.Invalidate(false);
                }
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像の拡大率を自動で調整するかどうか")]
        [DefaultValue(false)]
        public bool AutoZoom {
            get { return auto_zoom; }
            // When true, painting ignores Zoom and Position.
            set {
                auto_zoom = value;
                this.Invalidate(false);
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像の左上の位置")]
        public Point Position {
            // Fractions are truncated, so an offset of (-2.7, 3.9) reads as (-2, 3).
            get { return new Point((int)position.X, (int)position.Y); }
            set {
                position.X = value.X;
                position.Y = value.Y;
                this.Invalidate(false);
            }
        }

        [Category("表示")]
        [Description("コントロール内で表示する画像の左上の位置")]
        public PointF PositionF {
            get { return position; }
            set {
                position = value;
                this.Invalidate(false);
            }
        }

        /// <summary>
        /// Queries the key state at call time rather than following key events.
        /// </summary>
        protected static bool IsDragKeyPressed {
            get {
                return Win32.IsKeyPressed(Keys.Space);
            }
        }

        public ImageView() {
            // Double buffering avoids flicker on redraws during drags, and ResizeRedraw repaints
            // the whole control on resize so centering is recomputed.
            this.DoubleBuffered = true;
            this.ResizeRedraw = true;
            this.InitializeComponent();
        }

        protected override void OnPaint(PaintEventArgs e) {
            Graphics g = e.Graphics;
            System.Drawing.Drawing2D.SmoothingMode orgSm = g.SmoothingMode;
            g.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.HighSpeed;
            System.Drawing.Drawing2D.InterpolationMode orgIm = g.InterpolationMode;
            // Nearest-neighbour sampling shows each pixel as a sharp block when zoomed; both modes
            // are restored after drawing.
            g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.NearestNeighbor;
            if (image_ != null) {
                // Fit mode ignores Zoom and Position. It takes the smaller ratio so the whole
                // width and stretched height fit. For a 400x300 control and a 200x200 image, the
                // ratios are 2 and 1.5, so the image is drawn 300 wide at left 50, top 0.
                if (this.AutoZoom == true && this.Image.Width != 0 && this.Image.Height != 0) {
                    double ratioW = (double)this.Width / this.Image.Width;
                    double ratioH = this.Height / (this.Image.Height * this.resoY / this.resoX);
                    double ratio = ratioW < ratioH ? ratioW : ratioH;
                    double left = (this.Width - image_.Width * ratio) / 2;
                    double top = (this.Height - image_.Height * this.resoY / this.resoX * ratio) / 2;
                    double imageWidth = image_.Width * ratio;
                    double imageHeight = image_.Height * this.resoY / this.resoX * ratio;
                    g.DrawImage(image_, new RectangleF((float)left, (float)top, (float)imageWidth, (float)imageHeight));
                }
                else {
                    // For a 400x300 control, a 200x100 image, zoom 2, equal resolutions and offset
                    // (10,0): left is 20 + (400 - 400) / 2 = 20, top is 0 + (300 - 200) / 2 = 50,
                    // and the image is drawn 400x200.
                    double rz = this.zoom;
                    double left = position.X * rz + (this.Width - image_.Width * rz) / 2;
                    double top = position.Y * rz + (this.Height - image_.Height * this.resoY / this.resoX * rz) / 2;
                    double imageWidth = image_.Width * rz;
                    double imageHeight = image_.Height * this.resoY / this.resoX * rz;
                    g.DrawImage(image_, new RectangleF((float)left, (float)top, (float)imageWidth, (float)imageHeight));
                }
            }
            else {
                // With no image, the control's Text is drawn centered in ForeColor.
                SolidBrush brush = new SolidBrush(this.ForeColor);
                StringFormat sf = new StringFormat();
                sf.Alignment = StringAlignment.Center;
                sf.LineAlignment = StringAlignment.Center;
                g.DrawString(this.Text, this.Font, brush, new RectangleF(0, 0, Width, Height), sf);
                brush.Dispose();
                sf.Dispose();
            }
            g.SmoothingMode = orgSm;
            g.InterpolationMode = orgIm;
        }

        protected override void OnPaintBackground(PaintEventArgs e) {
            // With the background image turned off, the control is filled with plain BackColor.
            if (use_back_image) {
                base.OnPaintBackground(e);
            }
            else {
                using (Brush brush = new SolidBrush(BackColor)) {
                    e.Graphics.FillRectangle(brush, this.ClientRectangle);
                }
            }
        }

        protected override void OnMouseDown(MouseEventArgs e) {
            // Taking focus lets the control receive the space key events that change the cursor.
            this.Focus();
            if (use_space_to_drag && ImageView.IsDragKeyPressed && e.Button == MouseButtons.Left) {
                this.Cursor = CustomCursors.Dragging;
            }
            // Every press records the start offset and pointer, so a drag always begins from the
            // current position.
            point1 = position;
            point2 = point3 = e.Location;
            base.OnMouseDown(e);
        }

        protected override void OnMouseMove(MouseEventArgs e) {
            if (use_space_to_drag && ImageView.IsDragKeyPressed) {
                if (e.Button == MouseButtons.Left) {
                    this.Cursor = CustomCursors.Dragging;
                    // The pointer's move is divided by zoom: at zoom 2, moving 40 pixels right
                    // adds 20 to the offset, which paints as 40 screen pixels, so the image tracks
                    // the cursor.
                    position.X = (float)(point1.X + (e.X - point2.X) / zoom);
                    position.Y = (float)(point1.Y + (e.Y - point2.Y) / zoom);
                    this.Invalidate(false);
                }
                else {
                    this.Cursor = CustomCursors.Drag;
                }
            }
            else {
                // Without the space key, the cursor goes back to the default.
                this.Cursor = CustomCursors.Default;
            }
            base.OnMouseMove(e);
        }

        protected override void OnMouseUp(MouseEventArgs e) {
            // After a drag release with space still held, the cursor returns to the open drag
            // cursor.
            if (use_space_to_drag && ImageView.IsDragKeyPressed && e.Button == MouseButtons.Left) {
                this.Cursor = CustomCursors.Drag;
            }
            else {
                this.Cursor = CustomCursors.Default;
            }
            base.OnMouseUp(e);
        }

        protected override void OnEnter(EventArgs e) {
            if (use_space_to_drag && ImageView.IsDragKeyPressed) {
                this.Cursor = CustomCursors.Drag;
            }
            base.OnEnter(e);
        }

        protected override void OnLeave(EventArgs e) {
            if (use_space_to_drag && ImageView.IsDragKeyPressed) {
                this.Cursor = CustomCursors.Drag;
            }
            base.OnLeave(e);
        }

        protected override void OnKeyDown(KeyEventArgs e) {
            // The cursor changes only from the default, so a drag under way keeps its dragging
            // cursor.
            if (use_space_to_drag && e.KeyCode == Keys.Space && this.Cursor == CustomCursors.Default) {
                this.Cursor = CustomCursors.Drag;
            }
            base.OnKeyDown(e);
        }

        protected override void OnKeyUp(KeyEventArgs e) {
            // Releasing space restores the default cursor even when UseSpaceDrag is off.
            if (e.KeyCode == Keys.Space && this.Cursor != CustomCursors.Default) {
                this.Cursor = CustomCursors.Default;
            }
            base.OnKeyUp(e);
        }
    }
}
