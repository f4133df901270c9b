/*
 * Gathers Win32 P/Invoke declarations and constants for windows, messages, menus, consoles, memory
 * status, timing and painting, plus helpers built on them. A static constructor maps
 * Environment.OSVersion once to an OSType value that the OSType property returns. IsKeyPressed and
 * IsKeyToggled read single bits from GetKeyState, and ImageView uses IsKeyPressed for its
 * space-key drag. Capture copies screen pixels from the desktop device context into a new bitmap
 * with BitBlt.
 */
using System;
using System.Runtime.InteropServices;

using System.Drawing;
using System.Drawing.Imaging;
using System.Security.Permissions;
using System.Windows.Forms;

namespace DICOMViewer.Windows {
    /// <summary>
    /// The Windows version that Win32 finds at start; UnKnown for any other system.
    /// </summary>
    public enum OSType {
        UnKnown,
        Windows95,
        Windows98,
        WindowsMe,
        WindowsNT,
        Windows2000,
        WindowsXP,
        WindowsServer2003,
        WindowsXP64
    }

    public class Win32 {

        // OSのタイプ
        private static OSType osType = OSType.UnKnown;

        /// <summary>
        /// Passed to SetMenuInfo; cbSize must hold the marshalled size of the struct.
        /// </summary>
        public struct MENUINFO {
            public int cbSize;
            public int fMask;
            public int dwStyle;
            public int cyMax;
            public IntPtr hbrBack;
            public int dwContextHelpID;
            public IntPtr dwMenuData;

            /// <summary>
            /// Sets cbSize and zeroes every other field, so callers need only set fMask and the
            /// fields it names, such as MIM_BACKGROUND with hbrBack.
            /// </summary>
            public MENUINFO(Control owner) {
                cbSize = Marshal.SizeOf(typeof(MENUINFO));
                fMask = dwStyle = cyMax = dwContextHelpID = 0;
                hbrBack = dwMenuData = IntPtr.Zero;
            }
        }

        /// <summary>
        /// Z-order handles for the hWndInsertAfter argument of SetWindowPos.
        /// </summary>
        public static IntPtr HWND_TOP = new IntPtr(0);
        public static IntPtr HWND_BOTTOM = new IntPtr(1);
        public static IntPtr HWND_TOPMOST = new IntPtr(-1);
        public static IntPtr HWND_NOTOPMOST = new IntPtr(-2);

        /// <summary>
        /// Flags for SetWindowPos, combined with OR: SWP_NOSIZE | SWP_NOMOVE gives 0x0003, which
        /// changes only the z-order.
        /// </summary>
        public static uint SWP_NOSIZE = 0x0001;
        public static uint SWP_NOMOVE = 0x0002;
        public static uint SWP_NOZORDER = 0x0004;
        public static uint SWP_NOREDRAW = 0x0008;
        public static uint SWP_NOACTIVATE = 0x0010;
        public static uint SWP_FRAMECHANGED = 0x0020;
        public static uint SWP_SHOWWINDOW = 0x0040;
        public static uint SWP_HIDEWINDOW = 0x0080;
        public static uint SWP_NOCOPYBITS = 0x0100;
        public static uint SWP_NOOWNERZORDER = 0x0200;
        public static uint SWP_NOSENDCHANGING = 0x0400;
        /// <summary>
        /// These two are aliases and carry the same bits as the flags they name.
        /// </summary>
        public static uint SWP_DRAWFRAME = SWP_FRAMECHANGED;
        public static uint SWP_NOREPOSITION = SWP_NOOWNERZORDER;
        public static uint SWP_DEFERERASE = 0x2000;
        public static uint SWP_ASYNCWINDOWPOS = 0x4000;

        /// <summary>
        /// Show commands for ShowWindow; several names share a value, such as SW_NORMAL and
        /// SW_SHOWNORMAL at 1, and SW_MAX equals the highest command, 11.
        /// </summary>
        public static int SW_HIDE = 0;
        public static int SW_SHOWNORMAL = 1;
        public static int SW_NORMAL = 1;
        public static int SW_SHOWMINIMIZED = 2;
        public static int SW_SHOWMAXIMIZED = 3;
        public static int SW_MAXIMIZE = 3;
        public static int SW_SHOWNOACTIVATE = 4;
        public static int SW_SHOW = 5;
        public static int SW_MINIMIZE = 6;
        public static int SW_SHOWMINNOACTIVE = 7;
        public static int SW_SHOWNA = 8;
        public static int SW_RESTORE = 9;
        public static int SW_SHOWDEFAULT = 10;
        public static int SW_FORCEMINIMIZE = 11;
        public static int SW_MAX = 11;

        /// <summary>
        /// Answering WM_NCHITTEST with HTTRANSPARENT passes the mouse to the window beneath, while
        /// HTCLIENT treats the point as client area. MIM_BACKGROUND is the MENUINFO mask bit for
        /// hbrBack.
        /// </summary>
        public const int WM_NCPAINT = 0x85;
        public const int MIM_BACKGROUND = 2;
        public const int WM_NCHITTEST = 0x84;
        public const int HTTRANSPARENT = (-1);
        public const int HTCLIENT = 1;

        #region " P/Invoke "
        /// <summary>
        /// Null class or title strings match any window; the search starts after hwndChildAfter.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr FindWindowEx(
            IntPtr hwndParent,
            IntPtr hwndChildAfter,
            String szClass,
            String szWindow);

        [DllImport("User32.dll")]
        public static extern IntPtr FindWindow(String szClass, String szWindow);

        [DllImport("User32.dll")]
        public static extern IntPtr GetDesktopWindow();

        [DllImport("User32.dll")]
        public static extern bool EnableWindow(
            IntPtr hWnd,
            bool bEnable);

        /// <summary>
        /// Synthesizes a key press or release, chosen by dwFlags, as if it came from the keyboard.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern void keybd_event(
            byte bVk,    // 仮想キーコード
            byte bScan,   // ハードウェアスキャンコード
            uint dwFlags,    // フラグ
            IntPtr dwExtraInfo);  // 追加情報

        #region Consoleに関するもの

        /// <summary>
        /// Gives the process a console window; FreeConsole detaches it again.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool AllocConsole();

        [DllImport("kernel32.dll")]
        public static extern bool FreeConsole();

        #endregion

        #region 空きメモリ情報

        /// <summary>
        /// The size fields are UIntPtr so the layout follows the process's pointer width. dwLength
        /// must be set to the struct's size before GlobalMemoryStatus fills it.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct MEMORYSTATUS {
            public int dwLength;
            public int dwMemoryLoad;
            public UIntPtr dwTotalPhys;
            public UIntPtr dwAvailPhys;
            public UIntPtr dwTotalPageFile;
            public UIntPtr dwAvailPageFile;
            public UIntPtr dwTotalVirtual;
            public UIntPtr dwAvailVirtual;
        }

        [DllImport("kernel32.dll")]
        public static extern void GlobalMemoryStatus(ref MEMORYSTATUS lpBuffer);

        #endregion

        [DllImport("User32.dll")]
        public static extern bool SetWindowPos(
            IntPtr hWnd,             // handle to window
            IntPtr hWndInsertAfter,  // placement-order handle
            int X,                     // horizontal position
            int Y,                     // vertical position
            int cx,                    // width
            int cy,                    // height
            uint uFlags  // window-positioning flags
        );

        /// <summary>
        /// SendMessage waits until the target window has handled the message, whereas PostMessage
        /// below only queues it and returns.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern IntPtr SendMessage(
            IntPtr hWnd,  //送信先ウィンドウのハンドル
            IntPtr msg,   //メッセージ
            IntPtr wParam, //メッセージの最初のパラメータ
            IntPtr lParam  //メッセージの2番目のパラメータ
        );

        [DllImport("User32.dll")]
        public static extern IntPtr PostMessage(
            IntPtr hWnd,  //メッセージを送信するウィンドウのハンドル
            IntPtr msg,   //メッセージ
            IntPtr wParam, //メッセージの最初のパラメータ
            IntPtr lParam  //メッセージの２番目のパラメータ
        );

        // P/Invoke宣言
        // 戻り値はbool
        [DllImport("User32.dll")]
        public static extern bool ShowWindow(
            IntPtr hWnd,// ウィンドウハンドル
            int nCmdShow // 表示方法を指示する値
        );

        /// <summary>
        /// The returned short has its high bit set while the key is down and its low bit set while
        /// it is toggled on.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern short GetKeyState(
            int nVirtKey);

        [DllImport("user32.dll")]
        public static extern int SetMenuInfo(
            IntPtr hmenu,
            ref MENUINFO mi);

        /// <summary>
        /// A brush made here must be freed with DeleteObject.
        /// </summary>
        [DllImport("gdi32.dll")]
        public extern static IntPtr CreatePatternBrush(IntPtr hbmp);

        [DllImport("gdi32.dll")]
        public extern static bool DeleteObject(IntPtr hObject);

        [DllImport("User32.dll")]
        public static extern IntPtr GetParent(IntPtr hWnd);

        /// <summary>
        /// Under the default ANSI marshalling, the buffer receives single-byte characters, and the
        /// return value is the number copied.
        /// </summary>
        [DllImport("User32.dll")]
        public static extern int GetClassName(
            IntPtr hWnd,
            byte[] data,
            int nMaxCount);

        [DllImport("User32.dll")]
        public static extern bool GetWindowRect(IntPtr hWnd, ref Rectangle rect);

        #endregion
        #region CPU Usage
        /// <summary>
        /// Elapsed seconds are the counter difference divided by the frequency: 3,000,000 ticks at
        /// 10,000,000 per second is 0.3 s.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern short QueryPerformanceCounter(ref long x);
        [DllImport("kernel32.dll")]
        public static extern short QueryPerformanceFrequency(ref long x);

        /// <summary>
        /// Milliseconds since system start, wrapping round at the uint limit.
        /// </summary>
        [DllImport("winmm.dll")]
        public static extern uint timeGetTime();
        #endregion

        #region Paint

        /// <summary>
        /// Filled by BeginPaint, and the same struct must be handed to EndPaint afterwards.
        /// </summary>
        [StructLayout(LayoutKind.Sequential, Pack = 4)]
        public struct PAINTSTRUCT {
            public IntPtr hdc;
            public bool fErase;
            public Rectangle rcPaint;
            public bool fRestore;
            public bool fIncUpdate;
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 32)]
            public byte[] rgbReserved;
        }

        [DllImport("user32.dll")]
        public static extern IntPtr BeginPaint(IntPtr hwnd,
        ref PAINTSTRUCT lpPaint);

        [DllImport("user32.dll")]
        public static extern bool EndPaint(IntPtr hwnd,
            ref PAINTSTRUCT lpPaint);

        /// <summary>
        /// rasterOp picks how source and destination pixels combine; Capture passes SourceCopy.
        /// </summary>
        [DllImport("gdi32.dll")]
        public static extern bool BitBlt(IntPtr hdcDst, int xDst, int yDst, int width, int height, IntPtr hdcSrc, int xSrc, int ySrc, int rasterOp);

        /// <summary>
        /// A zero lpRect invalidates the whole client area.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern bool InvalidateRect(
            IntPtr hWnd,
            IntPtr lpRect,
            bool bErase);

        /// <summary>
        /// This overload takes numeric message arguments and records the last error, which
        /// Marshal.GetLastWin32Error can read.
        /// </summary>
        [DllImport("user32.dll", SetLastError = true)]
        public static extern IntPtr SendMessage(
            IntPtr hWnd,
            uint msg,
            uint wParam,
            int lParam);

        /// <summary>
        /// Passing IntPtr.Zero as the window name matches any title.
        /// </summary>
        [DllImport("user32.dll")]
        public static extern IntPtr FindWindow(
            string className, IntPtr windowName);

        /// <summary>
        /// Passing -1 for both sizes asks Windows to trim the working set.
        /// </summary>
        [DllImport("kernel32.dll")]
        public static extern bool SetProcessWorkingSetSize(
            IntPtr hProcess,
            IntPtr dwMinimumWorkingSetSize,
            IntPtr dwMaximumWorkingSetSize);
        #endregion

        /// <summary>
        /// Masking with 0xFFFF strips the modifier bits of Keys, so Keys.Space | Keys.Shift becomes
        /// the virtual key 0x20; the 0x8000 bit means the key is down.
        /// </summary>
        public static bool IsKeyPressed(Keys key) {
            return (Win32.GetKeyState((int)key & 0xFFFF) & 0x8000) != 0;
        }

        /// <summary>
        /// The low bit reports a toggle state, such as Caps Lock being on.
        /// </summary>
        public static bool IsKeyToggled(Keys key) {
            return (Win32.GetKeyState((int)key & 0xFFFF) & 0x1) != 0;
        }

        /// <summary>
        /// Runs once before the class is first used. Versions outside the cases, such as major
        /// version 6, stay UnKnown.
        /// </summary>
        static Win32() {
            OperatingSystem winInfo = Environment.OSVersion;
            switch (winInfo.Platform) {
                case PlatformID.Win32Windows:  // 9x系
                    if (winInfo.Version.Major == 4) {
                        switch (winInfo.Version.Minor) {
                            case 0:
                                osType = OSType.Windows95;
                                break;
                            case 10:
                                osType = OSType.Windows98;
                                break;
                            case 90:
                                osType = OSType.WindowsMe;
                                break;
                        }
                    }
                    break;
                case PlatformID.Win32NT:  // NT系
                    if (winInfo.Version.Major == 4) {
                        osType = OSType.WindowsNT;
                    }
                    else if (winInfo.Version.Major == 5) {
                        switch (winInfo.Version.Minor) {
                            case 0:
                                osType = OSType.Windows2000;
                                break;
                            case 1:
                                osType = OSType.WindowsXP;
                                break;
                            case 2:
                                // IntPtr.Size is the process's pointer width: 4 here gives Server
                                // 2003 and 8 gives XP 64-bit for version 5.2.
                                if (IntPtr.Size == 4) {
                                    osType = OSType.WindowsServer2003;
                                }
                                else {
                                    osType = OSType.WindowsXP64;
                                }
                                break;
                        }
                    }
                    break;
            }
        }
        
        #region スクリーンイメージキャプチャ
        /// <summary>指定したコントロールのイメージを取得します</summary>
        /// <param name="c">イメージを取得するコントロール</param>
        /// <returns>取得したイメージ</returns>
        public static Bitmap Capture(Control c) {
            // A null control gives null. A form is taken at its Location with its outer size;
            // other controls map their client origin to the screen.
            if (c == null) return null;
            if (c is Form) {
                Point pt = c.Location;
                return Capture(new Rectangle(pt.X, pt.Y, c.Width, c.Height));
            }
            else {
                Point pt = c.PointToScreen(new Point(0, 0));
                return Capture(new Rectangle(pt.X, pt.Y, c.Width, c.Height));
            }
        }

        /// <summary>矩形で切り取ったイメージを取得します</summary>
        /// <param name="rect">四角形の矩形</param>
        /// <returns>取得したイメージ</returns>
        public static Bitmap Capture(Rectangle rect) {
            // A rectangle with no width or height gives no image, as the Bitmap constructor
            // would throw.
            if (rect.Width <= 0 || rect.Height <= 0) return null;
            // Source pixels come from the desktop, so BitBlt reads at rect.X and rect.Y in screen
            // coordinates.
            Graphics g = Graphics.FromHwnd(Win32.GetDesktopWindow());
            Bitmap bmp = new Bitmap(rect.Width, rect.Height, PixelFormat.Format32bppArgb);
            Graphics myG = Graphics.FromImage(bmp);
            IntPtr sHdc = g.GetHdc();
            IntPtr dHdc = myG.GetHdc();
            Win32.BitBlt(dHdc, 0, 0, bmp.Width, bmp.Height, sHdc, rect.X, rect.Y, (int)CopyPixelOperation.SourceCopy);
            // Both device contexts are released before their Graphics objects are disposed; the
            // caller owns the returned bitmap.
            g.ReleaseHdc(sHdc);
            myG.ReleaseHdc(dHdc);
            g.Dispose();
            myG.Dispose();
            return bmp;
        }
        #endregion

        /// <summary>
        /// A class rather than a struct, so an instance passes by reference.
        /// </summary>
        public class POINT {
            public POINT() {
            }

            public int x;
            public int y;
        }

        public static OSType OSType {
            get { return osType; }
        }
    }
}
