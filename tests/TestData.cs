using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Text;

namespace Tests
{
    /// <summary>
    /// The test data files, and DICOM data sets built in memory.
    /// </summary>
    internal static class TestData
    {
        internal static string Path (string name)
        {
            return System.IO.Path.Combine (AppDomain.CurrentDomain.BaseDirectory, "data", name);
        }

        internal static string TempFolder ()
        {
            string folder = System.IO.Path.Combine (System.IO.Path.GetTempPath (), "mist-tests-" + Guid.NewGuid ().ToString ("N"));
            Directory.CreateDirectory (folder);
            return folder;
        }

        /// <summary>
        /// A bare implicit VR little endian data set of (key, value) pairs; a string value is
        /// text, a ushort[] value is binary.
        /// </summary>
        internal static byte[] Bare (params object[] pairs)
        {
            var o = new List<byte> ();
            for (int i = 0; i < pairs.Length; i += 2) {
                uint key = (uint) pairs[i];
                var value = new List<byte> ();
                if (pairs[i + 1] is string) {
                    value.AddRange (Encoding.ASCII.GetBytes ((string) pairs[i + 1]));
                } else {
                    foreach (ushort v in (ushort[]) pairs[i + 1]) {
                        value.AddRange (BitConverter.GetBytes (v));
                    }
                }
                if (value.Count % 2 != 0) {
                    value.Add ((byte) ' ');
                }
                o.AddRange (BitConverter.GetBytes ((ushort) (key >> 16)));
                o.AddRange (BitConverter.GetBytes ((ushort) key));
                o.AddRange (BitConverter.GetBytes (value.Count));
                o.AddRange (value);
            }
            return o.ToArray ();
        }

        /// <summary>
        /// The grey levels of a bitmap, row by row.
        /// </summary>
        internal static int[] Levels (Bitmap bmp)
        {
            var levels = new int[bmp.Width * bmp.Height];
            for (int y = 0; y < bmp.Height; y++) {
                for (int x = 0; x < bmp.Width; x++) {
                    levels[y * bmp.Width + x] = bmp.GetPixel (x, y).R;
                }
            }
            return levels;
        }
    }
}
