/*
 * Implements a custom slider control that paints its own track, tick marks and thumb. It uses the
 * visual-style track bar renderer when one is available and falls back to plain ControlPaint
 * drawing otherwise. All geometry is derived in a chain: BaseRect, then BaseArrow and BaseBar,
 * then Arrow; GetValueByPosition inverts the Arrow mapping to turn a pointer into a value. A mouse
 * press sets IsRangeChanging, so value changes during the press raise the throttled ValueChanging,
 * and the release raises a single ValueChanged if the value moved; changes outside a press raise
 * ValueChanged directly. Keyboard steps act only while the internal hasFocus flag is set, and that
 * flag is set only by clicking the thumb.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;

using DICOMViewer.Windows;

namespace DICOMViewer.UI
{
	#region TracBar
	/// <summary>
	/// スライダのコントロールです。
	/// </summary>
	public class TracBar : System.Windows.Forms.Control
	{
		#region フィールド
		/// <summary>
		/// Owns toolTip and is disposed in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolTip toolTip;
		private Orientation orientation = Orientation.Horizontal;
		private int minimum = 0;
		/// <summary>
		/// Kept within [minimum, maximum] by the Value, Minimum and Maximum setters.
		/// </summary>
		private int position = 0;
		private int maximum = 10;
		/// <summary>
		/// Clamped to 1 through the number of values in the range by the TickNum setter; later
		/// Minimum or Maximum changes do not re-clamp it.
		/// </summary>
		private int tickNum = 10;
		private int largeChange = 5;
		private int smallChange = 1;
		private int barSize = 5;
		private bool isHover = false;
		private bool isPushed = false;
		/// <summary>
		/// Set when the thumb is clicked and cleared by a click on the track or elsewhere; it gates
		/// keyboard handling and also makes the thumb draw Hot. It is separate from the control's
		/// real focus.
		/// </summary>
		private bool hasFocus = false;
		/// <summary>
		/// True from mouse down to mouse up, and OnValueChange uses it to choose ValueChanging over
		/// ValueChanged.
		/// </summary>
		private bool bRangeChanging = false;
		/// <summary>
		/// Last pointer position during a press; a drag updates Value only when the pointer differs
		/// from it.
		/// </summary>
		private Point clickPos = new Point(0, 0);
		private bool bShowToolTip = true;
		/// <summary>
		/// Position captured when a press begins, compared with position when the press ends.
		/// </summary>
		private int oldPosition = 3;
		private bool raiseEvents = true;
		/// <summary>
		/// Lets OnMouseMove ignore repeated moves to the same point.
		/// </summary>
		private Point oldMousePoint = Point.Empty;
		/// <summary>
		/// 値が変わったときに発生するイベントです。
		/// </summary>
		private event EventHandler ValueChanged_;
		/// <summary>
		/// 値が変わっているときに発生するイベントです。
		/// </summary>
		private event EventHandler ValueChanging_;
		/// <summary>
		/// トゥールチップを表示する直前に呼び出され、表示する文字列を変更することができます
		/// </summary>
		private event ToolTipEventHandler DisplayTooltip_;
		private TickStyle tickStyle = TickStyle.BottomRight;
		#endregion フィールド

		#region コンストラクタ
		/// <summary>
		/// コントロールの作成を行います。
		/// </summary>
		public TracBar()
		{
			// Must run first, because toolTip is created here and the mouse handlers use it.
			InitializeComponent();

			// スタイルの設定
			SetStyle(ControlStyles.DoubleBuffer, true);
			// DoubleBuffer together with AllPaintingInWmPaint and UserPaint means all drawing is
			// done in OnPaint into one buffer, which avoids flicker.
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.ResizeRedraw, true);
			SetStyle(ControlStyles.UserMouse, true);
			SetStyle(ControlStyles.Selectable, true);
			// Setting BackColor to Transparent on the next line throws in WinForms unless this
			// style is enabled first.
			SetStyle(ControlStyles.SupportsTransparentBackColor, true);
			BackColor = Color.Transparent;
		}
		#endregion コンストラクタ

		#region イベント(イベント登録用)
		/// <summary>
		/// コントロールの値が変更されたときに発生します。
		/// 値をマウスなどで移動仕切ったときに発生します。<="ValueChanging"より優先して発生します。
		/// </summary>
		[System.ComponentModel.Category("アクション"), System.ComponentModel.Description("コントロールの値の範囲が変更したときに発生します。")]
		public event EventHandler ValueChanged
		{
			// The accessors forward to private delegates so that the On... methods can test them
			// for null and invoke them.
			add { ValueChanged_ += value; }
			remove { ValueChanged_ -= value; }
		}
		/// <summary>
		/// コントロールの値が変更中に発生します。
		/// 値をマウスでドラッグ中、Changeイベントに制御を返していない場合など、"ValueChanged"イベントより優先度の低い状態で発生します。
		/// </summary>
		[System.ComponentModel.Category("アクション"), System.ComponentModel.Description("コントロールの値の範囲の変更中に発生します。")]
		public event EventHandler ValueChanging
		{
			add { ValueChanging_ += value; }
			remove { ValueChanging_ -= value; }
		}
		/// <summary>
		/// ツールチップが表示する直前に呼ばれます。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.Description("ツールチップを表示する直前に呼び出され、表示する文字列を変更することができます。")]
		public event ToolTipEventHandler DisplayTooltip
		{
			add { DisplayTooltip_ += value; }
			remove { DisplayTooltip_ -= value; }
		}
		#endregion イベント(イベント登録用)

		#region プロパティ
		/// <summary>
		/// イベントを送信するか。
		/// </summary>
		[System.ComponentModel.Category("動作"), System.ComponentModel.DefaultValue(0), System.ComponentModel.Description("イベントを送信するかどうか")]
		public bool RaiseEvents
		{
			// When false, OnValueChanged and OnValueChanging raise nothing; DisplayTooltip is
			// unaffected.
			get { return raiseEvents; }
			set { raiseEvents = value; }
		}
		/// <summary>
		/// コントロールの向きを取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(Orientation.Horizontal), System.ComponentModel.Description("コントロールの向き")]
		public Orientation Orientation
		{
			set {
				// Every geometry property depends on orientation, so the whole control is
				// repainted.
				this.orientation = value;
				Invalidate();
			}
			get { return this.orientation; }
		}
		/// <summary>
		///	コントロールに表示する目盛りのスタイルを列挙値で取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(TickStyle.BottomRight), System.ComponentModel.Description("目盛をレンジバーのどこに表示するか")]
		public TickStyle TickStyle
		{
			set {
				this.tickStyle = value;
				Invalidate(false);
			}
			get { return this.tickStyle; }
		}
		/// <summary>
		///	表示する目盛の数を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(10), System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint), System.ComponentModel.Description("表示する目盛数")]
		public int TickNum
		{
			set {
				int num = value;
				// With Minimum 0 and Maximum 10 there are 11 values, so 20 becomes 11, while 0 or
				// a negative number becomes 1.
				if (num > this.maximum - this.minimum + 1)
					num = this.maximum - this.minimum + 1;
				if (num < 1)
					num = 1;
				if (num != this.tickNum) {
					this.tickNum  = num;
					Invalidate(false);
				}
			}
			get { return this.tickNum; }
		}
		/// <summary>
		///	真ん中のバーの幅を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(5), System.ComponentModel.Description("真ん中のバーの幅を取得または設定します。")]
		public int BarSize
		{
			set {
				int size = value;
				// The width is bounded by both the control's width and its height, whatever the
				// orientation, and is at least 1.
				if (size > this.Width)
					size = this.Width;
				if (size > this.Height)
					size = this.Height;
				if (size < 1)
					size = 1;
					if (size != this.barSize) {
					this.barSize  = size;
					Invalidate (false);
				}
			}
			get { return this.barSize; }
		}
		/// <summary>
		/// スライダが大きく移動したときに、スライダ位置に加算または減算される値を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(5), System.ComponentModel.Description("スライダが大きく移動したときに、スライダ位置に加算または減算される値を取得または設定します。")]
		public int LargeChange
		{
			set {
				this.largeChange = value;
				// With a range of 0 to 10, setting 50 stores 11 and setting 0 stores 1;
				// SmallChange below follows the same rule.
				if (this.largeChange > this.maximum - this.minimum + 1)
					this.largeChange = this.maximum - this.minimum + 1;
				if (this.largeChange < 1)
					this.largeChange = 1;
			}
			get { return this.largeChange; }
		}
		/// <summary>
		/// [←][→]キーで移動したときに足し引きされる量
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(1), System.ComponentModel.Description("スライダが小さく移動したときに、スライダ位置に加算または減算される値を取得または設定します。")]
		public int SmallChange
		{
			set {
				this.smallChange = value;
				if (this.smallChange > this.maximum - this.minimum + 1)
					this.smallChange = this.maximum - this.minimum + 1;
				if (this.smallChange < 1)
					this.smallChange = 1;
			}
			get { return this.smallChange; }
		}
		/// <summary>
		/// ツールチップを表示するかどうか
		/// </summary>
		[System.ComponentModel.Category("表示"), System.ComponentModel.DefaultValue(true), System.ComponentModel.Description("ボタンの上にマウスが来た時にツールチップを表示するかどうか")]
		public bool ShowToolTip
		{
			set{ this.bShowToolTip = value; }
			get{ return this.bShowToolTip; }
		}

		/// <summary>
		/// コントロールに現在設定されている位置を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("データ"), System.ComponentModel.DefaultValue(3), System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint), System.ComponentModel.Description("現在の値")]
		public int Value
		{
			set {
				// Clamps into range; with a range of 0 to 10, setting 15 stores 10, and setting
				// the current value does nothing.
				int pos = value;
				if (pos < Minimum)
					pos = Minimum;
				if (pos > Maximum)
					pos = Maximum;
				if (pos != this.position) {
					// Arrow is computed from position, so the old thumb rectangle has to be read
					// before position changes; only the union of the old and new thumb rectangles
					// is repainted.
					Rectangle rcOld = Arrow;
					this.position = pos;
					Rectangle rcNew = Arrow;
					Invalidate(Rectangle.Union( rcOld, rcNew), false);
					Update();
					// Reaching either end forces the notification, so the ValueChanging throttle
					// never drops an end value.
					OnValueChange(this.position == this.minimum || this.position == this.maximum);
				}
			}
			get { return this.position; }
		}

		/// <summary>
		/// コントロールの範囲の上限を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("データ"), System.ComponentModel.DefaultValue(10), System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint), System.ComponentModel.Description("範囲バーの上限")]
		public int Maximum
		{
			set {
				// Lowering Maximum below Minimum pulls Minimum down with it; with range 0 to 10
				// and Value 8, setting Maximum to 5 moves position to 5 and forces a notification.
				if (this.maximum != value) {
					bool changed = false;
					this.maximum = value;
					if (this.minimum > this.maximum)
						this.minimum = this.maximum;
					if (this.position > this.maximum) {
						this.position = this.maximum;
						changed = true;
					}
					Invalidate(false);
					if (changed)
						OnValueChange(true);
				}
			}
			get { return this.maximum; }
		}
		/// <summary>
		/// コントロールの範囲の下限を取得または設定します。
		/// </summary>
		[System.ComponentModel.Category("データ"), System.ComponentModel.DefaultValue(0), System.ComponentModel.RefreshProperties(System.ComponentModel.RefreshProperties.Repaint), System.ComponentModel.Description("範囲バーの下限")]
		public int Minimum
		{
			set {
				if (this.minimum != value) {
					bool changed = false;
					// Unlike Maximum, raising Minimum above Maximum clamps Minimum itself; setting
					// 20 while Maximum is 10 stores 10.
					this.minimum = value;
					if (this.minimum > this.maximum)
						this.minimum = this.maximum;
					if (this.position < this.minimum) {
						this.position = this.minimum;
						changed = true;
					}
					Invalidate(false);
					if (changed)
						OnValueChange(true);
				}
			}
			get { return this.minimum; }
		}

		/// <summary>
		/// 移動範囲を変更しているかどうか。
		/// </summary>
		[System.ComponentModel.Browsable(false)]
		private bool IsRangeChanging
		{
			// Starting a press records position; ending it compares against that record and,
			// because bRangeChanging is already false, OnValueChange routes to ValueChanged.
			set {
				if (bRangeChanging != value) {
					bRangeChanging = value;
					if (bRangeChanging)
						oldPosition = position;
					else {
						// 操作終了で値が変更されていた場合
						if (oldPosition != position)
							OnValueChange(false);
					}
				}
			}
			get { return bRangeChanging; }
		}
		#endregion プロパティ

		#region その他
		/// <summary>
		/// ボーダレスのため,大きさを調整します。
		/// </summary>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Enforces a minimum of barSize + 12 pixels in both dimensions; with the default
			// barSize of 5, that is 17.
			int minsize = barSize + 8 + 4;
			width = width > minsize ? width : minsize;
			height = height > minsize ? height : minsize;
			base.SetBoundsCore (x, y, width, height, specified);
			
		}
		/// <summary>
		/// コントロールが作成されたときに発生するイベントの処理を行います。
		/// </summary>
		protected override void OnCreateControl()
		{
			base.OnCreateControl();
		}
		/// <summary>
		/// 矢印部分を描画する。
		/// </summary>
		public void DrawArrow(Graphics g, Rectangle rc, bool isHot, bool hasFocus, bool isPushed)
		{
			// 横向きかどうか
			bool bHorizontal = orientation == Orientation.Horizontal;
			// つまみの状態
			TrackBarThumbState state = TrackBarThumbState.Normal;

			// Disabled takes priority; pushed and hovered gives Pressed; either one alone gives
			// Hot; the hasFocus flag alone also gives Hot.
			if (!this.Enabled) {
				// 使用不可
				state = TrackBarThumbState.Disabled;
			} else if (isPushed && isHot) {
				// 押された時
				state = TrackBarThumbState.Pressed;
			} else if (isHot || isPushed) {
				// 通過・押された
				state = TrackBarThumbState.Hot;
			} else if (!isPushed && hasFocus) {
				state = TrackBarThumbState.Hot;
			}
			// The thumb points toward the tick side: BottomRight draws a bottom- or right-pointing
			// thumb, TopLeft a top- or left-pointing one, and Both or None a plain one.
			if (Application.RenderWithVisualStyles && TrackBarRenderer.IsSupported) {
				if (bHorizontal) {
					switch(this.tickStyle) {
					case
						TickStyle.BottomRight:
						TrackBarRenderer.DrawBottomPointingThumb(g, rc, state);
						break;
					case
						TickStyle.TopLeft:
						TrackBarRenderer.DrawTopPointingThumb(g, rc, state);
						break;
					default:
						TrackBarRenderer.DrawHorizontalThumb(g, rc, state);
						break;
					}
				} else {
					switch(this.tickStyle) {
					case
						TickStyle.BottomRight:
						TrackBarRenderer.DrawRightPointingThumb(g, rc, state);
						break;
					case
						TickStyle.TopLeft:
						TrackBarRenderer.DrawLeftPointingThumb(g, rc, state);
						break;
					default:
						TrackBarRenderer.DrawVerticalThumb(g, rc, state);
						break;
					}
				}
			} else {
				// The fallback draws a plain button, marked Inactive when disabled; hover and
				// press states are not shown.
				ButtonState bstate = ButtonState.Normal;
				if (!this.Enabled)
					bstate |= ButtonState.Inactive;
				ControlPaint.DrawButton(g, rc, bstate);
			}
		}
		/// <summary>
		/// 目盛りを描画する。
		/// </summary>
		public void DrawTick(Graphics g, Rectangle rc)
		{
			// Draws a line from rc's top-left corner to its bottom-right corner.
			g.DrawLine(SystemPens.ControlDark, rc.X, rc.Y, rc.Right, rc.Bottom);
		}
		/// <summary>
		/// 横向きの目盛りを描画する。
		/// </summary>
		public void DrawHorizontalTicks(Graphics g, Rectangle rc, bool isBottom2Top)
		{
			// Ticks run from rc.X to rc.Right - 1; with width 100 and 11 ticks the interval is 10,
			// inner ticks fall at X+10 through X+90, and the end tick at X+99. The end ticks are 4
			// pixels long and the inner ticks 3.
			double interval = (double)rc.Width / (this.tickNum - 1);
			Rectangle rcStart = new Rectangle (0, 0, 0, 4);
			Rectangle rcTick  = new Rectangle (0, 0, 0, 3);
			int i;

			using (Pen pen = new Pen(Color.FromArgb(161, 161, 146))) {
				// When isBottom2Top is true, ticks hang from rc's bottom edge; OnPaint passes true
				// for the strip above the thumb, so the ticks touch the track side.
				if (isBottom2Top) {
					rcStart.Y = rc.Bottom - rcStart.Height;
					rcTick.Y = rc.Bottom - rcTick.Height;
				} else {
					rcStart.Y = rc.Y;
					rcTick.Y = rc.Y;
				}

				if (this.tickNum == 1) {
					// 1の時
					rcStart.X = rc.X;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X, rcStart.Y + rcStart.Height);
				} else {
					rcStart.X = rc.X;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X, rcStart.Y + rcStart.Height);
					// 間
					for (i = 1; i < this.tickNum - 1; i++) {
						rcTick.X = rc.X + (int)(interval * i);
						g.DrawLine(pen, rcTick.X, rcTick.Y, rcTick.X, rcTick.Y + rcTick.Height);
					}
					// 終り
					rcStart.X = rc.Right - 1;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X, rcStart.Y + rcStart.Height);
				}
			}
		}
		/// <summary>
		/// 縦向きの目盛りを描画する。
		/// </summary>
		public void DrawVerticalTicks(Graphics g, Rectangle rc, bool isRight2Left)
		{
			// This is the vertical counterpart of DrawHorizontalTicks; isRight2Left anchors the
			// ticks to rc's right edge.
			double interval = (double)rc.Height / (this.tickNum - 1);
			Rectangle rcStart = new Rectangle (0, 0, 4, 0);
			Rectangle rcTick  = new Rectangle (0, 0, 3, 0);
			int i;

			using (Pen pen = new Pen(Color.FromArgb(161, 161, 146))) {
				if (isRight2Left) {
					rcStart.X = rc.Right - rcStart.Width;
					rcTick.X = rc.Right - rcTick.Width;
				} else {
					rcStart.X = rc.X;
					rcTick.X = rc.X;
				}

				if (this.tickNum == 1) {
					// 1
					rcStart.Y = rc.Y;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X + rcStart.Width, rcStart.Y);
				} else {
					rcStart.Y = rc.Y;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X + rcStart.Width, rcStart.Y);
					// 間
					for (i = 1; i < this.tickNum - 1; i++) {
						rcTick.Y = rc.Y + (int)(interval * i);
						g.DrawLine(pen, rcTick.X, rcTick.Y, rcTick.X + rcTick.Width, rcTick.Y);
					}
					// 終り
					rcStart.Y = rc.Bottom - 1;
					g.DrawLine(pen, rcStart.X, rcStart.Y, rcStart.X + rcStart.Width, rcStart.Y);
				}
			}
			
		}
		/// <summary>
		/// コントロールを描画します。
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			// Draws the track first, then the ticks, and the thumb last so that it overlaps both.
			Graphics g = e.Graphics;
			// トラックバー
			Rectangle rcBase = BaseBar;
			// 矢印
			Rectangle rcArrow = Arrow;
			// 横向きか
			bool bHorizontal = (orientation == Orientation.Horizontal);
			if (Application.RenderWithVisualStyles && TrackBarRenderer.IsSupported) {
				if (bHorizontal) {
					TrackBarRenderer.DrawHorizontalTrack(g, rcBase);
				} else {
					TrackBarRenderer.DrawVerticalTrack(g, rcBase);
				}
			} else {
				ControlPaint.DrawBorder3D(g, rcBase, Border3DStyle.Sunken);
			}


			Rectangle rcClient1;
			Rectangle rcClient2;
			if (bHorizontal) {
				rcClient1 = ClientRectangle;
				// Shrinking by half the thumb width lines up the first and last ticks with the
				// thumb centre at Minimum and Maximum. rcClient1 runs from the top to the thumb;
				// rcClient2 runs from the thumb's bottom to the bottom edge.
				rcClient1.Inflate(-rcArrow.Width / 2, 0);
				rcClient2 = rcClient1;
				rcClient1.Height = rcArrow.Y;
				rcClient2.Y = rcArrow.Bottom;
				rcClient2.Height = ClientRectangle.Height - rcClient2.Y;
			} else {
				rcClient1 = ClientRectangle;
				rcClient1.Inflate(0, -rcArrow.Height / 2);
				rcClient2 = rcClient1;
				rcClient1.Width = rcArrow.X;
				rcClient2.X = rcArrow.Right;
				rcClient2.Width = ClientRectangle.Width - rcClient2.X; 
			}
			switch (this.tickStyle) {
				case TickStyle.TopLeft:
					if (bHorizontal) {
						DrawHorizontalTicks(g, rcClient1, true);
					} else {
						DrawVerticalTicks(g, rcClient1, true);
					}
					break;

				case TickStyle.BottomRight:
					if (bHorizontal) {
						DrawHorizontalTicks(g, rcClient2, false);
					} else {
						DrawVerticalTicks(g, rcClient2, false);
					}
					break;

				case TickStyle.Both:
					if (bHorizontal) {
						DrawHorizontalTicks(g, rcClient1, true);
						DrawHorizontalTicks(g, rcClient2, false);
					} else {
						DrawVerticalTicks(g, rcClient1, true);
						DrawVerticalTicks(g, rcClient2, false);
					}
					break;

				case TickStyle.None:
					break;
			} // switch (tickStyle)

			DrawArrow (g, rcArrow, isHover, hasFocus, isPushed);
		}
		/// <summary>
		/// Posts the synchronous base repaint through BeginInvoke so that it runs after the current
		/// message; it is skipped without a created handle, since BeginInvoke needs one.
		/// </summary>
		public void Update()
		{
			if (this.Created && this.Visible) {
				BeginInvoke(new MethodInvoker(base.Update));
			}
		}

		#endregion その他

		#region プロパティ取得用
		/// <summary>
		/// 枠を除くエリア
		/// </summary>
		protected Rectangle BaseRect
		{
			get {
				// Removes a 4-pixel strip on each side that carries ticks; for example, horizontal
				// BottomRight on a height of 30 leaves a height of 26.
				Rectangle rc = ClientRectangle;
				switch(this.tickStyle) {
				case TickStyle.TopLeft:
					if (this.orientation == Orientation.Horizontal) {
						rc.Y += 4;
						rc.Height -= 4;
					} else {
						rc.X += 4;
						rc.Width -= 4;
					}
					break;
				case TickStyle.BottomRight:
					if (this.orientation == Orientation.Horizontal) {
						rc.Height -= 4;
					} else {
						rc.Width -= 4;
					}
					break;
				case TickStyle.Both:
					if (this.orientation == Orientation.Horizontal) {
						rc.Inflate(0, -4);
					} else {
						rc.Inflate(-4, 0);
					}
					break;
				case TickStyle.None:
					break;

				}
				return rc;
			}
		}
		/// <summary>
		/// 矢印の基準領域
		/// </summary>
		protected Rectangle BaseArrow
		{
			get {
				Rectangle rc;
				Rectangle rcOrg = this.BaseRect;
				if (orientation == Orientation.Horizontal) {
					// The nominal thumb is 11 by 21. If BaseRect is shorter than that, the width
					// is scaled to keep the proportions: a height of 14 gives a width of 14*11/21
					// = 7. Otherwise the thumb is centred across the rectangle. It sits at
					// BaseRect's start, and Arrow adds the offset.
					rc = new Rectangle(rcOrg.X, rcOrg.Y, 11, 21);
					if (rcOrg.Height < rc.Height) {
						rc.Width = (rcOrg.Height * rc.Width) / rc.Height;
						rc.Height = rcOrg.Height;
						} else {
						rc.Y += (rcOrg.Height - rc.Height) / 2;
					}
				} else {
					rc = new Rectangle(rcOrg.X, rcOrg.Y, 21, 11);
					if (rcOrg.Width < rc.Width) {
						rc.Height = (rcOrg.Width * rc.Height) / rc.Width;
						rc.Width = rcOrg.Width;
					} else {
						rc.X += (rcOrg.Width- rc.Width) / 2;
					}
				}
				return rc;
			}
		}
		/// <summary>
		/// バーの領域の取得
		/// </summary>
		protected Rectangle BaseBar
		{
			get {
				Rectangle rc = this.BaseRect;
				if (orientation == Orientation.Horizontal) {
					// Centres a strip barSize thick across BaseRect.
					rc.Y += (rc.Height - barSize) / 2;
					rc.Height = barSize;
				} else {
					rc.X += (rc.Width - barSize) / 2;
					rc.Width = barSize;
				}
				return rc;
			}
		}
		/// <summary>
		/// 矢印領域の取得
		/// </summary>
		protected Rectangle Arrow
		{
			get {
				Rectangle rc = this.BaseRect;
				Rectangle rcArrow = this.BaseArrow;
				int x = 0;
				int y = 0;
				// The offset is the fraction of the range times the travel, which is BaseRect's
				// length minus the thumb's; with range 0 to 10, Value 3 and a travel of 100, x =
				// 30. An empty range centres the thumb.
				if (this.maximum > this.minimum) {
					double pos = (this.position - this.minimum) / (double)(this.maximum - this.minimum);
					if (orientation == Orientation.Horizontal) {
						x = (int)((rc.Width - rcArrow.Width) * pos);
					} else {
						y = (int)((rc.Height- rcArrow.Height) * pos);
					}
				} else {
					if (orientation == Orientation.Horizontal) {
						x = (rc.Width - rcArrow.Width) / 2;
					} else {
						y = (rc.Height - rcArrow.Height) / 2;
					}
				}
				rcArrow.Offset(x, y);
				return rcArrow;
			}
		}
		/// <summary>
		/// 点の位置値を返す。
		/// </summary>
		protected int GetValueByPosition(Point pos)
		{
			// Inverts the Arrow mapping using the pointer's distance from BaseRect's start,
			// truncating and then clamping; with a travel of 100, a range of 0 to 10 and the
			// pointer at 55, the result is 5.
			if (this.maximum > this.minimum) {
				Rectangle rc = this.BaseRect;
				Rectangle rcArrow = this.BaseArrow;
				int val = 0;
				if (this.orientation == Orientation.Horizontal) {
					val = (int)((pos.X - rc.X) / (double)(rc.Width - rcArrow.Width) * (this.maximum - this.minimum) + this.minimum);
				} else {
					val = (int)((pos.Y - rc.Y) / (double)(rc.Height - rcArrow.Height) * (this.maximum - this.minimum) + this.minimum);
				}
				if (val < this.minimum)
					val = this.minimum;
				else if (val > this.maximum)
					val = this.maximum;
				return val;
			} else {
				return this.minimum;
			}
		}
		#endregion プロパティ取得用

		#region 他イベント
		/// <summary>
		/// マウスボタンが押されたときに発生します。
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			// Hit areas are inflated by 2 pixels. A thumb hit starts a drag; a track hit steps one
			// LargeChange toward the pointer; a hit anywhere else clears the press and focus
			// flags.
			if (Enabled) {
				Rectangle rcArrow = this.Arrow;
				Rectangle rcBaseBar = this.BaseBar;

				rcArrow.Inflate(2, 2);
				rcBaseBar.Inflate(0, 2);

				clickPos = new Point(e.X, e.Y);

 				if (rcArrow.Contains(e.X, e.Y)) {
					// 矢印部を押している
					isPushed = true;
					hasFocus = true;
					Invalidate(rcArrow, false);
					// ツールチップ表示用
					if (bShowToolTip) {
						// DisplayTooltip handlers can replace the text through ee.Text before it
						// is shown.
						String str = Value.ToString();
						if (this.DisplayTooltip_ != null) {
							ToolTipEventArgs ee = new ToolTipEventArgs(Value.ToString());
							DisplayTooltip_(this, ee);
							str = ee.Text;
						}
						toolTip.Active = bShowToolTip;
						toolTip.SetToolTip(this, str);
					}
				} else if (rcBaseBar.Contains (e.X, e.Y)) {
					// バー部を押している
					int value = GetValueByPosition (new Point(e.X, e.Y));
					// The step happens before IsRangeChanging is set, so it raises ValueChanged at
					// once and oldPosition records the new value; with Value 5 and LargeChange 5,
					// clicking near 8 gives 10.
					if (value < this.Value)
						this.Value -= this.LargeChange;
					else if (value > this.Value)
						this.Value += this.LargeChange;
					isPushed = false;
					hasFocus = false;
				} else if (isPushed || hasFocus) {
					isPushed = false;
					hasFocus = false;
					Invalidate(rcArrow, false);
				}

				Focus();
				// Capture keeps mouse messages arriving when a drag leaves the control.
				Capture = true;

				IsRangeChanging = true;
			} // if (Enabled)
			base.OnMouseDown(e);
		}
		/// <summary>
		/// マウスボタンを押すのを止めたときに発生します。
		/// </summary>
		protected override void OnMouseUp(MouseEventArgs e)
		{
			if (Enabled) {
				// Clears isPushed but keeps hasFocus, so the keyboard still works after a thumb
				// drag.
				Capture = false;
				if (isPushed || hasFocus) {
					isPushed = false;
					Invalidate(Arrow, false);
				}
			}

			// Runs even when the control is disabled, so a press always ends and its final
			// ValueChanged is raised.
			IsRangeChanging = false;

			base.OnMouseUp(e);
		}

		/// <summary>
		/// マウスポインタがの移動したときに発生します。
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			if (oldMousePoint != e.Location) {
				// ポジション変化
				oldMousePoint = e.Location;
				if (Enabled) {
					// Only a left-button drag that began on the thumb moves the value, and each
					// step raises ValueChanging because a press is in progress.
					if (e.Button == MouseButtons.Left && isPushed) {

						Point pos = new Point(e.X, e.Y);

						if (hasFocus && clickPos != pos) {
							// 位置をクリックしたまま移動したとき
							this.Value = GetValueByPosition(new Point(e.X ,e.Y));
						} // if (hasFocus && clickPos != pos)
						
						clickPos = pos;

						if (bShowToolTip) {
							String str = Value.ToString();
							if (this.DisplayTooltip_ != null) {
								ToolTipEventArgs ee = new ToolTipEventArgs(Value.ToString());
								DisplayTooltip_(this, ee);
								str = ee.Text;
							}
							toolTip.Active = bShowToolTip;
							toolTip.SetToolTip(this, str);
						}
					} else {
						// A move with no button down clears isPushed. Hovering over the inflated
						// thumb shows the tooltip and Hot state; leaving it repaints the thumb and
						// hides the tooltip.
						if (e.Button == MouseButtons.None)
							isPushed = false;
						Rectangle rc = Arrow;
						rc.Inflate(2, 2);
						if (rc.Contains(e.X, e.Y)) {
							String str = Value.ToString();
							if (this.DisplayTooltip_ != null) {
								ToolTipEventArgs ee = new ToolTipEventArgs(Value.ToString());
								DisplayTooltip_(this, ee);
								str = ee.Text;
							}
							isHover = true;
							Invalidate(rc, false);
							toolTip.Active = bShowToolTip;
							toolTip.SetToolTip(this, str);
						} else {
							if (isHover) {
								isHover = false;
								Invalidate(rc, false);
							}
							toolTip.Active = false;
						}
					}
				} // if (Enabled)
				base.OnMouseMove(e);
			} // if (oldMousePoint != e.Location)
		}
		/// <summary>
		/// マウスカーソルがコントロールの境界にポインタの境界に入った時に発生します。
		/// </summary>
		protected override void OnMouseEnter(System.EventArgs e)
		{
			Cursor = Cursors.Default;
			base.OnMouseEnter(e);
		}
		/// <summary>
		/// キーを押下したときに発生します。
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			// Handled is set up front and reset only for unhandled keys. Left and Up decrease the
			// value, Right and Down increase it, and PageUp (Prior) increases it; each step raises
			// ValueChanged.
			e.Handled = true;

			switch (e.KeyCode) {
			case Keys.Home:
				if (hasFocus)
					this.Value = this.Minimum;
				break;
			case Keys.End:
				if (hasFocus)
					this.Value = this.Maximum;
				break;
			case Keys.Prior:					// PageUp
				if (hasFocus)
					this.Value += this.LargeChange;
				break;
			case Keys.Next:					// PageDown
				if (hasFocus)
					this.Value -= this.LargeChange;
				break;
			case Keys.Left:					// ←
			case Keys.Up:					// ↑
				if (hasFocus)
					this.Value -= this.SmallChange;
				break;
			case Keys.Right:				// →
			case Keys.Down:					// ↓
				if (hasFocus)
					this.Value += this.SmallChange;
				break;
			default:
				// 処理されないキー
				e.Handled = false;
				base.OnKeyDown(e);
				break;

			}

		}

		/// <summary>
		/// 処理されないキーを渡します。
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// キーの取得
			if (Enabled) {
				// Returning false stops the arrow keys from being used for dialog focus
				// navigation, so they reach OnKeyDown.
				switch(keyData) {
				case Keys.Left:
				case Keys.Up:
				case Keys.Right :
				case Keys.Down :
					return false;
				}
			}
			return base.ProcessDialogKey(keyData);
		}
		/// <summary>
		/// セットしている値から再描画を行います。
		/// </summary>
		protected virtual void OnValueChange(bool bForce)
		{
			// bForce is passed only to the throttled ValueChanging path.
			if (bRangeChanging)
				OnValueChanging(System.EventArgs.Empty, bForce);
			else
				OnValueChanged(System.EventArgs.Empty);
		}
		/// <summary>
		/// 値が変更されたときに発生します。
		/// </summary>
		public virtual void OnValueChanged(EventArgs e)
		{
			if (RaiseEvents && ValueChanged_ != null)
				ValueChanged_(this, e); 
		}
		/// <summary>
		/// 値が変更中に発生します。
		/// </summary>
		public virtual void OnValueChanging(EventArgs e, bool bForce)
		{
			if (RaiseEvents && ValueChanging_ != null) {
				// The unsigned subtraction stays correct when the counter wraps; ValueChanging is
				// raised only when more than 20 units have passed since the last one, or when
				// bForce is true.
				uint time = DICOMViewer.Windows.Win32.timeGetTime ();
				if (time - oldTime > 20 || bForce) {
					oldTime = time;
					ValueChanging_(this, e);
				}
			}
		}
		/// <summary>
		/// Starts at 0, so the first ValueChanging is normally raised.
		/// </summary>
		private uint oldTime;
		#endregion 他イベント

		#region コンポーネント デザイナで生成されたコード 
		/// <summary>
		/// 使用されているリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// Disposing components also disposes toolTip.
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。
		/// このメソッドの内容をコード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			toolTip = new System.Windows.Forms.ToolTip (components);
			this.SuspendLayout();
			this.ResumeLayout (false);
		}
		#endregion
	}
	#endregion TracBar
}
