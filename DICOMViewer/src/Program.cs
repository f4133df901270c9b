/*
 * Starts the viewer. It reads switches from the command line, may attach a console or leave visual
 * styles off, then runs MainForm on the UI thread until it closes. Any exception that escapes the
 * message loop is caught and its chain of messages is shown in a message box, after which Main
 * returns and the process ends.
 */
using System;
using System.Windows.Forms;
using DICOMViewer.Windows;
using System.IO;

namespace DICOMViewer
{
    static class Program
    {
        /// <summary>
        /// アプリケーションのメイン エントリ ポイントです。
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            // コマンドラインからのパラメータを取得する
            bool console = false;
            bool disableTheme = false;
            if(args.Length > 0)
            {
                foreach(string arg in args)
                {   
                    // A switch is accepted with a leading "/" or "--"; any other argument, such as
                    // a bare path, is skipped by the continue below.
                    string argName = "";
                    // “一つの”スラッシュ主に DOS/Windows
                    // “二つの”ハイフン主に GNU/Linux

                    if (arg.StartsWith("/"))
                    {
                        argName = arg.Substring(1);
                    }
                    else if(arg.StartsWith("--"))
                    {
                        argName = arg.Substring(2);
                    }
                    else
                    {
                        continue;
                    }
                    // Names are compared in lower case, so /Console and --CONSOLE both match;
                    // unknown names fall through the switch and are ignored.
                    switch(argName.ToLower())
                    {
                        case "console":
                            console = true;
                            break;
                        case "notheme":
                            disableTheme = true;
                            break;
                        case "nocursor":
                            // The pointer is hidden at once, while the arguments are still being
                            // read and before any window exists.
                            Cursor.Hide();
                            break;
                    }
                }
            }
            if (console)
            {
                // Runs only when /console or --console was given.
                Win32.AllocConsole();
            }
            // Windwos Vistaなどの環境でスタイルを有効にする
            if(!disableTheme)
            {
                // Visual styles take effect only if enabled before the first window is created,
                // which is why this comes ahead of Application.Run.
                Application.EnableVisualStyles();
            }
            {
                try
                {
                    // This must also be set before any window exists; false selects TextRenderer
                    // (GDI) drawing for controls that support both.
                    Application.SetCompatibleTextRenderingDefault(false);
                    Application.Run(new MainForm());
                }
                catch (Exception err)
                {
                    StringWriter strWriter = new StringWriter();
                    try
                    {
                        // Walks the InnerException chain with one message per line, outermost
                        // first; a wrapped exception with one inner cause gives two lines.
                        while (err != null)
                        {
                            strWriter.WriteLine(err.Message);
                            err = err.InnerException;
                        }
                        MessageBox.Show(strWriter.ToString());
                    }
                    finally
                    {
                        strWriter.Dispose();
                    }
                }
            }
        }
    }
}
