/*
 * Drives the DICOMViewer program and its MainForm through Windows Forms under Xvfb, using the Ui
 * helpers to reach private fields, protected handlers and modal forms. Ui.Answer timers answer the
 * modal dialogs while the call that opened them is still running, and disposing the timer stops
 * the answering. MainFormTests shows and pumps a new form for each test and closes it in Dispose.
 * ProgramTests instead runs the whole executable in a separate AppDomain and gets its results back
 * through that domain's data slots.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using DICOMViewer;
using DICOMViewer.UI;
using Xunit;

namespace Tests
{
    public class ProgramTests
    {
        [Fact]
        public void MainOpensTheMainFormAndHelpAboutShowsTheVersion ()
        {
            // The program runs as its own entry assembly in a domain of its own, so that the
            // About box reads the program's version.
            string folder = AppDomain.CurrentDomain.BaseDirectory;
            // ApplicationBase is this test folder, so the new domain finds DICOMViewer.exe and the
            // test assembly in it.
            AppDomain domain = AppDomain.CreateDomain ("viewer", null, new AppDomainSetup { ApplicationBase = folder });
            try {
                // Hook runs inside the new domain before ExecuteAssembly calls Main, so the Idle
                // handler is already attached when the program's message loop runs.
                domain.DoCallBack (InViewer.Hook);
                domain.ExecuteAssembly (Path.Combine (folder, "DICOMViewer.exe"), new[] { "/CONSOLE", "--notheme", "/nocursor", "other" });
                // ExecuteAssembly returns when Main does, after OnIdle has stored these values and
                // closed the main form.
                Assert.Equal ("MainForm", domain.GetData ("form"));
                Assert.Equal ("Ver. 1.0.0  Rev. 0\nfor 64 Bit Windows", domain.GetData ("version"));
                Assert.StartsWith ("Copyright", (string) domain.GetData ("copyright"));
                // This is true only if the About box was already disposed when the menu click
                // returned.
                Assert.Equal (true, domain.GetData ("about closed"));
            } finally {
                // The unload sits in finally, so a failing assertion still drops the domain.
                AppDomain.Unload (domain);
            }
        }

        /// <summary>
        /// Runs inside the program's domain: once the main form shows, it opens Help > About,
        /// reads it, clicks it so that it fades out, then closes the main form.
        /// </summary>
        private static class InViewer
        {
            public static void Hook ()
            {
                // Because DoCallBack runs this in the viewer's domain, the handler goes on that
                // domain's Application, not the test's.
                Application.Idle += OnIdle;
            }

            private static void OnIdle (object sender, EventArgs e)
            {
                // The handler is removed first, so the rest runs once, although Idle fires each
                // time the queue empties.
                Application.Idle -= OnIdle;
                // The first open form is the one Main showed.
                Form main = Application.OpenForms[0];
                AppDomain.CurrentDomain.SetData ("form", main.GetType ().Name);
                AboutBox about = null;
                // Matching only at full opacity waits until the About box has finished fading in
                // before it is read and clicked.
                using (Ui.Answer (f => f is AboutBox && f.Opacity >= 1.0, f => {
                    about = (AboutBox) f;
                    AppDomain.CurrentDomain.SetData ("version", Ui.Find<Label> (f, "version").Text);
                    AppDomain.CurrentDomain.SetData ("copyright", Ui.Find<Label> (f, "copyright").Text);
                    // Reflection reaches the protected OnClick handler.
                    Ui.Call (f, "OnClick", EventArgs.Empty);
                })) {
                    // The timer is disposed at the end of the using block, after the menu click
                    // has returned.
                    Ui.Field<ToolStripMenuItem> (main, "aboutMenu").PerformClick ();
                }
                // The flag is stored as a bool, so the test compares it with true.
                AppDomain.CurrentDomain.SetData ("about closed", about != null && about.IsDisposed);
                // Closing the main form ends Main, which lets ExecuteAssembly return in the test's
                // domain.
                main.Close ();
            }
        }
    }

    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance of the class for each test, so every test gets a fresh form.
        /// </summary>
        private readonly MainForm form = new MainForm ();

        public MainFormTests ()
        {
            form.Show ();
            // Pump processes queued messages for 150 ms, so the shown form has finished creating
            // its controls and layout before the test acts on it.
            Ui.Pump ();
        }

        public void Dispose ()
        {
            form.Close ();
            form.Dispose ();
        }

        private T Field<T> (string name)
        {
            return Ui.Field<T> (form, name);
        }

        private ListViewItem Row (string tag)
        {
            // A row is found by its first column, the tag as "(gggg,eeee)"; the result is null
            // when no row matches.
            return Field<ListViewEx> ("tagList").Items.Cast<ListViewItem> ().FirstOrDefault (i => i.Text == tag);
        }

        [Fact]
        public void OpensTheReadableFilesSortedAndNamesTheOthers ()
        {
            string text = Path.Combine (TestData.TempFolder (), "notes.txt");
            File.WriteAllText (text, "not DICOM");
            string message = null;
            // The text file makes OpenFiles show a message box. The answer records all its string
            // fields and closes it, so loading goes on.
            using (Ui.Answer (f => f.GetType ().Name == "MessageBoxForm", f => { message = Ui.Texts (f); f.Close (); })) {
                form.OpenFiles (TestData.Path ("ct16_il.dcm"), text, TestData.Path ("jl16_raw.dcm"), TestData.Path ("ct16_el.dcm"));
            }
            Assert.Contains (text, message);
            var slice = Field<ValueSlider> ("sliceSlider");
            var list = Field<ListViewEx> ("tagList");
            // Only the three DICOM files load, so the slice slider runs to 3.
            Assert.Equal (3, slice.Maximum);
            Assert.Equal (new[] { "Tag", "VR", "Value", "Comment" }, list.Columns.Cast<ColumnHeader> ().Select (c => c.Text));
            Assert.Equal (View.Details, list.View);
            // Column 2, Value, takes the spare width.
            Assert.Equal (2, list.SpringColumn);
            // Instance number 1 comes first; the others, both 3, follow by path.
            Assert.Equal ("8", Row ("(0028,0010)").SubItems[2].Text);
            Assert.Equal (new[] { "Group 0002", "Group 0008", "Group 0020", "Group 0028", "Group 7FE0" }, list.Groups.Cast<ListViewGroup> ().Select (g => g.Header));
            // For the row "(0028,0010)", Substring (1, 4) yields "0028", which must end its
            // group's header.
            Assert.All (list.Items.Cast<ListViewItem> (), i => Assert.Equal ("Group " + i.Text.Substring (1, 4), i.Group.Header));
            // Slice 3 is the last file in sort order, ct16_il.dcm, whose transfer syntax is
            // implicit little endian.
            slice.Value = 3;
            Ui.Pump ();
            Assert.Equal ("1.2.840.10008.1.2", Row ("(0002,0010)").SubItems[2].Text);
        }

        [Fact]
        public void SliceAndWindowChangesRenderTheImage ()
        {
            // jl16_raw.dcm sorts first, so the view starts on its 16 by 8 image.
            form.OpenFiles (TestData.Path ("jl16_raw.dcm"), TestData.Path ("ct16_el.dcm"));
            var view = Field<ImageView> ("imageView");
            Assert.Equal (new Size (16, 8), view.Image.Size);
            Image image = view.Image;
            // Moving the level slider renders a new Image object instead of drawing into the old
            // one.
            Field<ValueSlider> ("levelSlider").Value += 100;
            Assert.NotSame (image, view.Image);

            // Dragging the width slider renders while it moves, before the mouse is let go.
            image = view.Image;
            // The width slider's private trackBar is the control that takes the mouse; Arrow gives
            // its thumb rectangle.
            TracBar bar = Ui.Field<TracBar> (Field<ValueSlider> ("widthSlider"), "trackBar");
            Rectangle thumb = (Rectangle) Ui.Property (bar, "Arrow");
            // Press two pixels inside the thumb, then move to the bar's right edge with the button
            // held.
            Ui.Mouse (bar, "OnMouseDown", MouseButtons.Left, thumb.X + 2, thumb.Y + 2);
            Ui.Mouse (bar, "OnMouseMove", MouseButtons.Left, bar.Width - 1, thumb.Y + 2);
            Assert.NotSame (image, view.Image);
            Ui.Mouse (bar, "OnMouseUp", MouseButtons.Left, bar.Width - 1, thumb.Y + 2);

            // Slice 2 is ct16_el.dcm: a 3 by 2 image whose resolutions come from its spacing
            // "0.5\0.25".
            Field<ValueSlider> ("sliceSlider").Value = 2;
            Assert.Equal (new Size (3, 2), view.Image.Size);
            Assert.Equal (0.25, view.ResolutoinX);
            Assert.Equal (0.5, view.ResolutoinY);
        }

        [Fact]
        public void WithoutADecodedImageTheViewSaysWhy ()
        {
            // jl16_sv6.dcm reads but does not decode, so the view has no Image and shows a text
            // naming JPEG instead.
            form.OpenFiles (TestData.Path ("jl16_sv6.dcm"));
            var view = Field<ImageView> ("imageView");
            Assert.Null (view.Image);
            Assert.Contains ("JPEG", view.Text);
        }

        [Fact]
        public void FitTogglesAutoZoomAndTheWheelZooms ()
        {
            var view = Field<ImageView> ("imageView");
            var fit = Field<ToolStripMenuItem> ("fitMenu");
            // Each click flips both the menu's check mark and the view's AutoZoom.
            fit.PerformClick ();
            Assert.True (view.AutoZoom && fit.Checked);
            fit.PerformClick ();
            Assert.False (view.AutoZoom || fit.Checked);
            // One wheel notch of 120 up gives a zoom of 1.25, and the notch down returns it to
            // 1.0.
            Ui.Call (view, "OnMouseWheel", new MouseEventArgs (MouseButtons.None, 0, 10, 10, 120));
            Assert.Equal (1.25, view.Zoom);
            Ui.Call (view, "OnMouseWheel", new MouseEventArgs (MouseButtons.None, 0, 10, 10, -120));
            Assert.Equal (1.0, view.Zoom);
        }

        /// <summary>
        /// A right press and release a few pixels inside the row make it the list's active item.
        /// </summary>
        private void RightClick (string tag)
        {
            var list = Field<ListViewEx> ("tagList");
            Rectangle bounds = Row (tag).Bounds;
            Ui.Mouse (list, "OnMouseDown", MouseButtons.Right, bounds.X + 5, bounds.Y + 3);
            Ui.Mouse (list, "OnMouseUp", MouseButtons.Right, bounds.X + 5, bounds.Y + 3);
            Assert.Same (Row (tag), list.ActiveItem);
        }

        [Fact]
        public void TagsAreAddedEditedAndDeletedFromTheContextMenu ()
        {
            form.OpenFiles (TestData.Path ("ct16_el.dcm"));
            var view = Field<ImageView> ("imageView");

            RightClick ("(0010,0010)");
            // The row checked below gets the VR LO and the comment StudyDescription, though
            // neither was typed into the form.
            using (Ui.Answer (f => f is TagEditForm, f => {
                Ui.Find<TextBox> (f, "dicomGroup").Text = "0008";
                Ui.Find<TextBox> (f, "dicomElement").Text = "1030";
                Ui.Find<TextBox> (f, "dicomValue").Text = "Head";
                Ui.Find<Button> (f, "ok").PerformClick ();
            })) {
                Field<ToolStripMenuItem> ("addTagMenu").PerformClick ();
            }
            Assert.Equal (new[] { "(0008,1030)", "LO", "Head", "StudyDescription" }, Row ("(0008,1030)").SubItems.Cast<ListViewItem.ListViewSubItem> ().Select (s => s.Text));

            Image image = view.Image;
            // Editing the window centre tag opens the form with its current value and the group
            // field disabled.
            RightClick ("(0028,1050)");
            string preset = null;
            using (Ui.Answer (f => f is TagEditForm, f => {
                Assert.False (Ui.Find<TextBox> (f, "dicomGroup").Enabled);
                preset = Ui.Find<TextBox> (f, "dicomValue").Text;
                Ui.Find<TextBox> (f, "dicomValue").Text = "500";
                Ui.Find<Button> (f, "ok").PerformClick ();
            })) {
                Field<ToolStripMenuItem> ("editTagMenu").PerformClick ();
            }
            // 40 is the window centre read from ct16_el.dcm; saving 500 also renders a new image.
            Assert.Equal ("40", preset);
            Assert.Equal ("500", Row ("(0028,1050)").SubItems[2].Text);
            Assert.NotSame (image, view.Image);

            RightClick ("(0010,0020)");
            // Delete removes the active row without asking.
            Field<ToolStripMenuItem> ("deleteTagMenu").PerformClick ();
            Assert.Null (Row ("(0010,0020)"));
            Field<ContextMenuStrip> ("tagMenu").Close ();
        }

        [Fact]
        public void SaveAllAsksBeforeOverwriting ()
        {
            // Each target first holds the three bytes "old", so any file longer than 100 bytes was
            // written by SaveAll.
            string folder = TestData.TempFolder ();
            string[] names = { "jl16_raw.dcm", "ct16_el.dcm", "ct16_il.dcm" };
            form.OpenFiles (names.Select (TestData.Path).ToArray ());
            foreach (string name in names) {
                File.WriteAllText (Path.Combine (folder, name), "old");
            }
            Func<string, bool> written = name => File.ReadAllBytes (Path.Combine (folder, name)).Length > 100;

            // Files are saved in slice order, jl16_raw, ct16_el, ct16_il, and each existing one
            // asks: yes writes the first, no keeps the second, yes2all writes the third.
            var answers = new System.Collections.Generic.Queue<string> (new[] { "yes", "no", "yes2all" });
            using (Ui.Answer (f => f is OverwriteMessageBox, f => Ui.Find<Button> (f, answers.Dequeue ()).PerformClick ())) {
                form.SaveAll (folder);
            }
            Assert.Empty (answers);
            Assert.True (written ("jl16_raw.dcm"));
            Assert.False (written ("ct16_el.dcm"));
            Assert.True (written ("ct16_il.dcm"));

            // Yes to all writes this file and the rest without asking again.
            File.WriteAllText (Path.Combine (folder, "jl16_raw.dcm"), "old");
            // Now jl16_raw.dcm and ct16_el.dcm hold "old" while ct16_il.dcm holds DICOM. The first
            // question gets yes2all, which also overwrites the rest without asking again.
            int asked = 0;
            using (Ui.Answer (f => f is OverwriteMessageBox, f => { asked++; Ui.Find<Button> (f, "yes2all").PerformClick (); })) {
                form.SaveAll (folder);
            }
            Assert.Equal (1, asked);
            Assert.True (names.All (written));
            // The saved file keeps the pixel range of the original, with 31743 at most.
            using (Mist.DICOM back = Mist.DICOM.FromFile (Path.Combine (folder, "ct16_el.dcm"))) {
                Assert.Equal (31743, back.PixelValueMax);
            }
        }
    }
}
