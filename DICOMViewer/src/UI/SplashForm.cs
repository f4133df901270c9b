/*
 * Shows a splash window that fades in on load and fades out before it closes. On load it captures
 * the screen behind itself and starts a timer that raises Opacity step by step. Every paint draws
 * that capture first and the background image over it. A close request, whether from a click or
 * from code, is cancelled while the form is still visible and turned into a fade-out. The timer
 * calls Close again once Opacity reaches 0, and that second close goes through.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using DICOMViewer.Windows;
namespace DICOMViewer.UI
{
	/// <summary>
	/// SplashForm の概要の説明です。
	/// </summary>
	public class SplashForm : System.Windows.Forms.Form
	{
		private System.ComponentModel.IContainer components;
		/// <summary>
		/// Interval is never set, so the WinForms default of 100 ms applies.
		/// </summary>
		private System.Windows.Forms.Timer fadeTimer;

		/// <summary>
		/// フェードタイマーを使用する間隔および時間指定。
		/// </summary>
		private int fadespeed = 1000;
		/// <summary>
		/// フェードイン／アウトの時間（ミリ秒単位で指定）
		/// </summary>
		[DefaultValue (1000), Description("フェードイン／フェードアウトの時間（ミリ秒単位で指定）"), Category("表示")]
		public int FadeSpeed {
			get {
				return this.fadespeed;
			}
			set {
				this.fadespeed = value;
			}
		}

		/// <summary>
		/// フェードインの場合には true。逆に、フェードアウトの場合には false。
		/// </summary>
		private bool fadeInFlag;

		/// <summary>
		/// スプラッシュフォームの裏面の画像を取得する。
		/// </summary>
		private Image backImage;

		/// <summary>
		/// 使用中のリソースに後処理を実行します。
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			// backImage is created by Win32.Capture in OnLoad and belongs to this form, so it is
			// disposed here.
			if( disposing )
			{
				if (components != null) 
				{
					components.Dispose();
				}
				if (backImage != null)
				{
					backImage.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		#region Windows フォーム デザイナで生成されたコード
		/// <summary>
		/// デザイナ サポートに必要なメソッドです。このメソッドの内容を
		/// コード エディタで変更しないでください。
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container ();
			this.fadeTimer = new System.Windows.Forms.Timer (this.components);
			this.SuspendLayout ();
			//
			// fadeTimer
			//
			this.fadeTimer.Tick += new System.EventHandler (this.OnFadeTimer);
			//
			// SplashForm
			//
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.ClientSize = new System.Drawing.Size (292, 266);
			this.Name = "SplashForm";
			this.Text = "SplashForm";
			this.ResumeLayout (false);
		}
		#endregion
		public SplashForm ()
		{
			//
			// Windows フォーム デザイナ サポートに必要です。
			//
			InitializeComponent ();
		}

		/// <summary>
		/// OnPaintBackgroundイベントを発生させます。
		/// </summary>
		/// <param name="pe">イベント データを格納している PaintEventArgs。</param>
		protected override void OnPaintBackground (PaintEventArgs pe)
		{
			if (this.DesignMode) {
				pe.Graphics.FillRectangle (SystemBrushes.Control, this.ClientRectangle);
				base.OnPaintBackground (pe);
			} else {
				Graphics grf = pe.Graphics;
				if (this.backImage != null) {
					// The captured screen goes down first. Any transparent parts of
					// BackgroundImage then show what was behind the window.
					grf.DrawImage (this.backImage, this.ClientRectangle, this.ClientRectangle, GraphicsUnit.Pixel);
				}
				if (this.BackgroundImage != null) {
					grf.DrawImage (this.BackgroundImage, this.ClientRectangle, this.ClientRectangle, GraphicsUnit.Pixel);
				}
			}
		}

		/// <summary>
		/// タイマーイベント。フェードタイマーを処理する。
		/// </summary>
		/// <param name="sender">This.</param>
		/// <param name="e">The e.</param>
		private void OnFadeTimer (object sender, EventArgs e)
		{
			if (this.fadeInFlag) {
				// フェードイン処理
				this.Opacity += (double)this.fadeTimer.Interval / this.fadespeed;
				// Each tick changes Opacity by Interval / fadespeed. With 100 ms and 1000 ms this
				// is 0.1 per tick, so about 10 ticks to reach 1.0, and then the timer stops.
				this.fadeTimer.Enabled = this.Opacity < 1.0;
				this.fadeInFlag 		= this.Opacity < 1.0;
			} else {
				// フェードアウト処理
				this.Opacity -= (double)this.fadeTimer.Interval / this.fadespeed;
				// Once Opacity reaches 0, Close runs again. OnClosing no longer cancels because
				// Opacity is not above 0.
				if (this.Opacity > 0) {
					this.fadeTimer.Enabled = true;
				} else {
					this.fadeTimer.Enabled = false;
					this.Close ();
				}
			}
		}

		/// <summary>
		/// ダイアログ表示用の動作。
		/// </summary>
		/// <param name="parent">The parent.</param>
		/// <returns>Dialog result.</returns>
		public DialogResult ShowDialog (Form parent)
		{
			// Sizes the window to the image before showing, so the whole image is visible.
			if (this.BackgroundImage != null) {
				this.Size = new Size (this.BackgroundImage.Width, this.BackgroundImage.Height);
			}
			return base.ShowDialog (parent);
		}

		/// <summary>
		/// クリック時に閉じる。
		/// </summary>
		/// <param name="e">Event Data.</param>
		protected override void OnClick (EventArgs e)
		{
			base.OnClick (e);
			this.Close ();
		}

		/// <summary>
		/// フォーム読み込み時に、デスクトップのイメージを捕らえてイメージに設定する動作。
		/// </summary>
		/// <param name="e">Event Processing Data.</param>
		protected override void OnLoad (EventArgs e)
		{
			base.OnLoad (e);
			if (!this.DesignMode) {
				// デスクトップのイメージを捕らえてイメージに設定する処理
				this.backImage = Win32.Capture (this);

				// フェードイン処理
				this.fadeInFlag = true;
				// Starts invisible so the first tick begins the fade-in from zero.
				this.Opacity = 0;
				this.fadeTimer.Enabled = true;
			}
		}

		/// <summary>
		/// スプラッシュフォームが閉じられる場合の処理。
		/// </summary>
		/// <param name="e">Event data.</param>
		protected override void OnClosing (CancelEventArgs e)
		{
			base.OnClosing (e);
			// Respects a cancel set by base handlers. Otherwise, while the form is still visible,
			// the close is cancelled and the timer is switched to fade-out, even partway through a
			// fade-in.
			if (!e.Cancel) {
				if (this.Opacity > 0) {
					this.fadeInFlag = false;
					this.fadeTimer.Enabled = true;
					e.Cancel = true;
				}
			}
		}
	}
}
