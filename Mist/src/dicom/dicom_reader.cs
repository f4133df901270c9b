using System;
using System.IO;

namespace mist.dicom
{
    /// <summary>
    /// Reads a DICOM Part 10 file or a bare data set into a dicom_element_map: implicit VR little
    /// endian, explicit VR little and big endian, and the encapsulated syntaxes. Sequences and
    /// values of undefined length are walked to their delimitation items.
    /// </summary>
    internal static class dicom_reader
    {
        private static readonly string[] long_vrs = { "OB", "OD", "OF", "OL", "OV", "OW", "SQ", "SV", "UC", "UN", "UR", "UT", "UV" };

        private const uint item = 0xFFFEE000;
        private const uint item_delimitation = 0xFFFEE00D;
        private const uint sequence_delimitation = 0xFFFEE0DD;

        /// <summary>
        /// The explicit VRs whose length takes four bytes after two reserved ones.
        /// </summary>
        internal static bool is_long_vr (string vr)
        {
            return Array.IndexOf (long_vrs, vr) >= 0;
        }

        private sealed class source
        {
            internal byte[] data;
            internal int end;
            internal bool implicit_vr;
            internal bool big_endian;

            internal ushort u16 (long pos)
            {
                if (pos + 2 > end) {
                    throw new EndOfStreamException ();
                }
                return big_endian ? (ushort) (data[pos] << 8 | data[pos + 1]) : (ushort) (data[pos + 1] << 8 | data[pos]);
            }

            internal uint u32 (long pos)
            {
                return big_endian ? (uint) u16 (pos) << 16 | u16 (pos + 2) : (uint) u16 (pos + 2) << 16 | u16 (pos);
            }

            internal bool is_vr (int pos)
            {
                return pos + 2 <= end && data[pos] >= 'A' && data[pos] <= 'Z' && data[pos + 1] >= 'A' && data[pos + 1] <= 'Z';
            }

            /// <summary>
            /// The same bytes read as implicit VR little endian, as the items of an undefined length
            /// UN are.
            /// </summary>
            internal source as_implicit_little_endian ()
            {
                return new source { data = data, end = end, implicit_vr = true, big_endian = false };
            }
        }

        /// <summary>
        /// Reads size bytes of buff into map. It returns false for what is not DICOM, for a
        /// truncated data set and when a progress handler stops the read.
        /// </summary>
        internal static bool read (byte[] buff, ulong size, dicom_element_map map)
        {
            map.Clear ();
            map.transfer_syntax = dicom_element_map.implicit_little_endian;
            if (buff == null || size == 0 || size > (ulong) buff.LongLength) {
                return false;
            }
            var s = new source { data = buff, end = (int) size };
            int pos = 0;
            try {
                bool part10 = size >= 132 && buff[128] == 'D' && buff[129] == 'I' && buff[130] == 'C' && buff[131] == 'M';
                if (part10) {
                    pos = 132;
                }
                if (part10 || s.u16 (0) == 0x0002) {
                    // The file meta information is explicit VR little endian.
                    while (pos < s.end && s.u16 (pos) == 0x0002) {
                        pos = read_element (s, pos, map);
                    }
                    map.transfer_syntax = map.text (0x0002, 0x0010) ?? dicom_element_map.implicit_little_endian;
                } else {
                    // A bare data set starts with one of the first groups; it is explicit VR when
                    // a VR follows the first tag.
                    ushort group = s.u16 (0);
                    if (group == 0 || group > 0x0008 || group % 2 != 0) {
                        return false;
                    }
                    map.transfer_syntax = s.is_vr (4) ? dicom_element_map.explicit_little_endian : dicom_element_map.implicit_little_endian;
                }
                s.implicit_vr = map.implicit_vr;
                s.big_endian = map.big_endian_of (0x0008);

                int last = -1;
                while (pos < s.end) {
                    pos = read_element (s, pos, map);
                    int percent = (int) (pos * 100L / s.end);
                    if (percent != last) {
                        last = percent;
                        if (!Mist.DICOM.DoProgressCallBack (percent)) {
                            map.Clear ();
                            return false;
                        }
                    }
                }
                return true;
            } catch (EndOfStreamException) {
            } catch (InvalidDataException) {
            }
            map.Clear ();
            return false;
        }

        private static int read_element (source s, int pos, dicom_element_map map)
        {
            var e = new dicom_element ();
            uint key;
            int start;
            int next = element_end (s, pos, out key, out e.vr, out start, out e.undefined_length);
            e.group = dicom_tag_helpers.group_of (key);
            e.element = dicom_tag_helpers.element_of (key);
            e.value = new byte[next - start];
            Array.Copy (s.data, start, e.value, 0, e.value.Length);
            map[key] = e;
            return next;
        }

        /// <summary>
        /// Reads the header of the element at pos and returns where the element ends.
        /// </summary>
        private static int element_end (source s, int pos, out uint key, out string vr, out int value_start, out bool undefined)
        {
            long length;
            key = dicom_tag_helpers.make_group_element (s.u16 (pos), s.u16 (pos + 2));
            if (dicom_tag_helpers.group_of (key) == 0xFFFE || s.implicit_vr) {
                Mist.DICOMTAG tag = dicom_dictionary.find (key);
                vr = tag == null ? "UN" : tag.VR;
                length = dicom_tag_helpers.length_to_long (s.u32 (pos + 4));
                value_start = pos + 8;
            } else {
                if (!s.is_vr (pos + 4)) {
                    throw new InvalidDataException ();
                }
                vr = dicom_element_map.text_encoding.GetString (s.data, pos + 4, 2);
                if (is_long_vr (vr)) {
                    length = dicom_tag_helpers.length_to_long (s.u32 (pos + 8));
                    value_start = pos + 12;
                } else {
                    length = s.u16 (pos + 6);
                    value_start = pos + 8;
                }
            }
            undefined = length < 0;
            if (undefined) {
                return walk_items (vr == "UN" && !s.implicit_vr ? s.as_implicit_little_endian () : s, value_start);
            }
            if (value_start + length > s.end) {
                throw new EndOfStreamException ();
            }
            return (int) (value_start + length);
        }

        /// <summary>
        /// Walks the items of a sequence or of encapsulated pixel data from pos to the sequence
        /// delimitation item, and returns where that ends.
        /// </summary>
        private static int walk_items (source s, int pos)
        {
            while (true) {
                uint key = dicom_tag_helpers.make_group_element (s.u16 (pos), s.u16 (pos + 2));
                long length = dicom_tag_helpers.length_to_long (s.u32 (pos + 4));
                pos += 8;
                if (key == sequence_delimitation) {
                    return pos;
                }
                if (key != item) {
                    throw new InvalidDataException ();
                }
                if (length >= 0) {
                    if (pos + length > s.end) {
                        throw new EndOfStreamException ();
                    }
                    pos += (int) length;
                    continue;
                }
                // An item of undefined length holds elements up to its item delimitation item.
                while (dicom_tag_helpers.make_group_element (s.u16 (pos), s.u16 (pos + 2)) != item_delimitation) {
                    uint k;
                    string vr;
                    int start;
                    bool undefined;
                    pos = element_end (s, pos, out k, out vr, out start, out undefined);
                }
                pos += 8;
            }
        }
    }
}
