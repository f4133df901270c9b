using System;
using System.Drawing;
using System.Drawing.Imaging;

namespace Mist
{
    unsafe public sealed partial class DICOM
    {
        /// <summary>
        /// Constructs an empty instance of the Mist::DICOM class.
        /// </summary>
        public DICOM ()
        {
            dicm_ = (mist.dicom.dicom_tag_container*) Native.@new (sizeof (mist.dicom.dicom_tag_container));
            info_ = (mist.dicom.dicom_info*) Native.@new (sizeof (mist.dicom.dicom_info));
        }

        private mist.dicom.dicom_element_map Map
        {
            get {
                return Native.map_of (&dicm_->map);
            }
        }

        /// <summary>
        /// The method reads the DICOM image file.
        /// </summary>
        /// <returns>
        /// It returns true if successful. Otherwise it returns false.
        /// </returns>
        public bool Read (string filename)
        {
            byte[] buff;
            try {
                buff = System.IO.File.ReadAllBytes (filename);
            } catch (System.IO.IOException) {
                return false;
            } catch (UnauthorizedAccessException) {
                return false;
            }
            if (!Read (buff, (ulong) buff.LongLength)) {
                return false;
            }
            path_ = filename;
            return true;
        }

        /// <summary>
        /// The method reads size bytes of DICOM data from the buffer.
        /// </summary>
        /// <returns>
        /// It returns true if successful. Otherwise it returns false.
        /// </returns>
        public bool Read (byte[] buff, ulong size)
        {
            if (!mist.dicom.dicom_reader.read (buff, size, Map)) {
                return false;
            }
            UpdateInfo ();
            pixel_value_min_ = 0;
            pixel_value_max_ = 0;
            double[] values = mist.dicom.dicom_pixels.modality_values (Map, info_, int.MaxValue);
            if (values != null) {
                double min = double.MaxValue;
                double max = double.MinValue;
                foreach (double v in values) {
                    min = Math.Min (min, v);
                    max = Math.Max (max, v);
                }
                pixel_value_min_ = (int) Math.Floor (min);
                pixel_value_max_ = (int) Math.Ceiling (max);
            }
            return true;
        }

        /// <summary>
        /// Comparer method, which orders the images of a series by the instance number (0020,0013),
        /// then by the path.
        /// </summary>
        public int Compare (object x, object y)
        {
            DICOM a = (DICOM) x;
            DICOM b = (DICOM) y;
            int c = a.Map.number (0x0020, 0x0013, 0, 0).CompareTo (b.Map.number (0x0020, 0x0013, 0, 0));
            return c != 0 ? c : string.CompareOrdinal (a.path_, b.path_);
        }

        /// <summary>
        /// The tags of the DICOM image in key order. The value is the string form: text, numbers
        /// separated by '\' for binary VRs, or the VR and size for bulk data and sequences.
        /// </summary>
        public DICOMTAG[] Tags
        {
            get {
                mist.dicom.dicom_element_map map = Map;
                var tags = new DICOMTAG[map.Count];
                int i = 0;
                foreach (mist.dicom.dicom_element e in map.Values) {
                    DICOMTAG entry = mist.dicom.dicom_dictionary.find (e.key);
                    tags[i++] = new DICOMTAG (e.group, e.element, e.vr, map.to_string (e), entry == null ? "" : entry.Comment);
                }
                return tags;
            }
        }

        /// <summary>
        /// Adds the tag, or replaces the value of the tag with the same key. The value is stored
        /// in the encoding of the VR; a tag without a VR takes the one of the dictionary.
        /// </summary>
        /// <returns>
        /// It returns false if the value is not a number where the VR asks for one.
        /// </returns>
        public bool AddTag (DICOMTAG tag)
        {
            mist.dicom.dicom_element_map map = Map;
            string vr = tag.VR;
            if (vr == null || vr.Length != 2 || !char.IsUpper (vr[0]) || !char.IsUpper (vr[1])) {
                DICOMTAG entry = mist.dicom.dicom_dictionary.find (tag.Key);
                vr = entry == null ? "UN" : entry.VR;
            }
            byte[] value;
            try {
                value = map.to_bytes (tag.Group, vr, tag.Value ?? "");
            } catch (FormatException) {
                return false;
            } catch (OverflowException) {
                return false;
            }
            map[tag.Key] = new mist.dicom.dicom_element { group = tag.Group, element = tag.Element, vr = vr, value = value };
            return true;
        }

        /// <summary>
        /// Removes the tag.
        /// </summary>
        /// <returns>
        /// It returns false if there was no such tag.
        /// </returns>
        public bool RemoveTag (ushort group, ushort element)
        {
            return Map.Remove (DICOMTAG.create_key (group, element));
        }

        /// <summary>
        /// Writes the DICOM image file in the transfer syntax that it was read with.
        /// </summary>
        /// <returns>
        /// It returns true if successful. Otherwise it returns false.
        /// </returns>
        public bool Write (string filename)
        {
            return mist.dicom.dicom_writer.write (filename, Map);
        }

        /// <summary>
        /// The window center of the image (0028,1050), 0 where the file has none.
        /// </summary>
        public double WindowCenter
        {
            get {
                return info_->window_center;
            }
        }

        /// <summary>
        /// The window width of the image (0028,1051), 0 where the file has none.
        /// </summary>
        public double WindowWidth
        {
            get {
                return info_->window_width;
            }
        }

        /// <summary>
        /// The pixel spacing in the row direction (0028,0030), 1 where the file has none.
        /// </summary>
        public double ResolutionX
        {
            get {
                return info_->pixel_spacing_x;
            }
        }

        /// <summary>
        /// The pixel spacing in the column direction (0028,0030), 1 where the file has none.
        /// </summary>
        public double ResolutionY
        {
            get {
                return info_->pixel_spacing_y;
            }
        }

        /// <summary>
        /// Makes an 8-bit grey bitmap of the first frame with the window: a modality value v gives
        /// 255 * (v - (windowCenter - windowWidth / 2)) / windowWidth, clamped; a MONOCHROME1
        /// image is inverted. A window width of 0 means the maximum pixel value.
        /// </summary>
        /// <returns>
        /// The bitmap, or null where the pixel data is absent or in a compression that is not decoded.
        /// </returns>
        public Bitmap ToBitmap (double windowCenter, double windowWidth)
        {
            double[] values = mist.dicom.dicom_pixels.modality_values (Map, info_, 1);
            if (values == null) {
                return null;
            }
            windowWidth = windowWidth != 0 ? windowWidth : Math.Max (pixel_value_max_, 1);
            double low = windowCenter - windowWidth / 2;
            int width = info_->columns;
            int height = info_->rows;
            var bmp = new Bitmap (width, height, PixelFormat.Format8bppIndexed);
            ColorPalette palette = bmp.Palette;
            for (int i = 0; i < 256; i++) {
                palette.Entries[i] = Color.FromArgb (i, i, i);
            }
            bmp.Palette = palette;
            BitmapData data = bmp.LockBits (new Rectangle (0, 0, width, height), ImageLockMode.WriteOnly, PixelFormat.Format8bppIndexed);
            for (int y = 0; y < height; y++) {
                byte* line = (byte*) data.Scan0 + y * data.Stride;
                for (int x = 0; x < width; x++) {
                    double level = Math.Max (0, Math.Min (255, 255 * (values[y * width + x] - low) / windowWidth));
                    line[x] = (byte) (info_->monochrome1 ? 255 - level : level);
                }
            }
            bmp.UnlockBits (data);
            return bmp;
        }
    }
}
