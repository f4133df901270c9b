#pragma warning disable 1591

namespace DICOMViewer {
    partial class AboutBox {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.copyright = new System.Windows.Forms.Label();
            this.version = new System.Windows.Forms.Label();
            this.label1 = new System.Windows.Forms.Label();
            this.SuspendLayout();
            // 
            // copyright
            // 
            this.copyright.BackColor = System.Drawing.Color.Transparent;
            this.copyright.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.copyright.ForeColor = System.Drawing.Color.Salmon;
            this.copyright.Location = new System.Drawing.Point(153, 59);
            this.copyright.Name = "copyright";
            this.copyright.Size = new System.Drawing.Size(189, 16);
            this.copyright.TabIndex = 2;
            this.copyright.Text = "Copyright ...";
            this.copyright.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.copyright.Click += new System.EventHandler(this.OnClose);
            // 
            // version
            // 
            this.version.BackColor = System.Drawing.Color.Transparent;
            this.version.Font = new System.Drawing.Font("Tahoma", 9F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.version.ForeColor = System.Drawing.Color.Salmon;
            this.version.Location = new System.Drawing.Point(184, 15);
            this.version.Name = "version";
            this.version.Size = new System.Drawing.Size(158, 33);
            this.version.TabIndex = 0;
            this.version.Text = "Ver. ?.?.?  Rev. ????\r\nfor ?? Bit Windows";
            this.version.TextAlign = System.Drawing.ContentAlignment.BottomRight;
            this.version.Click += new System.EventHandler(this.OnClose);
            // 
            // label1
            // 
            this.label1.BackColor = System.Drawing.Color.Transparent;
            this.label1.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label1.ForeColor = System.Drawing.Color.Salmon;
            this.label1.Location = new System.Drawing.Point(222, 71);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(120, 16);
            this.label1.TabIndex = 3;
            this.label1.Text = "All rights reserved.";
            this.label1.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.label1.Click += new System.EventHandler(this.OnClose);
            // 
            // AboutBox
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackgroundImage = global::DICOMViewer.Properties.Resources.aboutbox;
            this.ClientSize = new System.Drawing.Size(350, 100);
            this.ControlBox = false;
            this.Controls.Add(this.copyright);
            this.Controls.Add(this.version);
            this.Controls.Add(this.label1);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.None;
            this.Name = "AboutBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "AboutBox";
            this.Click += new System.EventHandler(this.OnClose);
            this.ResumeLayout(false);
        }

        #endregion
        private System.Windows.Forms.Label copyright;
        private System.Windows.Forms.Label version;
        private System.Windows.Forms.Label label1;
    }
}
