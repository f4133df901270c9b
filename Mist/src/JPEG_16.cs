/*
 * Binds the 16-bit JPEG decoder in mist16.dll to managed code, with extern entry points for each
 * stage of decompression, managed handlers for fatal errors, messages and source start and end,
 * and structs whose field order mirrors the native records. Decoding runs as create, header read,
 * start, repeated scanline reads into ushort rows until the last row, finish and destroy, all on
 * one jpeg_decompress_struct passed by ref. The struct is how the stages talk, since each native
 * call reads what the previous one wrote into it. Samples arrive as unsigned 16-bit values from 0
 * to 65535.
 */
using System;

namespace mist
{
    /// <summary>
    /// Stateless, because every decode keeps its state in the caller's jpeg_decompress_struct, so
    /// separate decodes share nothing through this class.
    /// </summary>
    public static class JPEG_16
    {



        /// <summary>
        /// Must run before any other decoder call on cinfo. The version and structsize arguments
        /// let the native code check that this managed layout matches what it expects, and err has
        /// to be filled in beforehand so a failure here can be reported.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void jpeg16_CreateDecompress(ref jpeg_decompress_struct cinfo, int version, ulong structsize);


        /// <summary>
        /// Writes up to max_lines rows through the row pointers in scanlines and returns how many
        /// it actually wrote. Each row needs output_width * output_components ushorts, so a
        /// 1024-wide single-component image needs 1024 ushorts, or 2048 bytes, per row, and the
        /// count can fall short of max_lines, so callers repeat until output_scanline reaches
        /// output_height.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        public unsafe static extern uint jpeg16_read_scanlines(ref jpeg_decompress_struct cinfo, ushort** scanlines, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.U4)]uint max_lines);

        /// <summary>
        /// Releases the native memory held for cinfo. It is required after an error as well as
        /// after a normal finish, and afterwards the struct can only be reused through a fresh
        /// CreateDecompress.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void jpeg16_destroy_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Follows read_header. It sets output_width, output_height and output_components, the
        /// values callers need to size row buffers before reading scanlines.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg16_start_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Loads err with the native default handler set and returns a pointer in the form that
        /// cinfo's err field stores.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern IntPtr jpeg16_std_error(ref jpeg_error_mgr err);

        /// <summary>
        /// Meant for after every row has been read. It closes the decoding pass before
        /// destroy_decompress.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg16_finish_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Reads the stream header into image_width, image_height and num_components. A nonzero
        /// require_image turns a stream with tables but no image into an error, and the int result
        /// is the native status code unchanged.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist16.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg16_read_header(ref jpeg_decompress_struct cinfo, [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]int require_image);

        /// <summary>
        /// A fatal decoder error must not return to the decoder, so it is thrown from here.
        /// </summary>
        internal static void JPEG16ErrorExit(ref jpeg_common_struct dinfo)
        {
            // Nothing from dinfo goes into the exception, so all fatal errors arriving here carry
            // the same text, and the native message code is not passed on.
            throw new InvalidOperationException("The JPEG 16-bit decoder failed.");
        }

        /// <summary>
        /// Does nothing, so decoder messages such as warnings and traces are dropped rather than
        /// printed.
        /// </summary>
        internal static void JPEG16OutputMessage(ref jpeg_common_struct dinfo)
        {
        }

        /// <summary>
        /// Prepares nothing, and the decoder starts with the next_input_byte and bytes_in_buffer
        /// values already set.
        /// </summary>
        internal static void JPEG16initSource(ref jpeg_decompress_struct dinfo)
        {
        }

        /// <summary>
        /// Releases nothing at the end of input, and ownership of the input bytes stays with the
        /// code that supplied them.
        /// </summary>
        internal static void JPEG16termSource(ref jpeg_decompress_struct dinfo)
        {
        }

        /// <summary>
        /// The layout follows declaration order, so the field order here has to match the native
        /// error record exactly. Inserting or reordering a field misplaces every field after it as
        /// the native code sees it.
        /// </summary>
        public struct jpeg_error_mgr
        {
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr error_exit;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr emit_message;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr output_message;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr format_message;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr reset_error_mgr;
            public int msg_code;
            public _msg_parm msg_parm;
            public int trace_level;
            public long num_warnings;

            /// <summary>
            /// Stored inline as exactly 80 elements, not as a pointer, which fixes the offsets of
            /// last_jpeg_message and everything after it.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public sbyte[] jpeg_message_table;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int last_jpeg_message;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public string[] addon_message_table;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int first_addon_message;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int last_addon_message;

            /// <summary>
            /// Message parameters nested in the error record, with each array stored inline at its
            /// fixed length.
            /// </summary>
            public struct _msg_parm
            {
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
                public int i;
                [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
                public int s;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
                public char[] sb;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 40)]
                public double[] d;
            }
        };

        /// <summary>
        /// As the decoder consumes bytes it advances next_input_byte and lowers bytes_in_buffer.
        /// When bytes_in_buffer reaches zero it asks fill_input_buffer for more, and the function
        /// pointers follow the native slot order.
        /// </summary>
        public struct jpeg_source_mgr
        {
            /// <summary>
            /// The memory behind this address must not move or be freed while decoding, so managed
            /// buffers have to stay pinned for the whole read.
            /// </summary>
            public IntPtr next_input_byte;
            /// <summary>
            /// Pointer-sized to match the native count, and it must never exceed the bytes actually
            /// readable from next_input_byte.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr bytes_in_buffer;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr init_source;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr fill_input_buffer;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr skip_input_data;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr resync_to_restart;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr term_source;

        };

        /// <summary>
        /// Its three fields match the start of jpeg_decompress_struct in order, so a handler typed
        /// with this struct reads the decompressor's shared header.
        /// </summary>
        public struct jpeg_common_struct
        {
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr err;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr mem;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int is_decompressor;
        };

        /// <summary>
        /// Passed by ref into every entry point and updated by each native call, so the same
        /// instance has to be reused for one image from create to destroy. The output fields are
        /// valid only after start_decompress.
        /// </summary>
        public struct jpeg_decompress_struct
        {
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr err;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr mem;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int is_decompressor;

            /// <summary>
            /// Points at the input source record, which must remain valid and in place until
            /// destroy_decompress.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr src;

            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int image_width;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int image_height;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int num_components;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int out_color_space;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_width;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_height;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_components;
            /// <summary>
            /// Rows delivered so far. After 300 reads of one row each on a 300-row image it equals
            /// output_height, and no rows remain.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_scanline;
            [System.Runtime.InteropServices.MarshalAsAttribute(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int buffered_image;
        };
    }
}
