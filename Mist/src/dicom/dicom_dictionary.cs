using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace mist.dicom
{
    /// <summary>
    /// The DICOM data dictionary, read once from the data file that Mist carries as a resource:
    /// the VR and the name of each tag.
    /// </summary>
    internal static class dicom_dictionary
    {
        internal static readonly Mist.DICOMTAG[] all_tags;
        private static readonly Dictionary<uint, Mist.DICOMTAG> tags_by_key = new Dictionary<uint, Mist.DICOMTAG> ();

        static dicom_dictionary ()
        {
            var tags = new List<Mist.DICOMTAG> ();
            using (Stream s = typeof (dicom_dictionary).Assembly.GetManifestResourceStream ("mist.dicom.dicom_dictionary.txt"))
            using (var reader = new StreamReader (s)) {
                string line;
                while ((line = reader.ReadLine ()) != null) {
                    string[] f = line.Split ('\t');
                    if (line.StartsWith ("#") || f.Length < 3) {
                        continue;
                    }
                    var tag = new Mist.DICOMTAG (ushort.Parse (f[0].Substring (0, 4), NumberStyles.HexNumber),
                        ushort.Parse (f[0].Substring (5, 4), NumberStyles.HexNumber), f[1], "", f[2]);
                    tags.Add (tag);
                    tags_by_key[tag.Key] = tag;
                }
            }
            all_tags = tags.ToArray ();
        }

        /// <summary>
        /// The dictionary entry of a tag, or null for a tag it does not hold.
        /// </summary>
        internal static Mist.DICOMTAG find (uint key)
        {
            Mist.DICOMTAG tag;
            return tags_by_key.TryGetValue (key, out tag) ? tag : null;
        }
    }
}
