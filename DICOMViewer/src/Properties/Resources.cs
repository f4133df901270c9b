using System.Drawing;
using System.IO;

namespace DICOMViewer.Properties {
    /// <summary>
    /// The pictures and cursors of the program, served from its embedded resources.
    /// </summary>
    internal static class Resources {
        private static byte[] Read(string name) {
            using (Stream stream = typeof(Resources).Assembly.GetManifestResourceStream("DICOMViewer.Resources." + name))
            using (MemoryStream memory = new MemoryStream()) {
                stream.CopyTo(memory);
                return memory.ToArray();
            }
        }

        /// <summary>
        /// The picture of the About box.
        /// </summary>
        internal static Image aboutbox {
            get { return Image.FromStream(new MemoryStream(Read("aboutbox.png"))); }
        }

        /// <summary>
        /// The cursor file that shows an image can be dragged.
        /// </summary>
        internal static byte[] drag {
            get { return Read("drag.cur"); }
        }

        /// <summary>
        /// The cursor file that shows an image is being dragged.
        /// </summary>
        internal static byte[] dragging {
            get { return Read("dragging.cur"); }
        }
    }
}
