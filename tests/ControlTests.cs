/*
 * xUnit tests for the viewer's WinForms controls, random generators and Win32 helpers. Most tests
 * put a control on a shown Form and drive its protected mouse and key handlers by name through the
 * Ui helper. They read non-public members such as Arrow, isPushed and trackBar through the same
 * helper and assert values, raised events, cursors or pixels of a DrawToBitmap capture. Tests that
 * hold Space through Ui.Space release it in a finally block, since the Win32 key-state test
 * expects it up at its start.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using DICOMViewer;
using DICOMViewer.UI;
using DICOMViewer.Windows;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each test gets a fresh 111-pixel bar on a shown form, with counters for its two events; as
    /// the asserts show, its range starts as 0 to 10 with the value at 0.
    /// </summary>
    public class TracBarTests : IDisposable
    {
        private readonly Form host = new Form ();
        private readonly TracBar bar = new TracBar { Width = 111, Height = 30 };
        private int changed;
        private int changing;

        public TracBarTests ()
        {
            host.Controls.Add (bar);
            host.Show ();
            bar.ValueChanged += (s, e) => changed++;
            bar.ValueChanging += (s, e) => changing++;
        }

        public void Dispose ()
        {
            host.Dispose ();
        }

        /// <summary>
        /// Presses the left button at column x, on the vertical middle of the thumb rectangle read
        /// from the non-public Arrow property.
        /// </summary>
        private void Press (int x)
        {
            Rectangle thumb = (Rectangle) Ui.Property (bar, "Arrow");
            Ui.Mouse (bar, "OnMouseDown", MouseButtons.Left, x, thumb.Y + thumb.Height / 2);
        }

        [Fact]
        public void KeepsTheValueAndItsStepsInsideTheRange ()
        {
            // Out-of-range values are clamped to 0..10, and each clamped change raises
            // ValueChanged, hence the count of 2.
            bar.Value = 15;
            Assert.Equal (10, bar.Value);
            bar.Value = -3;
            Assert.Equal (0, bar.Value);
            Assert.Equal (2, changed);
            bar.Value = 8;
            // Lowering Maximum pulls the value down with it, and a Minimum above Maximum is cut to
            // Maximum.
            bar.Maximum = 5;
            Assert.Equal (5, bar.Value);
            bar.Minimum = 7;
            Assert.Equal (5, bar.Minimum);
            bar.Minimum = 0;
            // TickNum and LargeChange are capped at 6 for the range 0..5, and SmallChange is at
            // least 1.
            bar.TickNum = 50;
            Assert.Equal (6, bar.TickNum);
            bar.LargeChange = 100;
            Assert.Equal (6, bar.LargeChange);
            bar.SmallChange = 0;
            Assert.Equal (1, bar.SmallChange);
        }

        [Fact]
        public void DraggingRaisesValueChangingThenOneValueChanged ()
        {
            Rectangle thumb = (Rectangle) Ui.Property (bar, "Arrow");
            // Hovering with no button down does not press the thumb.
            Ui.Mouse (bar, "OnMouseMove", MouseButtons.None, thumb.X + 2, thumb.Y + 2);
            // A hover leaves isPushed false; during the drag ValueChanging fires while
            // ValueChanged waits for the button to come up.
            Assert.False (Ui.Field<bool> (bar, "isPushed"));
            Press (thumb.X + 2);
            // Dragging to x = 105 of the 111-pixel bar reaches Maximum, 10.
            Ui.Mouse (bar, "OnMouseMove", MouseButtons.Left, 105, thumb.Y + 2);
            Assert.Equal (10, bar.Value);
            Assert.Equal (1, changing);
            Assert.Equal (0, changed);
            Ui.Mouse (bar, "OnMouseUp", MouseButtons.Left, 105, thumb.Y + 2);
            Assert.Equal (1, changed);

            // A click on the track moves by LargeChange toward the point.
            Press (5);
            // From 10 the click at x = 5 moves down by a step of 5.
            Assert.Equal (5, bar.Value);
            Ui.Mouse (bar, "OnMouseUp", MouseButtons.Left, 5, thumb.Y + 2);
            Assert.Equal (2, changed);
        }

        [Fact]
        public void KeysMoveTheValueOnlyAfterTheThumbIsPressed ()
        {
            // Before the thumb has been pressed, an arrow key leaves the value at 0.
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.Right));
            Assert.Equal (0, bar.Value);
            Rectangle thumb = (Rectangle) Ui.Property (bar, "Arrow");
            Press (thumb.X + 2);
            Ui.Mouse (bar, "OnMouseUp", MouseButtons.Left, thumb.X + 2, thumb.Y + 2);
            // After a press and release: Right adds 1, Page Up (Prior) adds 5, End goes to 10, Up
            // subtracts 1 and Home goes to 0.
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.Right));
            Assert.Equal (1, bar.Value);
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.Prior));
            Assert.Equal (6, bar.Value);
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.End));
            Assert.Equal (10, bar.Value);
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.Up));
            Assert.Equal (9, bar.Value);
            Ui.Call (bar, "OnKeyDown", new KeyEventArgs (Keys.Home));
            Assert.Equal (0, bar.Value);
        }
    }

    public class ValueSliderTests
    {
        [Fact]
        public void ScalesTheValueByTheDecimalPlaces ()
        {
            // Two decimal places scale by 100: Maximum 1.25 becomes bar Maximum 125 and Value 0.5
            // becomes bar value 50.
            var slider = new ValueSlider { DecimalPlaces = 2, Maximum = 1.25M };
            TracBar bar = Ui.Field<TracBar> (slider, "trackBar");
            slider.Value = 0.5M;
            Assert.Equal (125, bar.Maximum);
            Assert.Equal (50, bar.Value);
            // A value above Maximum is not clamped as in TracBar but ignored, leaving 0.5.
            slider.Value = 2;
            Assert.Equal (0.5M, slider.Value);
            slider.LargeChange = 0.5M;
            Assert.Equal (50, bar.LargeChange);
            Assert.Equal (0.5M, slider.LargeChange);

            // A range change keeps the slider where the Value setter puts it: 0.3 above 0.05 at
            // one decimal place is position 2.5, rounded to 3 as 0.35 is.
            slider.DecimalPlaces = 1;
            slider.Minimum = 0.05M;
            // 0.35 sits at position (0.35 - 0.05) * 10 = 3, so setting 0.3 leaves the bar at 3
            // while Value becomes 0.3; the assert after Maximum = 3 checks that Value is not read
            // back from the bar, which would give 0.35.
            slider.Value = 0.35M;
            slider.Value = 0.3M;
            slider.Maximum = 3;
            Assert.Equal (3, bar.Value);
            Assert.Equal (0.3M, slider.Value);
        }

        [Fact]
        public void TheSliderRaisesValueChangedAndValueChanging ()
        {
            var host = new Form ();
            // One decimal place over 1 to 3 scales by 10, so bar value 5 is 1 + 5 / 10 = 1.5, and
            // that bar change raises the slider's ValueChanged.
            var slider = new ValueSlider { DecimalPlaces = 1, Minimum = 1, Maximum = 3 };
            host.Controls.Add (slider);
            host.Show ();
            int changed = 0, changing = 0;
            slider.ValueChanged += (s, e) => changed++;
            slider.ValueChanging += (s, e) => changing++;
            TracBar bar = Ui.Field<TracBar> (slider, "trackBar");
            bar.Value = 5;
            Assert.Equal (1.5M, slider.Value);
            Assert.Equal (1, changed);
            Rectangle thumb = (Rectangle) Ui.Property (bar, "Arrow");
            Ui.Mouse (bar, "OnMouseDown", MouseButtons.Left, thumb.X + 2, thumb.Y + 2);
            // Dragging to the last pixel reaches 3 and raises one ValueChanging; with RaiseEvents
            // off, the release then raises no ValueChanged.
            Ui.Mouse (bar, "OnMouseMove", MouseButtons.Left, bar.Width - 1, thumb.Y + 2);
            Assert.Equal (3M, slider.Value);
            Assert.Equal (1, changing);
            slider.RaiseEvents = false;
            Ui.Mouse (bar, "OnMouseUp", MouseButtons.Left, bar.Width - 1, thumb.Y + 2);
            Assert.Equal (1, changed);
            host.Dispose ();
        }
    }

    public class ListViewExTests : IDisposable
    {
        private readonly Form host = new Form { ClientSize = new Size (400, 300) };
        private readonly ListViewEx list = new ListViewEx { View = View.Details, Width = 400, Height = 300 };

        public ListViewExTests ()
        {
            host.Controls.Add (list);
            // The widths add up to 290. The third group has no items, so the N and P keys must
            // pass over it.
            foreach (int width in new[] { 100, 50, 60, 80 }) {
                list.Columns.Add ("c", width);
            }
            var a = new ListViewGroup ("A");
            var b = new ListViewGroup ("B");
            list.Groups.AddRange (new[] { a, b, new ListViewGroup ("empty") });
            list.Items.AddRange (new[] { new ListViewItem ("a0", a), new ListViewItem ("a1", a), new ListViewItem ("b0", b) });
            host.Show ();
            Ui.Pump ();
        }

        public void Dispose ()
        {
            host.Dispose ();
        }

        private string Selected ()
        {
            return string.Join (",", list.Items.Cast<ListViewItem> ().Where (i => i.Selected).Select (i => i.Text));
        }

        [Fact]
        public void TheSpringColumnTakesTheRestOfTheWidth ()
        {
            list.SpringColumn = 2;
            list.UpdateColumnSize ();
            // The spring column gets what the others (100 + 50 + 80 = 230) leave of 400 after a
            // further 22: 148.
            Assert.Equal (400 - 22 - 230, list.Columns[2].Width);
            // Resizing refits without another UpdateColumnSize call; at 200 the remainder, 200 -
            // 22 - 230 = -52, is negative and the column stays 20 wide.
            list.Width = 200;
            Assert.Equal (20, list.Columns[2].Width);
            // SpringMinimum is raised to at least 5.
            list.SpringMinimum = 2;
            Assert.Equal (5, list.SpringMinimum);
        }

        [Fact]
        public void WholeGroupsAreSelected ()
        {
            list.Items[0].Selected = true;
            // SelectGroup widens the selection of a0 to all of group A.
            list.SelectGroup ();
            Assert.Equal ("a0,a1", Selected ());
            Ui.Call (list, "OnKeyDown", new KeyEventArgs (Keys.N));
            Assert.Equal ("b0", Selected ());
            // N passes over the empty group and wraps around.
            Ui.Call (list, "OnKeyDown", new KeyEventArgs (Keys.N));
            Assert.Equal ("a0,a1", Selected ());
            // P from group A also wraps, backwards and past the empty group, to B.
            Ui.Call (list, "OnKeyDown", new KeyEventArgs (Keys.P));
            Assert.Equal ("b0", Selected ());
            Ui.Call (list, "OnKeyDown", new KeyEventArgs (Keys.A | Keys.Control));
            Assert.Equal ("a0,a1,b0", Selected ());
            Rectangle b0 = list.Items[2].Bounds;
            // A double click on b0 selects its group, B, dropping the others that Ctrl+A selected.
            Ui.Mouse (list, "OnMouseDoubleClick", MouseButtons.Left, b0.X + 5, b0.Y + 3, 2);
            Assert.Equal ("b0", Selected ());
        }
    }

    public class TagEditFormTests
    {
        [Fact]
        public void LooksUpTheTypedTagInTheDictionary ()
        {
            // The form is never shown; changing the text of either box updates Comment and VR.
            using (var form = new TagEditForm ()) {
                Ui.Find<TextBox> (form, "dicomGroup").Text = "0010";
                Ui.Find<TextBox> (form, "dicomElement").Text = "0010";
                Assert.Equal ("PatientName", form.Comment);
                Assert.Equal ("PN", form.VR);
                Ui.Find<TextBox> (form, "dicomElement").Text = "9999";
                Assert.Equal ("Unknown tag!!", form.Comment);
                Assert.Equal ("UN", form.VR);
                // A group that is not hex reads as 0.
                Ui.Find<TextBox> (form, "dicomGroup").Text = "zz";
                Assert.Equal (0, form.Group);
                // Setting Group and Element writes four hex digits back into the boxes and repeats
                // the lookup.
                form.Group = 0x28;
                form.Element = 0x10;
                Assert.Equal ("0028", Ui.Find<TextBox> (form, "dicomGroup").Text);
                Assert.Equal ("Rows", form.Comment);
                Assert.Equal ("US", form.VR);
                // With IsAppend false the element box is disabled and the OK button reads Apply,
                // the & marking its access key.
                form.IsAppend = false;
                Assert.False (Ui.Find<TextBox> (form, "dicomElement").Enabled);
                Assert.Equal ("&Apply", Ui.Find<Button> (form, "ok").Text);
            }
        }
    }

    public class ImageViewTests
    {
        [Fact]
        public void ZoomIsClampedFromOneToHundred ()
        {
            // Going down to zoom 1 resets Position to the origin.
            var view = new ImageView { Zoom = 4, Position = new Point (3, 4) };
            view.Zoom = 0.5;
            Assert.Equal (1.0, view.Zoom);
            Assert.Equal (Point.Empty, view.Position);
            // The upper bound is 100; -1 does not go to the lower bound but leaves the zoom at
            // 100.
            view.Zoom = 200;
            Assert.Equal (100, view.Zoom);
            view.Zoom = -1;
            Assert.Equal (100, view.Zoom);
        }

        [Fact]
        public void FitDrawsTheWholeImageCentred ()
        {
            // A white image on a black control makes the drawn area readable from the red channel:
            // 0 outside, 255 inside.
            var image = new Bitmap (200, 200);
            using (Graphics g = Graphics.FromImage (image)) {
                g.Clear (Color.White);
            }
            var view = new ImageView { Size = new Size (400, 300), BackColor = Color.Black, Image = image, AutoZoom = true };
            var shot = new Bitmap (400, 300);
            // Fit scale is min(400 / 200, 300 / 200) = 1.5, a 300x300 image centred from (400 -
            // 300) / 2 = 50, so x = 45 and 355 are background and x = 55 and 345 are image.
            view.DrawToBitmap (shot, new Rectangle (0, 0, 400, 300));
            // The 200x200 image is drawn 300 wide from the left 50.
            Assert.Equal (new[] { 0, 255, 255, 0 }, new[] { 45, 55, 345, 355 }.Select (x => (int) shot.GetPixel (x, 150).R));

            // Pixels twice as tall as wide: a 200x100 image is as tall as it is wide, so it fits
            // the same way, and unzoomed it is centred at its stretched height of 200.
            view.Image = image = new Bitmap (200, 100);
            using (Graphics g = Graphics.FromImage (image)) {
                g.Clear (Color.White);
            }
            view.ResolutoinY = 2;
            view.DrawToBitmap (shot, new Rectangle (0, 0, 400, 300));
            Assert.Equal (new[] { 0, 255, 255, 0 }, new[] { 45, 55, 345, 355 }.Select (x => (int) shot.GetPixel (x, 150).R));
            // Rows 2 and 297 are image, so the fit fills the full 300-pixel height.
            Assert.Equal (new[] { 255, 255 }, new[] { 2, 297 }.Select (y => (int) shot.GetPixel (200, y).R));
            view.AutoZoom = false;
            view.DrawToBitmap (shot, new Rectangle (0, 0, 400, 300));
            // Unzoomed, the 200-pixel stretched height is centred from (300 - 200) / 2 = 50 to
            // 250.
            Assert.Equal (new[] { 0, 255, 255, 0 }, new[] { 45, 55, 245, 255 }.Select (y => (int) shot.GetPixel (200, y).R));
        }

        [Fact]
        public void SpaceAndTheLeftButtonPanTheImage ()
        {
            var host = new Form ();
            var view = new ImageView { Size = new Size (200, 200), Image = new Bitmap (100, 100), Zoom = 2 };
            host.Controls.Add (view);
            host.Show ();
            try {
                Ui.Space (true);
                Ui.Mouse (view, "OnMouseDown", MouseButtons.Left, 50, 50);
                Assert.Same (CustomCursors.Dragging, view.Cursor);
                // A move of (20, 10) at zoom 2 shifts the position by (10, 5), the screen distance
                // divided by the zoom.
                Ui.Mouse (view, "OnMouseMove", MouseButtons.Left, 70, 60);
                Assert.Equal (new PointF (10, 5), view.PositionF);
                Ui.Mouse (view, "OnMouseUp", MouseButtons.Left, 70, 60);
                // Releasing the button while Space is held shows the Drag cursor; once Space is
                // up, a move with no button restores the default.
                Assert.Same (CustomCursors.Drag, view.Cursor);
            } finally {
                Ui.Space (false);
            }
            Ui.Mouse (view, "OnMouseMove", MouseButtons.None, 80, 60);
            Assert.Same (CustomCursors.Default, view.Cursor);

            // The key and focus events still reach their handlers.
            string raised = "";
            view.KeyDown += (s, e) => raised += "down ";
            view.KeyUp += (s, e) => raised += "up ";
            view.Enter += (s, e) => raised += "enter ";
            view.Leave += (s, e) => raised += "leave";
            Ui.Call (view, "OnKeyDown", new KeyEventArgs (Keys.Space));
            Ui.Call (view, "OnKeyUp", new KeyEventArgs (Keys.Space));
            Ui.Call (view, "OnEnter", EventArgs.Empty);
            Ui.Call (view, "OnLeave", EventArgs.Empty);
            Assert.Equal ("down up enter leave", raised);
            host.Dispose ();
        }
    }

    public class RandomTests
    {
        [Fact]
        public void UniformIsTheMersenneTwister ()
        {
            var seeded = new DICOMViewer.Uniform.Random (5489);
            var unseeded = new DICOMViewer.Uniform.Random ();
            Assert.Equal (new uint[] { 3499211612, 581869302, 3890346734, 3586334585, 545404204 }, Enumerable.Range (0, 5).Select (i => seeded.Int32 ()));
            // The unseeded generator's first value equals that of seed 5489, so that is the seed
            // it starts from.
            Assert.Equal (3499211612, unseeded.Int32 ());
            seeded.Initialize (5489);
            // Initialize restarts the sequence, and Real2 maps the first 32-bit output x to x /
            // 2^32.
            Assert.Equal (3499211612 / 4294967296.0, seeded.Real2 ());
        }

        [Fact]
        public void GaussianHasItsMeanAndDeviation ()
        {
            var random = new DICOMViewer.Gaussian.Random (42, 10, 2);
            // With deviation 2, the standard error of the mean of 20000 values is 2 / sqrt(20000)
            // ≈ 0.014, so the ±0.05 band is about 3.5 of them.
            double[] values = Enumerable.Range (0, 20000).Select (i => random.Next ()).ToArray ();
            double mean = values.Average ();
            Assert.InRange (mean, 9.95, 10.05);
            Assert.InRange (Math.Sqrt (values.Select (v => (v - mean) * (v - mean)).Average ()), 1.95, 2.05);
        }
    }

    public class Win32Tests
    {
        [Fact]
        public void KeyStateOSTypeAndCaptureRunHere ()
        {
            Assert.False (Win32.IsKeyPressed (Keys.Space));
            Ui.Space (true);
            try {
                // Space reads as pressed only between Ui.Space(true) and Ui.Space(false); the
                // Shift bit in the argument does not stop the match.
                Assert.True (Win32.IsKeyPressed (Keys.Space | Keys.Shift));
            } finally {
                Ui.Space (false);
            }
            Assert.False (Win32.IsKeyPressed (Keys.Space));
            // OSType is asserted UnKnown on the machine running the tests.
            Assert.Equal (OSType.UnKnown, Win32.OSType);
            using (var form = new Form { Size = new Size (120, 80) }) {
                form.Show ();
                // Capture of a shown form returns an image of the form's size.
                Assert.Equal (form.Size, Win32.Capture (form).Size);
            }
            // An empty rectangle gives null. The MEMORYSTATUS size checked next is two 4-byte
            // fields plus six pointer-sized ones: 56 bytes on 64-bit, 32 on 32-bit.
            Assert.Null (Win32.Capture (Rectangle.Empty));
            // The memory sizes are pointer-sized, as GlobalMemoryStatus writes them.
            Assert.Equal (8 + 6 * IntPtr.Size, System.Runtime.InteropServices.Marshal.SizeOf (typeof (Win32.MEMORYSTATUS)));
        }
    }
}
