/*
 * Gives the program one type to fetch cursors from: two custom cursors, Drag and Dragging, built
 * from embedded resource bytes, and static properties that hand back the stock WinForms Cursors
 * values unchanged. The custom cursors are created once in the static constructor and kept in
 * static fields, so every read returns the same instance. The stock ones are looked up again on
 * each read. All members share the one static constructor, so a failure loading either resource
 * makes every property of the class unusable, the stock ones included.
 */
using System.IO;
using System.Windows.Forms;

namespace DICOMViewer.UI
{
    /// <summary>
    /// All members are static, so an instance of this class carries no state.
    /// </summary>
    public class CustomCursors
    {
        /// <summary>
        /// Built once and held for the life of the process; this class never disposes them.
        /// </summary>
        private static Cursor drag;
        private static Cursor dragging;

        /// <summary>
        /// Runs once, before the first use of any member. If either resource is not a valid cursor,
        /// the Cursor constructor throws and every later access to CustomCursors fails with
        /// TypeInitializationException.
        /// </summary>
        static CustomCursors()
        {
            // The resource bytes are wrapped in a MemoryStream for the Cursor(Stream) constructor,
            // and the stream is disposed once the cursor has been created from it.
            using (Stream memory = new MemoryStream(Properties.Resources.drag))
            {
                drag = new Cursor(memory);
            }
            // Same steps for the second cursor; both must load for the class to initialise.
            using (Stream memory = new MemoryStream(Properties.Resources.dragging))
            {
                dragging = new Cursor(memory);
            }
        }
        public static Cursor Drag
        {
            get
            {
                // Returns the cached instance; no new cursor is created per read.
                return drag;
            }
        }
        public static Cursor Dragging
        {
            get
            {
                // Cached like Drag, so every read gives the same object.
                return dragging;
            }
        }
       
        #region 既存クラスとのインターフェース

        /// <summary>
        /// アプリケーションが開始中であることを示すカーソルが要求された場合に使用します。
        /// </summary>
        public static Cursor AppStarting
        {
            // Each property in this region reads the WinForms Cursors class on every call. Nothing
            // is cached here, so the result is exactly what Cursors returns.
            get
            {
                return Cursors.AppStarting;
            }
        }

        /// <summary>
        /// 標準の矢印カーソルです。
        /// </summary>
        public static Cursor Arrow
        {
            get
            {
                return Cursors.Arrow;
            }
        }

        /// <summary>
        /// カーソルが、交差したカーソルで表示されることを要求した場合に使用します。
        /// </summary>
        public static Cursor Cross
        {
            get
            {
                return Cursors.Cross;
            }
        }

        /// <summary>
        /// 基本のカーソルを取得します。通常は矢印カーソルです。
        /// </summary>
        public static Cursor Default
        {
            get
            {
                return Cursors.Default;
            }
        }

        /// <summary>
        /// 手形カーソルです。通常は、Web ページのリンク上で使用されます。
        /// </summary>
        public static Cursor Hand
        {
            get
            {
                return Cursors.Hand;
            }
        }

        /// <summary>
        /// Help カーソルが要求された場合に使用します。
        /// </summary>
        public static Cursor Help
        {
            get
            {
                return Cursors.Help;
            }
        }

        /// <summary>
        /// SplitContainer コントロールなどで使われる水平方向分割カーソルを返します。
        /// </summary>
        public static Cursor HSplit
        {
            get
            {
                return Cursors.HSplit;
            }
        }

        /// <summary>
        /// テキスト カーソルの 'I' ビームです。
        /// </summary>
        public static Cursor IBeam
        {
            get
            {
                return Cursors.IBeam;
            }
        }

        /// <summary>
        /// 操作が無効なときに表示されるカーソルです。
        /// </summary>
        public static Cursor No
        {
            get
            {
                return Cursors.No;
            }
        }

        /// <summary>
        /// 2 方向の移動要求を示すカーソルを取得します。
        /// </summary>
        public static Cursor NoMove2D
        {
            get
            {
                // The NoMove properties map one to one onto the Cursors members of the same name.
                return Cursors.NoMove2D;
            }
        }

        /// <summary>
        /// 水平の移動要求を示すカーソルを取得します。
        /// </summary>
        public static Cursor NoMoveHoriz
        {
            get
            {
                return Cursors.NoMoveHoriz;
            }
        }

        /// <summary>
        /// 垂直の移動要求を示すカーソルを取得します。
        /// </summary>
        public static Cursor NoMoveVert
        {
            get
            {
                return Cursors.NoMoveVert;
            }
        }

        /// <summary>
        /// 東向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanEast
        {
            get
            {
                // The eight Pan properties each return the Cursors member of the same name; no
                // direction is swapped or mapped.
                return Cursors.PanEast;
            }
        }

        /// <summary>
        /// 北東向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanNE
        {
            get
            {
                return Cursors.PanNE;
            }
        }

        /// <summary>
        /// 北向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanNorth
        {
            get
            {
                return Cursors.PanNorth;
            }
        }

        /// <summary>
        /// 北西向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanNW
        {
            get
            {
                return Cursors.PanNW;
            }
        }

        /// <summary>
        /// 南東向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanSE
        {
            get
            {
                return Cursors.PanSE;
            }
        }

        /// <summary>
        /// 南向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanSouth
        {
            get
            {
                return Cursors.PanSouth;
            }
        }

        /// <summary>
        /// 南西向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanSW
        {
            get
            {
                return Cursors.PanSW;
            }
        }

        /// <summary>
        /// 西向きのパン カーソルです。 
        /// </summary>
        public static Cursor PanWest
        {
            get
            {
                return Cursors.PanWest;
            }
        }

        /// <summary>
        /// すべての方向の移動を示すカーソルです。
        /// </summary>
        public static Cursor SizeAll
        {
            get
            {
                return Cursors.SizeAll;
            }
        }

        /// <summary>
        /// 斜め（北東と南西）のサイズ変更カーソルです。
        /// </summary>
        public static Cursor SizeNESW
        {
            get
            {
                return Cursors.SizeNESW;
            }
        }

        /// <summary>
        /// 垂直のサイズ変更カーソルです。
        /// </summary>
        public static Cursor SizeNS
        {
            get
            {
                return Cursors.SizeNS;
            }
        }

        /// <summary>
        /// 斜め（北西と南東）のサイズ変更カーソルです。
        /// </summary>
        public static Cursor SizeNWSE
        {
            get
            {
                return Cursors.SizeNWSE;
            }
        }

        /// <summary>
        /// 水平のサイズ変更カーソルです。
        /// </summary>
        public static Cursor SizeWE
        {
            get
            {
                return Cursors.SizeWE;
            }
        }

        /// <summary>
        /// 上向きの矢印カーソルです。
        /// </summary>
        public static Cursor UpArrow
        {
            get
            {
                return Cursors.UpArrow;
            }
        }

        /// <summary>
        /// VSplit カーソルです。たとえば SplitContainer コントロールで使われます。
        /// </summary>
        public static Cursor VSplit
        {
            get
            {
                return Cursors.VSplit;
            }
        }

        /// <summary>
        /// 待機カーソルです。通常は砂時計の形です。
        /// </summary>
        public static Cursor WaitCursor
        {
            get
            {
                // Returned as is; showing it, for example through Cursor.Current, is left to the
                // caller.
                return Cursors.WaitCursor;
            }
        }

        #endregion
    }
}
