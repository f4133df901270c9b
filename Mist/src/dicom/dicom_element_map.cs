using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace mist.dicom
{
    /// <summary>
    /// One element of a data set. The value keeps the bytes of the transfer syntax it was read
    /// with; a sequence or encapsulated pixel data of undefined length keeps its items and
    /// delimitation items.
    /// </summary>
    internal sealed class dicom_element
    {
        internal ushort group;
        internal ushort element;
        internal string vr;
        internal byte[] value;
        internal bool undefined_length;

        internal uint key
        {
            get { return dicom_tag_helpers.make_group_element (group, element); }
        }

        internal dicom_element clone ()
        {
            return (dicom_element) MemberwiseClone ();
        }
    }

    /// <summary>
    /// The elements of a data set in key order, and the transfer syntax it was read with.
    /// </summary>
    internal sealed class dicom_element_map : SortedDictionary<uint, dicom_element>
    {
        internal const string implicit_little_endian = "1.2.840.10008.1.2";
        internal const string explicit_little_endian = "1.2.840.10008.1.2.1";
        internal const string explicit_big_endian = "1.2.840.10008.1.2.2";

        internal static readonly Encoding text_encoding = Encoding.GetEncoding (28591);

        internal string transfer_syntax = implicit_little_endian;

        internal bool implicit_vr
        {
            get { return transfer_syntax == implicit_little_endian; }
        }

        /// <summary>
        /// Group 0002 is always little endian.
        /// </summary>
        internal bool big_endian_of (ushort group)
        {
            return group != 0x0002 && transfer_syntax == explicit_big_endian;
        }

        /// <summary>
        /// The compression code of dicom_info for a transfer syntax UID.
        /// </summary>
        internal static int compression_of (string syntax)
        {
            switch (syntax) {
                case implicit_little_endian:
                case explicit_little_endian:
                case explicit_big_endian:
                    return 0;
                case "1.2.840.10008.1.2.4.80":
                case "1.2.840.10008.1.2.4.81":
                    return 2;
                case "1.2.840.10008.1.2.4.90":
                case "1.2.840.10008.1.2.4.91":
                case "1.2.840.10008.1.2.4.92":
                case "1.2.840.10008.1.2.4.93":
                    return 3;
            }
            return syntax.StartsWith ("1.2.840.10008.1.2.4.5") || syntax.StartsWith ("1.2.840.10008.1.2.4.6")
                || syntax == "1.2.840.10008.1.2.4.70" ? 1 : 4;
        }

        internal static bool is_binary (string vr)
        {
            return vr == "US" || vr == "SS" || vr == "UL" || vr == "SL" || vr == "FL" || vr == "FD" || vr == "AT";
        }

        /// <summary>
        /// The VRs that are shown in a short form rather than as their bytes.
        /// </summary>
        internal static bool is_bulk (string vr)
        {
            return vr == "OB" || vr == "OW" || vr == "OF" || vr == "OD" || vr == "OL" || vr == "OV" || vr == "UN" || vr == "SQ";
        }

        /// <summary>
        /// The string form of a value: text without padding, binary values as numbers separated
        /// by '\', and bulk data as its VR and size.
        /// </summary>
        internal string to_string (dicom_element e)
        {
            if (is_bulk (e.vr) || e.key == 0x7FE00010) {
                return e.undefined_length ? string.Format ("({0}, undefined length)", e.vr) : string.Format ("({0}, {1} bytes)", e.vr, e.value.Length);
            }
            if (!is_binary (e.vr)) {
                return text_encoding.GetString (e.value).TrimEnd ('\0', ' ');
            }
            bool be = big_endian_of (e.group);
            int size = e.vr == "US" || e.vr == "SS" ? 2 : e.vr == "FD" ? 8 : 4;
            var values = new List<string> ();
            for (int i = 0; i + size <= e.value.Length; i += size) {
                byte[] b = new byte[size];
                Array.Copy (e.value, i, b, 0, size);
                if (be == BitConverter.IsLittleEndian) {
                    Array.Reverse (b);
                }
                switch (e.vr) {
                    case "US": values.Add (BitConverter.ToUInt16 (b, 0).ToString ()); break;
                    case "SS": values.Add (BitConverter.ToInt16 (b, 0).ToString ()); break;
                    case "UL": values.Add (BitConverter.ToUInt32 (b, 0).ToString ()); break;
                    case "SL": values.Add (BitConverter.ToInt32 (b, 0).ToString ()); break;
                    case "FL": values.Add (BitConverter.ToSingle (b, 0).ToString ("R", CultureInfo.InvariantCulture)); break;
                    case "FD": values.Add (BitConverter.ToDouble (b, 0).ToString ("R", CultureInfo.InvariantCulture)); break;
                    default:
                        // AT: a group and an element, each a 16-bit value in the order of the syntax.
                        Array.Copy (e.value, i, b, 0, size);
                        ushort g = (ushort) (be ? b[0] << 8 | b[1] : b[1] << 8 | b[0]);
                        ushort el = (ushort) (be ? b[2] << 8 | b[3] : b[3] << 8 | b[2]);
                        values.Add (dicom_tag_helpers.make_group_element (g, el).ToString ("X8"));
                        break;
                }
            }
            return string.Join ("\\", values);
        }

        /// <summary>
        /// The bytes of a string form in the encoding of the VR; even length, as DICOM asks.
        /// </summary>
        /// <exception cref="System.FormatException">Thrown if a binary value is not a number.</exception>
        internal byte[] to_bytes (ushort group, string vr, string value)
        {
            var bytes = new List<byte> ();
            if (is_binary (vr)) {
                bool be = big_endian_of (group);
                foreach (string s in value.Split (new char[] { '\\' }, StringSplitOptions.RemoveEmptyEntries)) {
                    string v = s.Trim ();
                    byte[] b;
                    switch (vr) {
                        case "US": b = BitConverter.GetBytes (ushort.Parse (v, CultureInfo.InvariantCulture)); break;
                        case "SS": b = BitConverter.GetBytes (short.Parse (v, CultureInfo.InvariantCulture)); break;
                        case "UL": b = BitConverter.GetBytes (uint.Parse (v, CultureInfo.InvariantCulture)); break;
                        case "SL": b = BitConverter.GetBytes (int.Parse (v, CultureInfo.InvariantCulture)); break;
                        case "FL": b = BitConverter.GetBytes (float.Parse (v, CultureInfo.InvariantCulture)); break;
                        case "FD": b = BitConverter.GetBytes (double.Parse (v, CultureInfo.InvariantCulture)); break;
                        default:
                            uint k = uint.Parse (v, NumberStyles.HexNumber, CultureInfo.InvariantCulture);
                            byte[] g = BitConverter.GetBytes (dicom_tag_helpers.group_of (k));
                            byte[] el = BitConverter.GetBytes (dicom_tag_helpers.element_of (k));
                            if (be == BitConverter.IsLittleEndian) {
                                Array.Reverse (g);
                                Array.Reverse (el);
                            }
                            bytes.AddRange (g);
                            bytes.AddRange (el);
                            continue;
                    }
                    if (be == BitConverter.IsLittleEndian) {
                        Array.Reverse (b);
                    }
                    bytes.AddRange (b);
                }
                return bytes.ToArray ();
            }
            bytes.AddRange (text_encoding.GetBytes (value));
            if (bytes.Count % 2 != 0) {
                bytes.Add (vr == "UI" || vr == "OB" || vr == "UN" ? (byte) 0 : (byte) ' ');
            }
            return bytes.ToArray ();
        }

        internal dicom_element find (ushort group, ushort element)
        {
            dicom_element e;
            return TryGetValue (dicom_tag_helpers.make_group_element (group, element), out e) ? e : null;
        }

        /// <summary>
        /// The string form of an element, or null where there is none.
        /// </summary>
        internal string text (ushort group, ushort element)
        {
            dicom_element e = find (group, element);
            return e == null ? null : to_string (e);
        }

        /// <summary>
        /// The index-th number of a multi-valued element, or the default value.
        /// </summary>
        internal double number (ushort group, ushort element, int index, double default_value)
        {
            string s = text (group, element);
            double v;
            if (s != null) {
                string[] values = s.Split ('\\');
                if (index < values.Length && double.TryParse (values[index].Trim (), NumberStyles.Float, CultureInfo.InvariantCulture, out v)) {
                    return v;
                }
            }
            return default_value;
        }
    }
}
