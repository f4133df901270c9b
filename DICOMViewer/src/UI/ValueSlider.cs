/*
 * A composite control that pairs a NumericUpDown with a TracBar, so a decimal value can be either
 * typed or dragged, and keeps the two in step. The slider works in whole positions from 0 upward.
 * Each position is worth 1/iKeta of a unit, where iKeta is 10 to the power of DecimalPlaces, and
 * the current value is cached in vValue. Edits in the box move the slider, and slider moves
 * rewrite the box. During each of these updates the box's handler is unhooked or RaiseEvents is
 * cleared, so the change does not bounce back. Both paths report through ValueChanged, and the
 * slider's ValueChanging is passed on as ValueChanging.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace DICOMViewer.UI
{
    public class ValueSlider : System.Windows.Forms.UserControl
    {
        /// <summary>
        /// Delegate type used only to hand the deferred box update to BeginInvoke.
        /// </summary>
        protected delegate void UpdateTextHandler();

        /// <summary>
        /// Applied to the box only when EditDisplayWidth is set; until then the box keeps the width
        /// of 52 given in InitializeComponent.
        /// </summary>
        private int EditDisplayWidth_ = 56;
        /// <summary>
        /// Cached current value, kept within Minimum..Maximum by the Value setter and by the
        /// clamping in the slider handlers.
        /// </summary>
        private decimal vValue;
        /// <summary>
        /// Scale from value units to slider positions, equal to 10^DecimalPlaces: 1 for whole
        /// numbers, 100 for two decimals. It is a decimal so that position / iKeta divides exactly.
        /// </summary>
        private decimal iKeta = 1;
        /// <summary>
        /// When false, the handlers below do not raise ValueChanged or ValueChanging, and
        /// CanRaiseEvents also reports false.
        /// </summary>
        private bool raiseEvents = true;

        /// <summary>
        /// Designer container; Dispose releases it only if it is not null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.NumericUpDown numericEdit;
        private TracBar trackBar;
        private System.Windows.Forms.Panel trackPanel;

        /// <summary>
        /// Backing delegates for the public events. The handlers below invoke them directly, after
        /// checking RaiseEvents.
        /// </summary>
        private event EventHandler ValueChanged_;
        private event EventHandler ValueChanging_;

        // [ イベント ]

        /// <summary>
        /// コントロールの値が変更したときに発生
        /// </summary>
        [Description("コントロールの値が変更したときに発生します。")]
        [Category("アクション")]
        public event EventHandler ValueChanged
        {
            add { ValueChanged_ += value; }
            remove { ValueChanged_ -= value; }
        }
        /// <summary>
        /// コントロールの値が変更しているときに発生
        /// </summary>
        [Description("コントロールの値が変更しているときに発生します。")]
        [Category("アクション")]
        public event EventHandler ValueChanging
        {
            add { ValueChanging_ += value; }
            remove { ValueChanging_ -= value; }
        }

        /// <summary>
        /// イベントを発生させていいかどうか
        /// </summary>
        [Category("イベント")]
        [Description("イベントを発生させるかどうか")]
        [DefaultValue(true)]
        protected override bool CanRaiseEvents
        {
            // Events are allowed only when both the base setting and RaiseEvents allow them.
            get { return base.CanRaiseEvents && RaiseEvents; }
        }

        /// <summary>
        /// イベントを発生させていいかどうか
        /// </summary>
        [Category("動作")]
        [Description("イベントを送信するかどうか")]
        [DefaultValue(true)]
        public bool RaiseEvents
        {
            get { return raiseEvents; }
            set { raiseEvents = value; }
        }

        // [ データ ]

        /// <summary>
        /// コントロールの最小のデータ（数値）
        /// </summary>
        [Category("データ")]
        [Description("コントロールが保持するデータの最小値")]
        [DefaultValue(typeof(decimal), "0")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Minimum
        {
            get { return numericEdit.Minimum; }
            set
            {
                numericEdit.Minimum = value;
                // The slider runs from 0 to the span times iKeta, rounded half up; for example,
                // Minimum 0, Maximum 10 and DecimalPlaces 2 give a Maximum of 1000.
                trackBar.Maximum = (int)((Maximum - Minimum)*iKeta + 0.5M);
                // Value is rounded half up to the nearest position, as in the Value setter.
                trackBar.Value = (int)((Value - Minimum)*iKeta + 0.5M);
            }
        }

        /// <summary>
        /// コントロールの最大のデータ（数値）
        /// </summary>
        [Category("データ")]
        [Description("コントロールが保持するデータの最大値")]
        [DefaultValue(typeof(decimal), "10")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Maximum
        {
            get { return numericEdit.Maximum; }
            set
            {
                numericEdit.Maximum = value;
                // Same recalculation as in Minimum, so the slider's range and position follow a
                // change to either bound.
                trackBar.Maximum = (int)((Maximum - Minimum) * iKeta + 0.5M);
                trackBar.Value = (int)((Value - Minimum) * iKeta + 0.5M);
            }
        }

        /// <summary>
        /// コントロールの現在の値（数値）
        /// </summary>
        [Category("データ")]
        [Description("コントロールが保持するデータの現在値")]
        [DefaultValue(typeof(decimal), "0")]
        [RefreshProperties(RefreshProperties.Repaint)]
        public decimal Value
        {
            get
            {
                return vValue;
            }
            set
            {
                // Values outside Minimum..Maximum are dropped without notice and Value stays as it
                // was, so the bounds must be set first.
                if(Minimum <= value && value <= Maximum)
                {
                    vValue = value;
                    // For example, with Minimum 0, iKeta 10 and a value of 2.35: 23.5 + 0.5 =
                    // 24.0, giving position 24. The cast truncates, which rounds half up for these
                    // non-negative offsets.
                    int iValue = (int)((Value- Minimum) * iKeta + 0.5M);
                    // Capped at the slider's Maximum in case rounding up lands past it.
                    trackBar.Value = (iValue < trackBar.Maximum) ? iValue : trackBar.Maximum;
                    UpdateText();
                }
            }
        }

        /// <summary>
        /// 小数部を何桁まで表示するか
        /// </summary>
        [Category("データ")]
        [Description("小数部の桁数")]
        [DefaultValue(0)]
        public int DecimalPlaces
        {
            get { return numericEdit.DecimalPlaces; }
            set
            {
                numericEdit.DecimalPlaces = value;
                // Rebuilt from 1 each time, so DecimalPlaces 3 gives 1000 whatever the earlier
                // setting was.
                iKeta = 1;
                for (int i = 0; i < value;i++ )
                {
                    iKeta *= 10;
                }
                // Assigning each bound to itself reruns its setter, which rescales the slider
                // range and position to the new iKeta.
                Minimum = Minimum;
                Maximum = Maximum;
            }
        }
        /// <summary>
        /// 増減ボタンを押したときに値を増減させる間隔
        /// </summary>
        [Category("データ")]
        [Description("数値のアップダウンコントロールのステップ")]
        [DefaultValue(typeof(decimal), "1")]
        public decimal Increment
        {
            get { return numericEdit.Increment; }
            set { numericEdit.Increment = value; }
        }
        /// <summary>
        /// マウスのクリックや、Page UP および Page DOWN キーを押したとき、トラックバーが移動する値
        /// </summary>
        [Category("データ")]
        [Description("マウスのクリックや、PAGE UP および PAGE DOWN キーを押したときに、スライダが移動するポジションの数")]
        [DefaultValue(typeof(decimal), "5")]
        public decimal LargeChange
        {
            // Stored on the slider as positions and divided back into value units; 5 positions at
            // iKeta 10 read as 0.5.
            get { return trackBar.LargeChange / iKeta; }
            // Converted to positions with truncation; for example, with iKeta 1 a value of 2.7
            // becomes 2 positions.
            set { trackBar.LargeChange = (int)(value * iKeta); }
        }
        /// <summary>
        /// キーボードの入力（ 方向キー ）に対して、TrackBar コントロールが実行するスクロール距離のカウント数を取得または設定します。
        /// </summary>
        [Category("データ")]
        [Description("キーボードの入力（方向キー）に対して、スライダが移動するポジションの数")]
        [DefaultValue(typeof(decimal), "1")]
        public decimal SmallChange
        {
            get { return trackBar.SmallChange / iKeta; }
            set { trackBar.SmallChange = (int)(value * iKeta); }
        }

        // [ 表示 ]
        /// <summary>
        /// スライダ全体に対する目盛りの数を取得または設定します。
        /// </summary>
        [Category("データ")]
        [Description("スライダ全体に対するメモリマークの数")]
        [DefaultValue(10)]
        public int TickNum
        {
            get
            {
                return trackBar.TickNum;
            }
            set
            {
                trackBar.TickNum = value;
            }
        }
        /// <summary>
        /// ツールチップを表示するかどうか
        /// </summary>
        [Category("表示")]
        [Description("トラックバー上のボタンにマウスが来た時にツールチップを表示するかどうか")]
        [DefaultValue(true)]
        public bool ShowToolTip
        {
            get { return trackBar.ShowToolTip; }
            set { trackBar.ShowToolTip = value; }
        }
        /// <summary>
        /// エディットボックスの幅
        /// </summary>
        [Category("表示")]
        [Description("数値を表示するエディットボックスの幅（スピンボタン込み）")]
        [DefaultValue(52)]
        public int EditDisplayWidth
        {
            get { return EditDisplayWidth_; }
            set
            {
                // Values of 1 or less are ignored. An accepted width also triggers a layout pass,
                // so the slider panel takes the space that remains.
                if (value > 1)
                {
                    EditDisplayWidth_ = value;
                    numericEdit.Width = EditDisplayWidth_;
                    PerformLayout();
                }
            }
        }
        /// <summary>
        /// 目盛りの位置のスタイル
        /// </summary>
        [Category("表示")]
        [Description("目盛をレンジバーのどこに表示するか")]
        [DefaultValue(TickStyle.BottomRight)]
        public TickStyle TickStyle
        {
            get { return trackBar.TickStyle; }
            set { trackBar.TickStyle = value; }
        }
        public ValueSlider()
        {
            InitializeComponent();
            // Position 0 always stands for Minimum, and every conversion here is offset by
            // Minimum.
            trackBar.Minimum = 0;
            // Matching heights keep the slider and the box aligned in the fixed 19-pixel row that
            // SetBoundsCore enforces.
            trackBar.Height = numericEdit.Height;
            SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            SetStyle(ControlStyles.UserPaint, true);
            SetStyle(ControlStyles.FixedHeight, true);
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            BackColor = System.Drawing.Color.Transparent;
        }
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // The control is never narrower than 110 pixels, and any requested height is replaced
            // by 19.
            width = (width < 110) ? 110 : width;
            base.SetBoundsCore(x, y, width, 19, specified);
        }
        protected override void OnGotFocus(EventArgs e)
        {
            // Focusing the control selects the whole number in the box, so typing replaces it.
            numericEdit.Select(0, numericEdit.Text.Length);
            base.OnGotFocus(e);
        }
        private void numericEdit_ValueChanged(object sender, System.EventArgs e)
        {
            // Events are turned off while the slider is moved, so that its change does not
            // echo back here; the old setting is put back before ValueChanged fires. The value
            // and the slider follow the edit box even while RaiseEvents is off.
            bool temp = RaiseEvents;
            RaiseEvents = false;
            vValue = numericEdit.Value;
            int iValue = (int)((numericEdit.Value - numericEdit.Minimum) * iKeta + 0.5M);
            // Same half-up conversion as in the Value setter; a position outside the slider's
            // range leaves the slider where it is.
            if (trackBar.Minimum <= iValue && iValue <= trackBar.Maximum)
            {
                trackBar.Value = iValue;
            }
            RaiseEvents = temp;
            if (RaiseEvents && ValueChanged_ != null)
            {
                ValueChanged_(this, e);
            }
        }
        private void trackBar_ValueChanged(object sender, System.EventArgs e)
        {
            // The box's handler is unhooked so that rewriting its text is not taken as a typed
            // edit that fires ValueChanged a second time.
            numericEdit.ValueChanged -= new System.EventHandler(this.numericEdit_ValueChanged);
            // Converts a position back to a value: position 24 with iKeta 10 and Minimum 0 gives
            // 2.4. The result is then clamped to the bounds.
            decimal val = trackBar.Value / iKeta + Minimum;
            if (val < Minimum)
                val = Minimum;
            else if (val > Maximum)
                val = Maximum;
            vValue = val;
            UpdateText();
            numericEdit.ValueChanged += new System.EventHandler(this.numericEdit_ValueChanged);
            if (RaiseEvents && ValueChanged_ != null)
            {
                ValueChanged_(this, e);
            }
        }
        private void trackBar_ValueChanging(object sender, System.EventArgs e)
        {
            numericEdit.ValueChanged -= new System.EventHandler(this.numericEdit_ValueChanged);
            // Same conversion as in trackBar_ValueChanged, but reported through ValueChanging
            // instead of ValueChanged.
            decimal val = trackBar.Value / iKeta + Minimum;
            if (val < Minimum)
                val = Minimum;
            else if (val > Maximum)
                val = Maximum;
            vValue = val;
            UpdateText();
            numericEdit.ValueChanged += new System.EventHandler(this.numericEdit_ValueChanged);
            if (RaiseEvents && ValueChanging_ != null)
            {
                ValueChanging_(this, e);
            }
        }

        private void trackBar_DisplayTooltip(object sender, ToolTipEventArgs tooltip)
        {
            // The tooltip copies the box's formatted text, so it shows the same number of decimal
            // places as the box.
            tooltip.Text = numericEdit.Text;
        }
        protected void UpdateText()
        {
            // Skipped when the box already holds Value, so an unchanged value queues no update.
            if (numericEdit.Value != Value)
            {
                // Once the handle exists the edit box is updated later through the message queue,
                // with its handler unhooked as the slider handlers do, so the update does not raise
                // ValueChanged again; before that it is set right away.
                if (this.Created)
                    this.BeginInvoke(new UpdateTextHandler(delegate {
                        numericEdit.ValueChanged -= new System.EventHandler(this.numericEdit_ValueChanged);
                        __UpdateText__();
                        numericEdit.ValueChanged += new System.EventHandler(this.numericEdit_ValueChanged);
                    }));
                else
                    __UpdateText__();
            }
        }

        protected void __UpdateText__()
        {
            // NumericUpDown throws ArgumentOutOfRangeException for a value outside its own range,
            // so Value must lie within Minimum..Maximum when this runs.
            numericEdit.Value = Value;
        }
        protected override void Dispose(bool disposing)
        {
            // Components are released only on an explicit Dispose, not when called from a
            // finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: the box is docked left and the panel holding the slider fills the rest,
        /// with 3 pixels of left padding between them. The panel is added first, and WinForms docks
        /// in reverse z-order, so the box claims its strip before the panel fills the remainder.
        /// The int array passed to decimal gives the box a Maximum of 10.
        /// </summary>
        private void InitializeComponent()
        {
            this.numericEdit = new System.Windows.Forms.NumericUpDown();
            this.trackPanel = new System.Windows.Forms.Panel();
            this.trackBar = new TracBar();
            ((System.ComponentModel.ISupportInitialize)(this.numericEdit)).BeginInit();
            this.trackPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // numericEdit
            // 
            this.numericEdit.Dock = System.Windows.Forms.DockStyle.Left;
            this.numericEdit.Location = new System.Drawing.Point(0, 0);
            this.numericEdit.Maximum = new decimal(new int[] {
            10,
            0,
            0,
            0});
            this.numericEdit.Name = "numericEdit";
            this.numericEdit.Size = new System.Drawing.Size(52, 19);
            this.numericEdit.TabIndex = 0;
            this.numericEdit.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.numericEdit.ValueChanged += new System.EventHandler(this.numericEdit_ValueChanged);
            // 
            // trackPanel
            // 
            this.trackPanel.Controls.Add(this.trackBar);
            this.trackPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackPanel.Location = new System.Drawing.Point(52, 0);
            this.trackPanel.Name = "trackPanel";
            this.trackPanel.Padding = new System.Windows.Forms.Padding(3, 0, 0, 0);
            this.trackPanel.Size = new System.Drawing.Size(281, 19);
            this.trackPanel.TabIndex = 1;
            // 
            // trackBar
            // 
            this.trackBar.BackColor = System.Drawing.Color.Transparent;
            this.trackBar.Dock = System.Windows.Forms.DockStyle.Fill;
            this.trackBar.Location = new System.Drawing.Point(3, 0);
            this.trackBar.Name = "trackBar";
            this.trackBar.RaiseEvents = true;
            this.trackBar.Size = new System.Drawing.Size(278, 19);
            this.trackBar.TabIndex = 0;
            this.trackBar.Text = "tracBar1";
            this.trackBar.Value = 0;
            this.trackBar.ValueChanged += new System.EventHandler(this.trackBar_ValueChanged);
            this.trackBar.ValueChanging += new System.EventHandler(this.trackBar_ValueChanging);
            this.trackBar.DisplayTooltip += new ToolTipEventHandler(this.trackBar_DisplayTooltip);
            // 
            // ValueSlider
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.trackPanel);
            this.Controls.Add(this.numericEdit);
            this.Name = "ValueSlider";
            this.Size = new System.Drawing.Size(333, 19);
            this.Tag = "";
            ((System.ComponentModel.ISupportInitialize)(this.numericEdit)).EndInit();
            this.trackPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}

namespace DICOMViewer
{
    /// <summary>
    /// Carries tooltip text between the slider and its DisplayTooltip handler, along with an
    /// optional Tag for caller data. Text starts empty when the parameterless constructor is used.
    /// </summary>
    public class ToolTipEventArgs
    {
        private string tooltip_ = "";
        private Object tag_;


        public string Text { get { return tooltip_; } set { tooltip_ = value; } }
        public object Tag { get { return tag_; } set { tag_ = value; } }
        public ToolTipEventArgs()
        {
        }
        public ToolTipEventArgs(string tooltip)
        {
            tooltip_ = tooltip;
        }
        public ToolTipEventArgs(string tooltip, object obj)
        {
            tooltip_ = tooltip;
            tag_ = obj;
        }
    }

    /// <summary>
    /// Called before a tooltip is shown; the handler may change the text of e.
    /// </summary>
    public delegate void ToolTipEventHandler(object sender, ToolTipEventArgs e);
}
