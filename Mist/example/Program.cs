using System;
using Mist;

namespace MistExample
{
    /// <summary>
    /// The Mist example: reads a DICOM file and prints its tags, the compression type and the
    /// range of its pixel values.
    /// </summary>
    static class Program
    {
        static int Main (string[] args)
        {
            if (args.Length != 1) {
                Console.Error.WriteLine ("usage: MistExample.exe file.dcm");
                return 2;
            }
            DICOM dicom = DICOM.FromFile (args[0]);
            if (dicom == null) {
                Console.Error.WriteLine ("{0} is not a DICOM file.", args[0]);
                return 1;
            }
            using (dicom) {
                foreach (DICOMTAG tag in dicom.Tags) {
                    Console.WriteLine ("({0:x4},{1:x4}) {2} {3}  {4}", tag.Group, tag.Element, tag.VR, tag.Value, tag.Comment);
                }
                Console.WriteLine ("CompressionType: {0}", dicom.CompressionType);
                Console.WriteLine ("PixelValueMin: {0}", dicom.PixelValueMin);
                Console.WriteLine ("PixelValueMax: {0}", dicom.PixelValueMax);
            }
            return 0;
        }
    }
}
