using System;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;

namespace Tests
{
    /// <summary>
    /// Drives Windows Forms under Xvfb: the message queue, modal forms, protected handlers and
    /// the keys of the X server.
    /// </summary>
    internal static class Ui
    {
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public;

        internal static void Pump (int milliseconds = 150)
        {
            Stopwatch watch = Stopwatch.StartNew ();
            do {
                Application.DoEvents ();
                Thread.Sleep (10);
            } while (watch.ElapsedMilliseconds < milliseconds);
        }

        /// <summary>
        /// Answers each modal form that matches, once each time it shows, from a timer of the
        /// message loop; dispose the timer to stop.
        /// </summary>
        internal static System.Windows.Forms.Timer Answer (Func<Form, bool> match, Action<Form> answer)
        {
            var timer = new System.Windows.Forms.Timer { Interval = 50 };
            var answered = new System.Collections.Generic.HashSet<Form> ();
            timer.Tick += (s, e) => {
                Form form = Application.OpenForms.Cast<Form> ().FirstOrDefault (f => f.Visible && !answered.Contains (f) && match (f));
                if (form != null) {
                    answered.Add (form);
                    EventHandler hidden = null;
                    hidden = (o, a) => {
                        form.VisibleChanged -= hidden;
                        answered.Remove (form);
                    };
                    form.VisibleChanged += hidden;
                    answer (form);
                }
            };
            timer.Start ();
            return timer;
        }

        internal static T Field<T> (object o, string name)
        {
            return (T) o.GetType ().GetField (name, Members).GetValue (o);
        }

        internal static object Call (object o, string name, params object[] args)
        {
            return o.GetType ().GetMethods (Members).First (m => m.Name == name && m.GetParameters ().Length == args.Length).Invoke (o, args);
        }

        internal static object Property (object o, string name)
        {
            return o.GetType ().GetProperty (name, Members).GetValue (o, null);
        }

        internal static T Find<T> (Control parent, string name) where T : Control
        {
            return (T) parent.Controls.Find (name, true)[0];
        }

        /// <summary>
        /// All the text that a form holds in its fields, such as the message of a MessageBox.
        /// </summary>
        internal static string Texts (object o)
        {
            return string.Join ("\n", o.GetType ().GetFields (Members).Where (f => f.FieldType == typeof (string)).Select (f => (string) f.GetValue (o)));
        }

        internal static void Mouse (Control c, string handler, MouseButtons button, int x, int y, int clicks = 1)
        {
            Call (c, handler, new MouseEventArgs (button, clicks, x, y, 0));
        }

        [DllImport ("libX11.so.6")]
        private static extern IntPtr XOpenDisplay (IntPtr name);

        [DllImport ("libX11.so.6")]
        private static extern byte XKeysymToKeycode (IntPtr display, UIntPtr keysym);

        [DllImport ("libX11.so.6")]
        private static extern int XSync (IntPtr display, int discard);

        [DllImport ("libXtst.so.6")]
        private static extern int XTestFakeKeyEvent (IntPtr display, uint keycode, int press, UIntPtr delay);

        private static IntPtr display;

        /// <summary>
        /// Holds the space key down on the X server, or lets it go.
        /// </summary>
        internal static void Space (bool down)
        {
            if (display == IntPtr.Zero) {
                display = XOpenDisplay (IntPtr.Zero);
            }
            XTestFakeKeyEvent (display, XKeysymToKeycode (display, new UIntPtr (0x20)), down ? 1 : 0, UIntPtr.Zero);
            XSync (display, 0);
        }
    }
}
