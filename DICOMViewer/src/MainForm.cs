using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using DICOMViewer.UI;
using Mist;

namespace DICOMViewer {
    /// <summary>
    /// The main window: the image of the chosen slice with its window, and the tags of its file.
    /// </summary>
    public partial class MainForm : Form {
        /// <summary>
        /// The opened files, sorted with the comparer of DICOM.
        /// </summary>
        private DICOM[] images = new DICOM[0];
        private DICOM current;

        public MainForm() {
            InitializeComponent();
        }

        /// <summary>
        /// Opens the files; a file Mist cannot read is named in a message and the rest open.
        /// </summary>
        public void OpenFiles(params string[] filenames) {
            List<DICOM> opened = new List<DICOM>();
            List<string> failed = new List<string>();
            foreach (string filename in filenames) {
                DICOM dicom = DICOM.FromFile(filename);
                if (dicom != null) opened.Add(dicom);
                else failed.Add(filename);
            }
            if (failed.Count > 0) {
                MessageBox.Show(this, "These files cannot be read:\n" + string.Join("\n", failed.ToArray()),
                    Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            if (opened.Count == 0) return;
            foreach (DICOM dicom in images) dicom.Dispose();
            images = opened.ToArray();
            Array.Sort(images);

            // The window starts from the file's window, else from the default one, where a
            // width of 0 means the maximum pixel value.
            DICOM first = images[0];
            double center = first.WindowWidth != 0 ? first.WindowCenter : DICOM.DefaultWindowCenter;
            double width = first.WindowWidth != 0 ? first.WindowWidth : DICOM.DefaultWindowWidth;
            if (width == 0) width = first.PixelValueMax;
            int min = int.MaxValue, max = int.MinValue;
            foreach (DICOM dicom in images) {
                min = Math.Min(min, dicom.PixelValueMin);
                max = Math.Max(max, dicom.PixelValueMax);
            }
            SetRange(levelSlider, Math.Min(min, center), Math.Max(max, center), center);
            SetRange(widthSlider, 1, Math.Max(max - min + 1, width), width);
            SetRange(sliceSlider, 1, images.Length, 1);
            ShowSlice();
        }

        private static void SetRange(ValueSlider slider, double min, double max, double value) {
            slider.RaiseEvents = false;
            slider.Maximum = (decimal)Math.Ceiling(max);
            slider.Minimum = (decimal)Math.Floor(min);
            slider.Value = (decimal)value;
            slider.RaiseEvents = true;
        }

        /// <summary>
        /// Shows the slice that the slider picks, with its tags.
        /// </summary>
        private void ShowSlice() {
            current = images[(int)sliceSlider.Value - 1];
            UpdateTagList();
            Render();
        }

        /// <summary>
        /// Renders the image with the window of the sliders; without an image, the text of the
        /// view says why.
        /// </summary>
        private void Render() {
            if (current == null) return;
            Image old = imageView.Image;
            imageView.Image = current.ToBitmap((double)levelSlider.Value, (double)widthSlider.Value);
            if (old != null) old.Dispose();
            if (imageView.Image == null) {
                imageView.Text = current.CompressionType == CompressionType.FULL ? "The file has no image."
                    : "The image is not shown: " + current.CompressionType + " compression is not decoded.";
            }
            imageView.ResolutoinX = current.ResolutionX;
            imageView.ResolutoinY = current.ResolutionY;
        }

        /// <summary>
        /// Fills the tag list, one group for each DICOM group.
        /// </summary>
        private void UpdateTagList() {
            tagList.BeginUpdate();
            tagList.Items.Clear();
            tagList.Groups.Clear();
            Dictionary<ushort, ListViewGroup> groups = new Dictionary<ushort, ListViewGroup>();
            foreach (DICOMTAG tag in current.Tags) {
                ListViewGroup group;
                if (!groups.TryGetValue(tag.Group, out group)) {
                    group = new ListViewGroup(string.Format("Group {0:X4}", tag.Group));
                    groups.Add(tag.Group, group);
                    tagList.Groups.Add(group);
                }
                ListViewItem item = new ListViewItem(new string[] {
                    string.Format("({0:X4},{1:X4})", tag.Group, tag.Element), tag.VR, tag.Value, tag.Comment }, group);
                item.Tag = tag;
                tagList.Items.Add(item);
            }
            tagList.EndUpdate();
            tagList.SetGroupsCollapsible();
        }

        /// <summary>
        /// Writes each opened file into the folder under its own name, asking before a file is
        /// overwritten: Yes writes, Yes to all writes it and the rest, No skips it.
        /// </summary>
        public void SaveAll(string folder) {
            bool overwriteAll = false;
            foreach (DICOM dicom in images) {
                string path = Path.Combine(folder, Path.GetFileName(dicom.Path));
                if (!overwriteAll && File.Exists(path)) {
                    DialogResult result = OverwriteMessageBox.Show(this, path);
                    if (result == DialogResult.Ignore) overwriteAll = true;
                    else if (result != DialogResult.Yes) continue;
                }
                if (!dicom.Write(path)) {
                    MessageBox.Show(this, "The file cannot be written:\n" + path, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Adds or replaces a tag, then brings the information, the list and the image into line.
        /// </summary>
        private void ApplyTag(DICOMTAG tag) {
            if (!current.AddTag(tag)) {
                MessageBox.Show(this, "The value does not suit the VR " + tag.VR + ".", Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }
            AfterEdit();
        }

        private void AfterEdit() {
            current.UpdateInfo();
            UpdateTagList();
            Render();
        }

        #region event handlers

        private void OnOpen(object sender, EventArgs e) {
            if (openDialog.ShowDialog(this) == DialogResult.OK) OpenFiles(openDialog.FileNames);
        }

        private void OnSaveAll(object sender, EventArgs e) {
            if (images.Length > 0 && saveDialog.ShowDialog(this) == DialogResult.OK) SaveAll(saveDialog.SelectedPath);
        }

        private void OnExit(object sender, EventArgs e) {
            Close();
        }

        private void OnFit(object sender, EventArgs e) {
            imageView.AutoZoom = !imageView.AutoZoom;
            fitMenu.Checked = imageView.AutoZoom;
        }

        private void OnAbout(object sender, EventArgs e) {
            using (AboutBox about = new AboutBox()) {
                about.ShowDialog(this);
            }
        }

        private void OnSliceChanged(object sender, EventArgs e) {
            if (images.Length > 0) ShowSlice();
        }

        private void OnWindowChanged(object sender, EventArgs e) {
            Render();
        }

        private void OnImageWheel(object sender, MouseEventArgs e) {
            imageView.Zoom *= e.Delta > 0 ? 1.25 : 0.8;
        }

        private void OnTagContextMenu(object sender, MouseEventArgs e) {
            if (current == null) return;
            editTagMenu.Enabled = deleteTagMenu.Enabled = tagList.ActiveItem != null;
            tagMenu.Show(tagList, e.Location);
        }

        private void OnAddTag(object sender, EventArgs e) {
            using (TagEditForm form = new TagEditForm()) {
                form.IsAppend = true;
                if (form.ShowDialog(this) == DialogResult.OK) {
                    ApplyTag(new DICOMTAG(form.Group, form.Element, form.VR, form.Value, form.Comment));
                }
            }
        }

        private void OnEditTag(object sender, EventArgs e) {
            DICOMTAG tag = (DICOMTAG)tagList.ActiveItem.Tag;
            using (TagEditForm form = new TagEditForm()) {
                form.IsAppend = false;
                form.Group = tag.Group;
                form.Element = tag.Element;
                form.Value = tag.Value;
                if (form.ShowDialog(this) == DialogResult.OK) {
                    ApplyTag(new DICOMTAG(tag.Group, tag.Element, tag.VR, form.Value, tag.Comment));
                }
            }
        }

        private void OnDeleteTag(object sender, EventArgs e) {
            DICOMTAG tag = (DICOMTAG)tagList.ActiveItem.Tag;
            current.RemoveTag(tag.Group, tag.Element);
            AfterEdit();
        }

        #endregion
    }
}
