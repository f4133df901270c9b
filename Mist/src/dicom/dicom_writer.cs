/*
 * Serializes an element map into a DICOM Part 10 file. The group 0002 elements are gathered in tag
 * order and completed with meta elements the map lacks. They are encoded as explicit VR little
 * endian into a memory buffer first, so that their byte count can go into the group length element
 * written ahead of them. The other elements then follow in the map's own order, each with the
 * map's VR mode and its group's byte order. Only I/O and access errors turn into a false result;
 * any other exception propagates.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace mist.dicom
{
    /// <summary>
    /// Writes a dicom_element_map as a DICOM Part 10 file: the preamble, "DICM", the file meta
    /// information with its group length recomputed, and the data set in the transfer syntax it
    /// was read with.
    /// </summary>
    internal static class dicom_writer
    {
        internal static bool write (string filename, dicom_element_map map)
        {
            // Sorted by tag so the meta group comes out in ascending order; (0002,0000) is left
            // out because its length is recomputed below.
            var meta = new SortedDictionary<uint, dicom_element> ();
            foreach (dicom_element e in map.Values) {
                if (e.group == 0x0002 && e.element != 0x0000) {
                    meta[e.key] = e;
                }
            }
            // A data set read without file meta information gets the elements that it needs.
            add_if_missing (meta, map, 0x0001, "OB", new byte[] { 0, 1 });
            // (0002,0002) and (0002,0003) copy the SOP Class and SOP Instance UIDs from
            // (0008,0016) and (0008,0018); where the data set lacks one, the null value makes
            // add_if_missing skip it.
            add_if_missing (meta, map, 0x0002, "UI", map.find (0x0008, 0x0016) == null ? null : map.find (0x0008, 0x0016).value);
            add_if_missing (meta, map, 0x0003, "UI", map.find (0x0008, 0x0018) == null ? null : map.find (0x0008, 0x0018).value);
            add_if_missing (meta, map, 0x0010, "UI", map.to_bytes (0x0002, "UI", map.transfer_syntax));

            var group = new MemoryStream ();
            foreach (dicom_element e in meta.Values) {
                put (group, e, false, false);
            }
            try {
                using (var o = new FileStream (filename, FileMode.Create, FileAccess.Write)) {
                    o.Write (new byte[128], 0, 128);
                    o.Write (new byte[] { (byte) 'D', (byte) 'I', (byte) 'C', (byte) 'M' }, 0, 4);
                    // The value counts only the buffered meta elements: (0002,0001) alone adds 14
                    // bytes, a 12-byte OB header plus its 2 data bytes, and this 12-byte UL
                    // element itself is not counted.
                    put (o, new dicom_element { group = 0x0002, element = 0x0000, vr = "UL", value = BitConverter.GetBytes ((uint) group.Length) }, false, false);
                    group.WriteTo (o);
                    foreach (dicom_element e in map.Values) {
                        if (e.group != 0x0002) {
                            put (o, e, map.implicit_vr, map.big_endian_of (e.group));
                        }
                    }
                }
                return true;
            } catch (IOException) {
            } catch (UnauthorizedAccessException) {
            }
            return false;
        }

        private static void add_if_missing (SortedDictionary<uint, dicom_element> meta, dicom_element_map map, ushort element, string vr, byte[] value)
        {
            uint key = dicom_tag_helpers.make_group_element (0x0002, element);
            if (value != null && !meta.ContainsKey (key)) {
                meta[key] = new dicom_element { group = 0x0002, element = element, vr = vr, value = value };
            }
        }

        private static void put (Stream o, dicom_element e, bool implicit_vr, bool big_endian)
        {
            uint length = e.undefined_length ? dicom_tag_helpers.undefined_length () : (uint) e.value.Length;
            put (o, e.group, big_endian);
            put (o, e.element, big_endian);
            if (implicit_vr) {
                put (o, length, big_endian);
            } else {
                o.Write (dicom_element_map.text_encoding.GetBytes (e.vr), 0, 2);
                // Only the first two bytes of the VR text are written; long VRs then take two zero
                // reserved bytes and a 4-byte length, the others a 2-byte length.
                if (dicom_reader.is_long_vr (e.vr)) {
                    put (o, (ushort) 0, big_endian);
                    put (o, length, big_endian);
                } else {
                    put (o, (ushort) length, big_endian);
                }
            }
            o.Write (e.value, 0, e.value.Length);
        }

        private static void put (Stream o, ushort v, bool big_endian)
        {
            // Example: 0x1234 is written 34 12 in little endian and 12 34 in big endian.
            o.WriteByte ((byte) (big_endian ? v >> 8 : v));
            o.WriteByte ((byte) (big_endian ? v : v >> 8));
        }

        private static void put (Stream o, uint v, bool big_endian)
        {
            // Both halves use the same byte order, high half first in big endian: 0x00020010 is 10
            // 00 02 00 little endian and 00 02 00 10 big endian.
            put (o, (ushort) (big_endian ? v >> 16 : v), big_endian);
            put (o, (ushort) (big_endian ? v : v >> 16), big_endian);
        }
    }
}
