/*
 * Binds the 8-bit JPEG decoder in mist8.dll through StdCall entry points, with managed handlers
 * for errors, messages and source start and end, and structs that copy the native record layouts
 * by field order. One jpeg_decompress_struct is created, has its header read, is started, yields
 * byte rows until output_scanline reaches output_height, and is then finished and destroyed. Each
 * call takes that struct by ref and relies on what earlier calls wrote into it.
 */
using System;
using System.Runtime.InteropServices;

namespace mist
{
    /// <summary>
    /// Keeps no fields, so all per-image state is in the caller's jpeg_decompress_struct.
    /// </summary>
    public static class JPEG_8
    {



        /// <summary>
        /// StdCall must match how mist8.dll exports this function, and on a 32-bit process a
        /// mismatch unbalances the stack. err must already be set on cinfo before this call.
        /// </summary>
        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern void jpeg8_CreateDecompress(ref jpeg_decompress_struct cinfo, int version, ulong structsize);

        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern IntPtr jpeg8_std_error(ref jpeg_error_mgr err);

        /// <summary>
        /// Each row pointer needs output_width * output_components bytes, so 800 pixels with 3
        /// components take 2400 bytes. The return value is the number of rows written, which may be
        /// below max_lines.
        /// </summary>
        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.U4)]
        public unsafe static extern uint jpeg8_read_scanlines(ref jpeg_decompress_struct cinfo, byte** scanlines, [MarshalAs(UnmanagedType.U4)]uint max_lines);

        /// <summary>
        /// Valid only after read_header. It fills the output_ fields that size the scanline
        /// buffers.
        /// </summary>
        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int jpeg8_start_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Fills image_width, image_height and num_components from the header. A nonzero
        /// require_image rejects a stream that holds only tables.
        /// </summary>
        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int jpeg8_read_header(ref jpeg_decompress_struct cinfo, [MarshalAs(UnmanagedType.I4)]int require_image);

        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        [return: MarshalAs(UnmanagedType.I4)]
        public static extern int jpeg8_finish_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Final call for cinfo, required after errors too, and it frees the native memory behind
        /// it.
        /// </summary>
        [DllImport(@"mist8.dll", CallingConvention = CallingConvention.StdCall, CharSet = CharSet.Ansi)]
        public static extern void jpeg8_destroy_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// A fatal decoder error must not return to the decoder, so it is thrown from here.
        /// </summary>
        internal static void JPEG8ErrorExit(ref jpeg_common_struct dinfo)
        {
            // The exception carries no detail from dinfo, so every fatal error that comes through
            // here reports the same text.
            throw new InvalidOperationException("The JPEG 8-bit decoder failed.");
        }

        /// <summary>
        /// Decoder messages are dropped because the body is empty.
        /// </summary>
        internal static void JPEG8OutputMessage(ref jpeg_common_struct dinfo)
        {
        }

        internal static void JPEG8initSource(ref jpeg_decompress_struct dinfo)
        {
        }

        /// <summary>
        /// Nothing is released when input ends, and the input buffer remains with whoever provided
        /// it.
        /// </summary>
        internal static void JPEG8termSource(ref jpeg_decompress_struct dinfo)
        {
        }


        /// <summary>
        /// Fields must stay in native order, because sequential layout places them by declaration.
        /// Changing one field shifts every later offset.
        /// </summary>
        public struct jpeg_error_mgr
        {
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr error_exit;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr emit_message;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr output_message;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr format_message;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr reset_error_mgr;
            public int msg_code;
            public _msg_parm msg_parm;
            public int trace_level;
            public long num_warnings;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public sbyte[] jpeg_message_table;

            [MarshalAs(UnmanagedType.I4)]
            public int last_jpeg_message;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public string[] addon_message_table;

            [MarshalAs(UnmanagedType.I4)]
            public int first_addon_message;

            [MarshalAs(UnmanagedType.I4)]
            public int last_addon_message;

            public struct _msg_parm
            {
                [MarshalAs(UnmanagedType.I4)]
                public int i;
                [MarshalAs(UnmanagedType.I4)]
                public int s;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
                public char[] sb;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 40)]
                public double[] d;
            }
        };

        /// <summary>
        /// The decoder advances next_input_byte and lowers bytes_in_buffer as it reads, then calls
        /// fill_input_buffer once the count reaches zero.
        /// </summary>
        public struct jpeg_source_mgr
        {
            public IntPtr next_input_byte;
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr bytes_in_buffer;

            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr init_source;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr fill_input_buffer;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr skip_input_data;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr resync_to_restart;
            [MarshalAs(UnmanagedType.FunctionPtr)]
            public FuncPtr term_source;

        };

        /// <summary>
        /// Same first three fields as jpeg_decompress_struct, so handlers typed with this struct
        /// read the decompressor's prefix.
        /// </summary>
        public struct jpeg_common_struct
        {
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr err;
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr mem;

            [MarshalAs(UnmanagedType.I4)]
            public int is_decompressor;
        };

        /// <summary>
        /// Reuse one instance through the whole sequence, because native calls write their results
        /// back into it.
        /// </summary>
        public struct jpeg_decompress_struct
        {
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr err;
            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr mem;

            [MarshalAs(UnmanagedType.I4)]
            public int is_decompressor;

            [MarshalAs(UnmanagedType.SysInt)]
            public IntPtr src;

            [MarshalAs(UnmanagedType.I4)]
            public int image_width;
            [MarshalAs(UnmanagedType.I4)]
            public int image_height;
            [MarshalAs(UnmanagedType.I4)]
            public int num_components;
            [MarshalAs(UnmanagedType.I4)]
            public int out_color_space;
            [MarshalAs(UnmanagedType.I4)]
            public int output_width;
            [MarshalAs(UnmanagedType.I4)]
            public int output_height;
            [MarshalAs(UnmanagedType.I4)]
            public int output_components;
            [MarshalAs(UnmanagedType.I4)]
            public int output_scanline;
            [MarshalAs(UnmanagedType.I4)]
            public int buffered_image;
        };
    }
}
