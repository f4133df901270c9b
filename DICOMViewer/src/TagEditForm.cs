/*
 * A small dialog for entering or editing one DICOM tag as a hex group and element plus a value.
 * Whenever the group or element text changes, the dialog looks the pair up in a shared static
 * table built from DICOMTAG.AllTags and shows that tag's comment and VR, or "Unknown tag!!" and
 * UN. The caller sets IsAppend, Group, Element and Value, then reads the results back after OK
 * closes the form. With IsAppend false, group and element are locked so only the value can change.
 */
namespace DICOMViewer
{
	using System.ComponentModel;	
	using System;
	using System.Drawing;
	using System.Collections.Generic;

	using System.Windows.Forms;
	using Mist;

	/// <summary>
	/// Summary description for TagEditForm.
	/// </summary>
	public class TagEditForm : System.Windows.Forms.Form
	{
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// DICOMのタグ情報を持ったマップ。
		/// </summary>
		private static Dictionary<uint, DICOMTAG> dicomTags;
		/// <summary>
		/// Fills the lookup once for all instances. When two tags share a Key, the first one in
		/// AllTags is kept and later ones are ignored. UpdateInformation looks entries up with the
		/// group in the high 16 bits and the element in the low 16, so Key must be packed the same
		/// way.
		/// </summary>
		static TagEditForm ()
		{
			dicomTags = new Dictionary<uint, DICOMTAG> ();
			foreach (DICOMTAG tag in DICOMTAG.AllTags) {
				if (!dicomTags.ContainsKey (tag.Key)) {
					dicomTags.Add (tag.Key, tag);
				}
			}
		}

		private System.Windows.Forms.Label dicomInfo;
		private System.Windows.Forms.TextBox dicomGroup;
		private System.Windows.Forms.TextBox dicomValue;
		private System.Windows.Forms.TextBox dicomElement;
		private System.Windows.Forms.TextBox dicomVR;
		private System.Windows.Forms.Button cancel;
		private System.Windows.Forms.Button ok;

		/// <summary>
		/// Starts true to match the DefaultValue attribute. The controls are only brought into line
		/// with it once the setter runs.
		/// </summary>
		private bool isappend = true;

		/// <summary>
		/// タグを追加するかどうか。追加でない場合は、グループとエレメントは編集できない。
		/// </summary>
		[DefaultValue (true)]
		[Category ("表示")]
		[Description ("タグを追加するモードかどうか")]
		public bool IsAppend{
			get {
				return this.isappend;
			}
			// Touches controls, so it is only usable after InitializeComponent has run, which the
			// constructor does.
			set {
				this.isappend = value;

				this.dicomGroup.Enabled = this.isappend;
				this.dicomElement.Enabled = this.isappend;
				this.ok.Text = this.isappend ? "&Add" : "&Apply";
			}
		}

		/// <summary>
		/// Tagのグループ。
		/// </summary>
		public ushort Group {
			get {
				// Parses the text as hexadecimal, e.g. "7fe0" gives 0x7FE0. Any parse failure,
				// such as a non-hex digit or empty text, yields 0 instead of throwing.
				try {
					return Convert.ToUInt16 (this.dicomGroup.Text, 0x10);
				} catch {
					return 0;
				}
			}
			set {
				// "x4" zero-pads, e.g. 0x28 becomes "0028", so the four-character check in
				// UpdateInformation passes. Assigning Text also raises TextChanged, which runs
				// UpdateInformation as well.
				this.dicomGroup.Text = value.ToString ("x4");
				this.UpdateInformation ();
			}
		}

		/// <summary>
		/// Tagのエレメント。
		/// </summary>
		public ushort Element {
			get {
				try {
					return Convert.ToUInt16 (this.dicomElement.Text, 0x10);
				} catch {
					return 0;
				}
			}
			set { 
				this.dicomElement.Text = value.ToString ("x4");
				this.UpdateInformation ();
			}
		}

		/// <summary>
		/// Tagのバリューレンス。
		/// </summary>
		public string VR {
			// The VR box is read-only, so this is whatever UpdateInformation last wrote.
			get {
				return this.dicomVR.Text;
			}
		}

		/// <summary>
		/// Tagのコメント。
		/// </summary>
		public string Comment {
			get { 
				// Returns the label text, so for an unknown tag this is "Unknown tag!!".
				return this.dicomInfo.Text;
			}
		}

		/// <summary>
		/// Tagのバリュー。
		/// </summary>
		public string Value {
			get {
				return this.dicomValue.Text;
			}
			set {
				this.dicomValue.Text = value.ToString ();
			}
		}

		public TagEditForm ()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent ();
		}

		/// <summary>
		/// タグ情報を、ダイアログに表示する。
		/// </summary>
		private void UpdateInformation ()
		{
			// Packs group and element into one key, e.g. group "0010" and element "0020" give
			// 0x00100020.
			uint index = (uint)(this.Group << 16 | this.Element);
			// Requiring four characters in both boxes stops partial input from matching. For
			// example, a group typed as "10" parses to 0x0010 and could otherwise hit a real tag
			// mid-typing.
			if (TagEditForm.dicomTags.ContainsKey (index) && this.dicomGroup.Text.Length == 4 && this.dicomElement.Text.Length == 4) {
				try {
					DICOMTAG dicomTag = TagEditForm.dicomTags [index];
					this.dicomInfo.Text = dicomTag.Comment;
					this.dicomVR.Text = dicomTag.VR;
				} catch {
					MessageBox.Show ("Internal error occurred.");
				}
			} else {
				// An unknown tag has no VR of its own, so it is recorded as UN.
				this.dicomInfo.Text = "Unknown tag!!";
				this.dicomVR.Text = "UN";
			}
		}

		/// <summary>
		/// タグ情報が変更された際の動作。
		/// </summary>
		/// <param name="sender">This.</param>
		/// <param name="e">The e.</param>
		private void OnTagChanged (object sender, EventArgs e)
		{
			this.UpdateInformation ();
		}

		/// <summary>
		/// ＯＫボタンが押された際の動作。
		/// </summary>
		/// <param name="sender">This.</param>
		/// <param name="e">The e.</param>
		private void OnOK (object sender, EventArgs e)
		{
			// Enter also lands here through AcceptButton. DialogResult is set before Close so the
			// ShowDialog caller sees OK.
			this.DialogResult = DialogResult.OK;
			this.Close ();
		}

		/// <summary>
		/// キャンセルボタンが押された際の動作。
		/// </summary>
		/// <param name="sender">This.</param>
		/// <param name="e">The e.</param>
		private void OnCancel (object sender, EventArgs e)
		{
			// Esc also lands here through CancelButton.
			this.DialogResult = DialogResult.Cancel;
			this.Close ();
		}
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose (bool disposing)
		{
			if (disposing && components != null) {
				components.Dispose ();
			}
			base.Dispose (disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent ()
		{
			this.dicomInfo = new System.Windows.Forms.Label ();
			this.dicomGroup = new System.Windows.Forms.TextBox ();
			this.dicomValue = new System.Windows.Forms.TextBox ();
			this.dicomElement = new System.Windows.Forms.TextBox ();
			this.dicomVR = new System.Windows.Forms.TextBox ();
			this.cancel = new System.Windows.Forms.Button ();
			this.ok = new System.Windows.Forms.Button ();
			this.SuspendLayout ();
			//
			// dicomInfo
			//
			this.dicomInfo.Location = new System.Drawing.Point (3, 25);
			this.dicomInfo.Name = "dicomInfo";
			this.dicomInfo.Size = new System.Drawing.Size (268, 23);
			this.dicomInfo.TabIndex = 4;
			this.dicomInfo.Text = "DICOM tag information";
			this.dicomInfo.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			//
			// dicomGroup
			//
			this.dicomGroup.Location = new System.Drawing.Point (1, 1);
			// Four characters is the full hex width of a ushort group.
			this.dicomGroup.MaxLength = 4;
			this.dicomGroup.Name = "dicomGroup";
			this.dicomGroup.Size = new System.Drawing.Size (48, 19);
			this.dicomGroup.TabIndex = 0;
			this.dicomGroup.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			// Both the group and element boxes share this handler, so editing either one refreshes
			// the tag information.
			this.dicomGroup.TextChanged += new System.EventHandler (this.OnTagChanged);
			//
			// dicomValue
			//
			this.dicomValue.Location = new System.Drawing.Point (137, 1);
			this.dicomValue.Name = "dicomValue";
			this.dicomValue.Size = new System.Drawing.Size (296, 19);
			this.dicomValue.TabIndex = 3;
			//
			// dicomElement
			//
			this.dicomElement.Location = new System.Drawing.Point (49, 1);
			this.dicomElement.MaxLength = 4;
			this.dicomElement.Name = "dicomElement";
			this.dicomElement.Size = new System.Drawing.Size (48, 19);
			this.dicomElement.TabIndex = 1;
			this.dicomElement.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			this.dicomElement.TextChanged += new System.EventHandler (this.OnTagChanged);
			//
			// dicomVR
			//
			this.dicomVR.Location = new System.Drawing.Point (97, 1);
			this.dicomVR.MaxLength = 2;
			this.dicomVR.Name = "dicomVR";
			// The VR is derived from the tag lookup, not typed by the user.
			this.dicomVR.ReadOnly = true;
			this.dicomVR.Size = new System.Drawing.Size (40, 19);
			this.dicomVR.TabIndex = 2;
			this.dicomVR.Text = "VR";
			this.dicomVR.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
			//
			// cancel
			//
			this.cancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.cancel.Location = new System.Drawing.Point (358, 25);
			this.cancel.Name = "cancel";
			this.cancel.Size = new System.Drawing.Size (75, 23);
			this.cancel.TabIndex = 6;
			this.cancel.Text = "&Cancel";
			this.cancel.UseVisualStyleBackColor = true;
			this.cancel.Click += new System.EventHandler (this.OnCancel);
			//
			// ok
			//
			this.ok.Location = new System.Drawing.Point (277, 25);
			this.ok.Name = "ok";
			this.ok.Size = new System.Drawing.Size (75, 23);
			this.ok.TabIndex = 5;
			this.ok.Text = "&OK";
			this.ok.UseVisualStyleBackColor = true;
			this.ok.Click += new System.EventHandler (this.OnOK);
			//
			// TagEditForm
			//
			this.AcceptButton = this.ok;
			this.AutoScaleDimensions = new System.Drawing.SizeF (6F, 12F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.cancel;
			this.ClientSize = new System.Drawing.Size (434, 53);
			// With no control box, the dialog closes only through OK, Cancel, Enter or Esc.
			this.ControlBox = false;
			this.Controls.Add (this.ok);
			this.Controls.Add (this.cancel);
			this.Controls.Add (this.dicomInfo);
			this.Controls.Add (this.dicomGroup);
			this.Controls.Add (this.dicomValue);
			this.Controls.Add (this.dicomElement);
			this.Controls.Add (this.dicomVR);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
			this.Name = "TagEditForm";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "DICOM tag";
			this.ResumeLayout (false);
			this.PerformLayout ();
		}
		#endregion
	}
}
