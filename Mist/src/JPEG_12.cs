/*
 * Binds the 12-bit JPEG decoder in mist12.dll to managed code with P/Invoke entry points for each
 * step of a libjpeg-style decompression, managed callbacks for errors, messages and the input
 * source, and structs that mirror the native records field by field. A caller first creates the
 * decoder on a jpeg_decompress_struct. It then reads the header, starts decompression and pulls
 * rows until output_scanline reaches output_height, and finally finishes and destroys the decoder.
 * The same struct is passed by ref each time, so values one native call writes are read by the
 * next. Samples come back as short values because a 12-bit sample does not fit in a byte.
 */
using System;

namespace mist
{
    /// <summary>
    /// Holds no state of its own, since all decoder state lives in the jpeg_decompress_struct that
    /// the caller owns and passes to each call.
    /// </summary>
    public static class JPEG_12
    {


        /// <summary>
        /// Parses markers up to the first scan and fills image_width, image_height and
        /// num_components. A nonzero require_image makes a stream that holds only tables an error
        /// rather than a normal return, and the native status code comes back unchanged as an int.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg12_read_header(ref jpeg_decompress_struct cinfo, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]int require_image);

        /// <summary>
        /// Must come after read_header, because it computes output_width, output_height and
        /// output_components from the header values. Those three fields size the row buffers handed
        /// to read_scanlines.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg12_start_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// Belongs after the last row has been read, when output_scanline equals output_height. It
        /// leaves the struct ready for destroy_decompress.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
        public static extern int jpeg12_finish_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// scanlines is an array of row pointers, and each row must hold output_width *
        /// output_components shorts, so 640 pixels of 3 components need 1920 shorts, or 3840 bytes,
        /// per row. At most max_lines rows are written and the number actually written is returned,
        /// which can be smaller, so callers loop and move their row pointers on by that count.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]
        public unsafe static extern uint jpeg12_read_scanlines(ref jpeg_decompress_struct cinfo, short** scanlines, [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U4)]uint max_lines);

        /// <summary>
        /// Fills err with the native default handlers and returns a pointer in the form the err
        /// field of the decompress struct holds.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern IntPtr jpeg12_std_error(ref jpeg_error_mgr err);

        /// <summary>
        /// The first call on a new struct. The version and structsize arguments let the native side
        /// compare the caller's idea of the record with its own, and err must already be set
        /// because failures during creation are reported through it.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void jpeg12_CreateDecompress(ref jpeg_decompress_struct cinfo, int version, ulong structsize);

        /// <summary>
        /// Frees the native memory tied to cinfo and is the last call on it. It is needed after a
        /// failed decode as well, and the struct needs a new CreateDecompress before it can decode
        /// again.
        /// </summary>
        [System.Runtime.InteropServices.DllImport(@"mist12.dll", CallingConvention = System.Runtime.InteropServices.CallingConvention.Cdecl, CharSet = System.Runtime.InteropServices.CharSet.Ansi)]
        public static extern void jpeg12_destroy_decompress(ref jpeg_decompress_struct cinfo);

        /// <summary>
        /// A fatal decoder error must not return to the decoder, so it is thrown from here.
        /// </summary>
        internal static void JPEG12ErrorExit(ref jpeg_common_struct dinfo)
        {
            // dinfo is not read, so the exception names only the bit depth and carries no native
            // message text, and every fatal error routed here looks the same to the caller.
            throw new InvalidOperationException("The JPEG 12-bit decoder failed.");
        }

        /// <summary>
        /// The empty body discards every message the decoder would print, including warnings and
        /// trace output.
        /// </summary>
        internal static void JPEG12OutputMessage(ref jpeg_common_struct dinfo)
        {
        }

        /// <summary>
        /// Empty, so nothing is prepared at the start of a read, and decoding begins from whatever
        /// next_input_byte and bytes_in_buffer already hold.
        /// </summary>
        internal static void JPEG12initSource(ref jpeg_decompress_struct dinfo)
        {
        }

        /// <summary>
        /// Also empty, so ending a read releases nothing, and the input memory stays with whoever
        /// supplied it.
        /// </summary>
        internal static void JPEG12termSource(ref jpeg_decompress_struct dinfo)
        {
        }


        /// <summary>
        /// Fields follow the native record in declaration order, which is the default sequential
        /// layout of a C# struct. Moving, adding or retyping a field shifts every later offset the
        /// native code reads, and the five handler slots at the front are marshaled as native
        /// function pointers.
        /// </summary>
        public struct jpeg_error_mgr
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr error_exit;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr emit_message;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr output_message;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr format_message;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr reset_error_mgr;
            public int msg_code;
            public _msg_parm msg_parm;
            public int trace_level;
            public long num_warnings;

            /// <summary>
            /// Marshaled inline as a fixed run of 80 elements rather than as a pointer, so the
            /// table takes that much room inside the native record and shifts the offsets of the
            /// fields after it.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public sbyte[] jpeg_message_table;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int last_jpeg_message;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
            public string[] addon_message_table;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int first_addon_message;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int last_addon_message;

            /// <summary>
            /// Message arguments kept inside the error record, laid out in order with both arrays
            /// inline at their fixed counts.
            /// </summary>
            public struct _msg_parm
            {
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
                public int i;
                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
                public int s;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 80)]
                public char[] sb;

                [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.ByValArray, SizeConst = 40)]
                public double[] d;
            }
        };

        /// <summary>
        /// The decoder reads from next_input_byte and lowers bytes_in_buffer as it consumes bytes.
        /// When the count runs out it calls fill_input_buffer, and it calls the other function
        /// pointers at the matching points of a read, so the slot order must match the native
        /// record.
        /// </summary>
        public struct jpeg_source_mgr
        {
            /// <summary>
            /// Raw address of the next unread byte, which must point to memory that stays fixed,
            /// either unmanaged or pinned, for as long as the decoder may read it.
            /// </summary>
            public IntPtr next_input_byte;
            /// <summary>
            /// Pointer-sized, as the native count is. The count must not exceed the readable bytes
            /// at next_input_byte.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr bytes_in_buffer;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr init_source;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr fill_input_buffer;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr skip_input_data;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr resync_to_restart;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.FunctionPtr)]
            public FuncPtr term_source;

        };

        /// <summary>
        /// Repeats the first three fields of jpeg_decompress_struct in the same order, so a handler
        /// given this type sees the err, mem and is_decompressor prefix of the decompressor.
        /// </summary>
        public struct jpeg_common_struct
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr err;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr mem;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int is_decompressor;
        };
        /// <summary>
        /// Native calls write results back into this struct, so one instance must be carried
        /// through the whole sequence. image_width, image_height and num_components are set by
        /// read_header, and the output_ fields by start_decompress.
        /// </summary>
        public struct jpeg_decompress_struct
        {
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr err;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr mem;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int is_decompressor;

            /// <summary>
            /// Address of the input source record, which must stay valid and unmoved until the
            /// decoder is destroyed.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.SysInt)]
            public IntPtr src;

            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int image_width;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int image_height;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int num_components;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int out_color_space;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_width;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_height;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_components;
            /// <summary>
            /// Counts rows handed out so far, so it reads 200 after 200 rows of a 480-row image,
            /// and reading is done when it equals output_height.
            /// </summary>
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int output_scanline;
            [System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.I4)]
            public int buffered_image;
        };
    }
}
