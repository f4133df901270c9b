#pragma warning disable 1591

namespace DICOMViewer {
    partial class MainForm {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent() {
            this.components = new System.ComponentModel.Container();
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.fileMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.openMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.saveAllMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fileSeparator = new System.Windows.Forms.ToolStripSeparator();
            this.exitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.viewMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.fitMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.helpMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.splitContainer = new System.Windows.Forms.SplitContainer();
            this.imageView = new DICOMViewer.UI.ImageView();
            this.sliderPanel = new System.Windows.Forms.TableLayoutPanel();
            this.sliceLabel = new System.Windows.Forms.Label();
            this.sliceSlider = new DICOMViewer.UI.ValueSlider();
            this.levelLabel = new System.Windows.Forms.Label();
            this.levelSlider = new DICOMViewer.UI.ValueSlider();
            this.widthLabel = new System.Windows.Forms.Label();
            this.widthSlider = new DICOMViewer.UI.ValueSlider();
            this.tagList = new DICOMViewer.UI.ListViewEx();
            this.tagColumn = new System.Windows.Forms.ColumnHeader();
            this.vrColumn = new System.Windows.Forms.ColumnHeader();
            this.valueColumn = new System.Windows.Forms.ColumnHeader();
            this.commentColumn = new System.Windows.Forms.ColumnHeader();
            this.tagMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.addTagMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.editTagMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.deleteTagMenu = new System.Windows.Forms.ToolStripMenuItem();
            this.openDialog = new System.Windows.Forms.OpenFileDialog();
            this.saveDialog = new System.Windows.Forms.FolderBrowserDialog();
            this.menuStrip.SuspendLayout();
            this.splitContainer.Panel1.SuspendLayout();
            this.splitContainer.Panel2.SuspendLayout();
            this.splitContainer.SuspendLayout();
            this.sliderPanel.SuspendLayout();
            this.tagMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileMenu,
            this.viewMenu,
            this.helpMenu});
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Size = new System.Drawing.Size(900, 24);
            this.menuStrip.TabIndex = 0;
            // 
            // fileMenu
            // 
            this.fileMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openMenu,
            this.saveAllMenu,
            this.fileSeparator,
            this.exitMenu});
            this.fileMenu.Name = "fileMenu";
            this.fileMenu.Text = "&File";
            // 
            // openMenu
            // 
            this.openMenu.Name = "openMenu";
            this.openMenu.Text = "&Open...";
            this.openMenu.Click += new System.EventHandler(this.OnOpen);
            // 
            // saveAllMenu
            // 
            this.saveAllMenu.Name = "saveAllMenu";
            this.saveAllMenu.Text = "&Save all...";
            this.saveAllMenu.Click += new System.EventHandler(this.OnSaveAll);
            // 
            // fileSeparator
            // 
            this.fileSeparator.Name = "fileSeparator";
            // 
            // exitMenu
            // 
            this.exitMenu.Name = "exitMenu";
            this.exitMenu.Text = "E&xit";
            this.exitMenu.Click += new System.EventHandler(this.OnExit);
            // 
            // viewMenu
            // 
            this.viewMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fitMenu});
            this.viewMenu.Name = "viewMenu";
            this.viewMenu.Text = "&View";
            // 
            // fitMenu
            // 
            this.fitMenu.Name = "fitMenu";
            this.fitMenu.Text = "&Fit";
            this.fitMenu.Click += new System.EventHandler(this.OnFit);
            // 
            // helpMenu
            // 
            this.helpMenu.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.aboutMenu});
            this.helpMenu.Name = "helpMenu";
            this.helpMenu.Text = "&Help";
            // 
            // aboutMenu
            // 
            this.aboutMenu.Name = "aboutMenu";
            this.aboutMenu.Text = "&About...";
            this.aboutMenu.Click += new System.EventHandler(this.OnAbout);
            // 
            // splitContainer
            // 
            this.splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer.Location = new System.Drawing.Point(0, 24);
            this.splitContainer.Name = "splitContainer";
            this.splitContainer.Panel1.Controls.Add(this.imageView);
            this.splitContainer.Panel1.Controls.Add(this.sliderPanel);
            this.splitContainer.Panel2.Controls.Add(this.tagList);
            this.splitContainer.Size = new System.Drawing.Size(900, 576);
            this.splitContainer.SplitterDistance = 450;
            this.splitContainer.TabIndex = 1;
            // 
            // imageView
            // 
            this.imageView.BackColor = System.Drawing.Color.Black;
            this.imageView.Dock = System.Windows.Forms.DockStyle.Fill;
            this.imageView.ForeColor = System.Drawing.Color.White;
            this.imageView.Location = new System.Drawing.Point(0, 0);
            this.imageView.Name = "imageView";
            this.imageView.Size = new System.Drawing.Size(450, 501);
            this.imageView.TabIndex = 0;
            this.imageView.Text = "Open DICOM files with File > Open.";
            this.imageView.MouseWheel += new System.Windows.Forms.MouseEventHandler(this.OnImageWheel);
            // 
            // sliderPanel
            // 
            this.sliderPanel.ColumnCount = 2;
            this.sliderPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.sliderPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle(System.Windows.Forms.SizeType.Percent, 100F));
            this.sliderPanel.Controls.Add(this.sliceLabel, 0, 0);
            this.sliderPanel.Controls.Add(this.sliceSlider, 1, 0);
            this.sliderPanel.Controls.Add(this.levelLabel, 0, 1);
            this.sliderPanel.Controls.Add(this.levelSlider, 1, 1);
            this.sliderPanel.Controls.Add(this.widthLabel, 0, 2);
            this.sliderPanel.Controls.Add(this.widthSlider, 1, 2);
            this.sliderPanel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.sliderPanel.Location = new System.Drawing.Point(0, 501);
            this.sliderPanel.Name = "sliderPanel";
            this.sliderPanel.RowCount = 3;
            this.sliderPanel.Size = new System.Drawing.Size(450, 75);
            this.sliderPanel.TabIndex = 1;
            // 
            // sliceLabel
            // 
            this.sliceLabel.AutoSize = true;
            this.sliceLabel.Name = "sliceLabel";
            this.sliceLabel.Text = "Slice";
            // 
            // sliceSlider
            // 
            this.sliceSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.sliceSlider.Maximum = new decimal(new int[] { 1, 0, 0, 0 });
            this.sliceSlider.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.sliceSlider.Name = "sliceSlider";
            this.sliceSlider.TabIndex = 0;
            this.sliceSlider.ValueChanged += new System.EventHandler(this.OnSliceChanged);
            this.sliceSlider.ValueChanging += new System.EventHandler(this.OnSliceChanged);
            // 
            // levelLabel
            // 
            this.levelLabel.AutoSize = true;
            this.levelLabel.Name = "levelLabel";
            this.levelLabel.Text = "Level";
            // 
            // levelSlider
            // 
            this.levelSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.levelSlider.Name = "levelSlider";
            this.levelSlider.TabIndex = 1;
            this.levelSlider.ValueChanged += new System.EventHandler(this.OnWindowChanged);
            this.levelSlider.ValueChanging += new System.EventHandler(this.OnWindowChanged);
            // 
            // widthLabel
            // 
            this.widthLabel.AutoSize = true;
            this.widthLabel.Name = "widthLabel";
            this.widthLabel.Text = "Width";
            // 
            // widthSlider
            // 
            this.widthSlider.Dock = System.Windows.Forms.DockStyle.Fill;
            this.widthSlider.Name = "widthSlider";
            this.widthSlider.TabIndex = 2;
            this.widthSlider.ValueChanged += new System.EventHandler(this.OnWindowChanged);
            this.widthSlider.ValueChanging += new System.EventHandler(this.OnWindowChanged);
            // 
            // tagList
            // 
            this.tagList.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.tagColumn,
            this.vrColumn,
            this.valueColumn,
            this.commentColumn});
            this.tagList.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tagList.FullRowSelect = true;
            this.tagList.HideSelection = false;
            this.tagList.Location = new System.Drawing.Point(0, 0);
            this.tagList.Name = "tagList";
            this.tagList.Size = new System.Drawing.Size(446, 576);
            this.tagList.SpringColumn = 2;
            this.tagList.TabIndex = 0;
            this.tagList.View = System.Windows.Forms.View.Details;
            this.tagList.ShowContextMenu += new DICOMViewer.UI.ContextMenuEventHandler(this.OnTagContextMenu);
            // 
            // tagColumn
            // 
            this.tagColumn.Text = "Tag";
            this.tagColumn.Width = 90;
            // 
            // vrColumn
            // 
            this.vrColumn.Text = "VR";
            this.vrColumn.Width = 32;
            // 
            // valueColumn
            // 
            this.valueColumn.Text = "Value";
            this.valueColumn.Width = 160;
            // 
            // commentColumn
            // 
            this.commentColumn.Text = "Comment";
            this.commentColumn.Width = 150;
            // 
            // tagMenu
            // 
            this.tagMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.addTagMenu,
            this.editTagMenu,
            this.deleteTagMenu});
            this.tagMenu.Name = "tagMenu";
            // 
            // addTagMenu
            // 
            this.addTagMenu.Name = "addTagMenu";
            this.addTagMenu.Text = "&Add...";
            this.addTagMenu.Click += new System.EventHandler(this.OnAddTag);
            // 
            // editTagMenu
            // 
            this.editTagMenu.Name = "editTagMenu";
            this.editTagMenu.Text = "&Edit...";
            this.editTagMenu.Click += new System.EventHandler(this.OnEditTag);
            // 
            // deleteTagMenu
            // 
            this.deleteTagMenu.Name = "deleteTagMenu";
            this.deleteTagMenu.Text = "&Delete";
            this.deleteTagMenu.Click += new System.EventHandler(this.OnDeleteTag);
            // 
            // openDialog
            // 
            this.openDialog.Filter = "DICOM files (*.dcm)|*.dcm|All files (*.*)|*.*";
            this.openDialog.Multiselect = true;
            // 
            // MainForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 12F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.ClientSize = new System.Drawing.Size(900, 600);
            this.Controls.Add(this.splitContainer);
            this.Controls.Add(this.menuStrip);
            this.MainMenuStrip = this.menuStrip;
            this.Name = "MainForm";
            this.Text = "DICOMViewer";
            this.menuStrip.ResumeLayout(false);
            this.menuStrip.PerformLayout();
            this.splitContainer.Panel1.ResumeLayout(false);
            this.splitContainer.Panel2.ResumeLayout(false);
            this.splitContainer.ResumeLayout(false);
            this.sliderPanel.ResumeLayout(false);
            this.sliderPanel.PerformLayout();
            this.tagMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
        private System.Windows.Forms.MenuStrip menuStrip;
        private System.Windows.Forms.ToolStripMenuItem fileMenu;
        private System.Windows.Forms.ToolStripMenuItem openMenu;
        private System.Windows.Forms.ToolStripMenuItem saveAllMenu;
        private System.Windows.Forms.ToolStripSeparator fileSeparator;
        private System.Windows.Forms.ToolStripMenuItem exitMenu;
        private System.Windows.Forms.ToolStripMenuItem viewMenu;
        private System.Windows.Forms.ToolStripMenuItem fitMenu;
        private System.Windows.Forms.ToolStripMenuItem helpMenu;
        private System.Windows.Forms.ToolStripMenuItem aboutMenu;
        private System.Windows.Forms.SplitContainer splitContainer;
        private DICOMViewer.UI.ImageView imageView;
        private System.Windows.Forms.TableLayoutPanel sliderPanel;
        private System.Windows.Forms.Label sliceLabel;
        private DICOMViewer.UI.ValueSlider sliceSlider;
        private System.Windows.Forms.Label levelLabel;
        private DICOMViewer.UI.ValueSlider levelSlider;
        private System.Windows.Forms.Label widthLabel;
        private DICOMViewer.UI.ValueSlider widthSlider;
        private DICOMViewer.UI.ListViewEx tagList;
        private System.Windows.Forms.ColumnHeader tagColumn;
        private System.Windows.Forms.ColumnHeader vrColumn;
        private System.Windows.Forms.ColumnHeader valueColumn;
        private System.Windows.Forms.ColumnHeader commentColumn;
        private System.Windows.Forms.ContextMenuStrip tagMenu;
        private System.Windows.Forms.ToolStripMenuItem addTagMenu;
        private System.Windows.Forms.ToolStripMenuItem editTagMenu;
        private System.Windows.Forms.ToolStripMenuItem deleteTagMenu;
        private System.Windows.Forms.OpenFileDialog openDialog;
        private System.Windows.Forms.FolderBrowserDialog saveDialog;
    }
}
