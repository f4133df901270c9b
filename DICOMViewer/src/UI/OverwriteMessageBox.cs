/*
 * Shows a modal overwrite confirmation from one shared static form: each Show call puts the file
 * name in the centred label and shows the dialog. It returns Yes for Yes or Enter, Ignore for Yes
 * to all, and No for the No button or Escape.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace DICOMViewer.UI {
	public class OverwriteMessageBox : Form {
		#region インスタンス変数

		/// <summary>
		/// Created once and reused by every Show call, which sets FileName before showing it.
		/// </summary>
		private static OverwriteMessageBox fDialog = new OverwriteMessageBox();
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button yes2all;
		private System.Windows.Forms.Button yes;
		private System.Windows.Forms.Button no;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Label filenameLabel;
		private System.Windows.Forms.Label label3;

		#endregion

		#region プロパティ

		/// <summary>
		/// ファイル名
		/// </summary>
		public string FileName {
			get { return filenameLabel.Text; }
			set { filenameLabel.Text = value; }
		}

		#endregion

		#region コンストラクタ

		/// <summary>
		/// コンストラクタ
		/// </summary>
		public OverwriteMessageBox() {
			InitializeComponent();
		}

		#endregion

		#region static メソッド

		public static DialogResult Show(string filename) {
			fDialog.FileName = filename;
			return fDialog.ShowDialog();
		}

		public static DialogResult Show(IWin32Window owner, string filename) {
			fDialog.FileName = filename;
			return fDialog.ShowDialog(owner);
		}

		#endregion

		#region インスタンスメソッド

		private void OnYes(object sender, EventArgs e) {
			DialogResult = System.Windows.Forms.DialogResult.Yes;
			Close();
		}

		private void OnYes2All(object sender, EventArgs e) {
			// Yes to all is reported as DialogResult.Ignore.
			DialogResult = System.Windows.Forms.DialogResult.Ignore;
			Close();
		}

		private void OnNo(object sender, EventArgs e) {
			// The button's own Cancel result is applied before Click reaches this handler, which
			// replaces it with No; setting DialogResult ends the modal dialog, so no Close is
			// needed.
			DialogResult = System.Windows.Forms.DialogResult.No;
		}

		protected override void Dispose(bool disposing) {
			if (disposing && (components != null)) {
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent() {
			this.yes2all = new System.Windows.Forms.Button();
			this.yes = new System.Windows.Forms.Button();
			this.no = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.filenameLabel = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.SuspendLayout();
			// 
			// yes2all
			// 
			this.yes2all.Location = new System.Drawing.Point(218, 83);
			this.yes2all.Name = "yes2all";
			this.yes2all.Size = new System.Drawing.Size(75, 23);
			this.yes2all.TabIndex = 4;
			this.yes2all.Text = "Yes to &all";
			this.yes2all.UseVisualStyleBackColor = true;
			this.yes2all.Click += new System.EventHandler(this.OnYes2All);
			// 
			// yes
			// 
			this.yes.Location = new System.Drawing.Point(137, 83);
			this.yes.Name = "yes";
			this.yes.Size = new System.Drawing.Size(75, 23);
			this.yes.TabIndex = 3;
			this.yes.Text = "&Yes";
			this.yes.UseVisualStyleBackColor = true;
			this.yes.Click += new System.EventHandler(this.OnYes);
			// 
			// no
			// 
			this.no.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.no.Location = new System.Drawing.Point(303, 83);
			this.no.Name = "no";
			this.no.Size = new System.Drawing.Size(75, 23);
			this.no.TabIndex = 5;
			this.no.Text = "&No";
			this.no.UseVisualStyleBackColor = true;
			this.no.Click += new System.EventHandler(this.OnNo);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(12, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(216, 12);
			this.label1.TabIndex = 0;
			this.label1.Text = "There exists a same filename in a folder!";
			// 
			// filenameLabel
			// 
			this.filenameLabel.Location = new System.Drawing.Point(6, 28);
			this.filenameLabel.Name = "filenameLabel";
			this.filenameLabel.Size = new System.Drawing.Size(374, 26);
			this.filenameLabel.TabIndex = 1;
			this.filenameLabel.Text = "...";
			this.filenameLabel.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(12, 61);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(231, 12);
			this.label3.TabIndex = 2;
			this.label3.Text = "Are you sure you want to overwrite the file?";
			// 
			// OverwriteMessageBox
			// 
			this.AcceptButton = this.yes;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.no;
			this.ClientSize = new System.Drawing.Size(386, 114);
			this.Controls.Add(this.filenameLabel);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.yes);
			this.Controls.Add(this.no);
			this.Controls.Add(this.yes2all);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "OverwriteMessageBox";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "Overwrite";
			this.ResumeLayout(false);
			this.PerformLayout();

		}


		#endregion
	}
}
