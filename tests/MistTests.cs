/*
 * Exercises the Mist DICOM library through xUnit: reading each sample encoding, rejecting input
 * that is not DICOM, progress handlers, cloning, sorting, editing tags with write and read back,
 * rendering a window to grey levels, lossless JPEG decoding, the libjpeg interop layouts and the
 * native array wrappers. Files come from the data folder beside the test assembly through
 * TestData.Path. Each write goes to a fresh folder from TestData.TempFolder, so tests share no
 * output. Rendered bitmaps are compared as arrays of red-channel levels from TestData.Levels. The
 * tests that attach a handler to a static Progress event remove it in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using Mist;
using Xunit;

namespace Tests
{
    /// <summary>
    /// Each theory case reads one of the four sample encodings, named by file suffix, and expects
    /// the same tags and pixel statistics from it.
    /// </summary>
    public class DicomReadTests
    {
        [Theory]
        [InlineData ("ct16_el.dcm")]
        [InlineData ("ct16_il.dcm")]
        [InlineData ("ct16_eb.dcm")]
        [InlineData ("ct16_bare_il.dcm")]
        public void ReadsEachTransferSyntaxWithItsSequenceAndImage (string file)
        {
            using (DICOM d = DICOM.FromFile (TestData.Path (file))) {
                Assert.NotNull (d);
                Assert.Equal (TestData.Path (file), d.Path);
                DICOMTAG[] tags = d.Tags;
                // Tags comes back ordered by key, so comparing the raw sequence with its sorted
                // copy fails on any tag that is out of order.
                Assert.Equal (tags.Select (t => t.Key).OrderBy (k => k), tags.Select (t => t.Key));
                // Single also throws when a key appears twice, so this line also guards against
                // duplicate entries for the key.
                DICOMTAG name = tags.Single (t => t.Key == 0x00100010);
                Assert.Equal ("Test^Patient", name.Value);
                Assert.Equal ("PatientName", name.Comment);
                Assert.Equal ("3", tags.Single (t => t.Key == 0x00280011).Value);
                // Multi-valued text keeps its backslash separator; the two numbers are split later
                // into ResolutionY and ResolutionX.
                Assert.Equal ("0.5\\0.25", tags.Single (t => t.Key == 0x00280030).Value);
                // The sequence of undefined length is walked, so the pixel data after it is read.
                Assert.Equal ("SQ", tags.Single (t => t.Key == 0x00400275).VR);
                // The uncompressed samples all report FULL; the JPEG files below report JPEG.
                Assert.Equal (CompressionType.FULL, d.CompressionType);
                // Signed pixels 0, 1024, 2048, -1, -32768 and 32767 with the intercept -1024.
                Assert.Equal (-33792, d.PixelValueMin);
                Assert.Equal (31743, d.PixelValueMax);
                // The centre 40 is the (0028,1050) value that the viewer tests later find in the
                // tag list.
                Assert.Equal (40, d.WindowCenter);
                Assert.Equal (400, d.WindowWidth);
                // The spacing "0.5\0.25" lists the row spacing first, so ResolutionY takes 0.5 and
                // ResolutionX takes 0.25.
                Assert.Equal (0.25, d.ResolutionX);
                Assert.Equal (0.5, d.ResolutionY);
            }
        }

        [Fact]
        public void EightBitPixelsInBigEndianOWAreInTheirOrder ()
        {
            // OW swaps the bytes of each word in big endian: pixels 0, 1, 127, 128, 254, 255.
            using (DICOM little = DICOM.FromFile (TestData.Path ("ow8_te.dcm")))
            using (DICOM big = DICOM.FromFile (TestData.Path ("ow8_tb.dcm"))) {
                // With the window 265 / 510 the little endian file renders exactly these six
                // levels; the big endian rendering must then match it level for level.
                Assert.Equal (new[] { 0, 1, 127, 128, 254, 255 }, TestData.Levels (little.ToBitmap (265, 510)));
                Assert.Equal (TestData.Levels (little.ToBitmap (265, 510)), TestData.Levels (big.ToBitmap (265, 510)));
            }
        }

        [Fact]
        public void WhatIsNotDicomGivesNullOrFalse ()
        {
            byte[] text = Encoding.ASCII.GetBytes ("hello, this is a text file and not DICOM\n");
            byte[] file = File.ReadAllBytes (TestData.Path ("ct16_el.dcm"));
            // A buffer of plain text, an empty buffer and a valid file cut short by three bytes
            // all give null instead of a partial object.
            Assert.Null (DICOM.FromBuffer (text, (ulong) text.Length));
            Assert.Null (DICOM.FromBuffer (new byte[0], 0));
            Assert.Null (DICOM.FromBuffer (file, (ulong) file.Length - 3));
            // A path that does not exist also gives null, not an exception.
            Assert.Null (DICOM.FromFile (TestData.Path ("missing.dcm")));
            // Read returns false on bad input and leaves the instance usable: the same object then
            // reads the real file.
            using (var d = new DICOM ()) {
                Assert.False (d.Read (text));
                Assert.True (d.Read (file));
            }
        }

        [Fact]
        public void ProgressIsReportedAndAHandlerReturningFalseStopsTheRead ()
        {
            var seen = new List<int> ();
            // go records every percent and lets the read continue; stop cancels at the first
            // report.
            ProgressHandler go = percent => { seen.Add (percent); return true; };
            ProgressHandler stop = percent => false;
            DICOM.Progress += go;
            try {
                using (DICOM d = DICOM.FromFile (TestData.Path ("ct16_el.dcm"))) {
                    Assert.NotNull (d);
                }
            } finally {
                DICOM.Progress -= go;
            }
            // There is more than one report, the values never decrease, and the last one is 100.
            Assert.True (seen.Count > 1);
            Assert.Equal (seen.OrderBy (p => p), seen);
            Assert.Equal (100, seen.Last ());

            // With stop attached, FromFile abandons the read and returns null instead of a partly
            // read object.
            DICOM.Progress += stop;
            try {
                Assert.Null (DICOM.FromFile (TestData.Path ("ct16_el.dcm")));
            } finally {
                DICOM.Progress -= stop;
            }
        }

        [Fact]
        public void MiscAndMistIOKeepTheirOwnProgressHandlers ()
        {
            ProgressHandler stop = percent => false;
            Misc.Progress += stop;
            try {
                // Only Misc sees the handler and returns its false; MistIO and DICOM have no
                // handler attached and return true.
                Assert.False (Misc.DoProgressCallBack (50));
                Assert.True (MistIO.DoProgressCallBack (50));
                Assert.True (DICOM.DoProgressCallBack (50));
            } finally {
                Misc.Progress -= stop;
            }
            // Once the handler is removed, Misc returns true as well, so no handler means carry
            // on.
            Assert.True (Misc.DoProgressCallBack (50));
        }

        [Fact]
        public void CloneIsADeepCopy ()
        {
            using (DICOM d = DICOM.FromFile (TestData.Path ("ct16_el.dcm")))
            using (var c = (DICOM) d.Clone ()) {
                // Removing a tag from the clone leaves it in the original, which would fail if the
                // two shared one tag list.
                Assert.True (c.RemoveTag (0x0010, 0x0010));
                Assert.Contains (d.Tags, t => t.Key == 0x00100010);
                Assert.Equal (d.Tags.Length - 1, c.Tags.Length);
                // Path and the derived values are copied as they stood when Clone was called.
                Assert.Equal (d.Path, c.Path);
                Assert.Equal (d.PixelValueMax, c.PixelValueMax);
                Assert.Equal (d.WindowWidth, c.WindowWidth);
            }
        }

        [Fact]
        public void CompareOrdersByInstanceNumberThenPath ()
        {
            DICOM el = DICOM.FromFile (TestData.Path ("ct16_el.dcm"));
            DICOM il = DICOM.FromFile (TestData.Path ("ct16_il.dcm"));
            DICOM ten = DICOM.FromFile (TestData.Path ("ct16_eb.dcm"));
            DICOM two = DICOM.FromFile (TestData.Path ("ct16_bare_il.dcm"));
            // Adding (0020,0013) with 10 and 2 sets the instance numbers of two files; el and il
            // keep their equal numbers, so their paths decide between them.
            ten.AddTag (new DICOMTAG (0x0020, 0x0013, "IS", "10", ""));
            two.AddTag (new DICOMTAG (0x0020, 0x0013, "IS", "2", ""));
            var series = new[] { ten, il, el, two };
            // el goes in through Array.Sort's comparer parameter, so a DICOM serves both as an
            // item and as the comparer.
            Array.Sort (series, el);
            // 2 sorts first and 10 last; between them ct16_el's path sorts before ct16_il's, so el
            // precedes il.
            Assert.Equal (new[] { two, el, il, ten }, series);
            // CompareTo agrees with the comparer and is negative when the receiver comes first.
            Assert.True (two.CompareTo (el) < 0);
        }

        [Fact]
        public void AllTagsIsTheDictionary ()
        {
            // create_key (0x0010, 0x0010) finds the same entry as the literal key 0x00100010 used
            // in the read test.
            DICOMTAG name = DICOMTAG.AllTags.Single (t => t.Key == DICOMTAG.create_key (0x0010, 0x0010));
            Assert.Equal ("PN", name.VR);
            Assert.Equal ("PatientName", name.Comment);
            // The dictionary also holds the pixel data key and the FFFE group delimiter key, which
            // are not ordinary data elements.
            Assert.Contains (DICOMTAG.AllTags, t => t.Key == 0x7FE00010);
            Assert.Contains (DICOMTAG.AllTags, t => t.Key == 0xFFFEE0DD);
            // No key appears twice, so a lookup by key finds at most one dictionary entry.
            Assert.Equal (DICOMTAG.AllTags.Length, DICOMTAG.AllTags.Select (t => t.Key).Distinct ().Count ());
        }
    }

    public class DicomEditTests
    {
        [Theory]
        [InlineData ("ct16_el.dcm")]
        [InlineData ("ct16_il.dcm")]
        [InlineData ("ct16_eb.dcm")]
        [InlineData ("ct16_bare_il.dcm")]
        public void EditsSurviveWriteAndReadBack (string file)
        {
            // Every case writes under the same file name, but each into its own fresh folder.
            string output = Path.Combine (TestData.TempFolder (), file);
            using (DICOM d = DICOM.FromFile (TestData.Path (file))) {
                // The expected UID follows the file name: implicit little endian for "_il", the
                // bare file included, explicit big endian for "_eb", explicit little endian
                // otherwise; the write must keep the encoding it read.
                string syntax = file.Contains ("_il") ? "1.2.840.10008.1.2" : file.Contains ("_eb") ? "1.2.840.10008.1.2.2" : "1.2.840.10008.1.2.1";
                Assert.True (d.AddTag (new DICOMTAG (0x0008, 0x1030, "LO", "Head study", "")));
                // AddTag on a key that already exists returns true and replaces the value, here
                // the patient name.
                Assert.True (d.AddTag (new DICOMTAG (0x0010, 0x0010, "PN", "Other^Name", "")));
                // RemoveTag returns true only when it removed something, so the second call
                // returns false.
                Assert.True (d.RemoveTag (0x0010, 0x0020));
                Assert.False (d.RemoveTag (0x0010, 0x0020));
                // Setting (0028,1050) changes only the tag; WindowCenter follows once UpdateInfo
                // derives it again.
                Assert.True (d.AddTag (new DICOMTAG (0x0028, 0x1050, "DS", "100", "")));
                Assert.True (d.UpdateInfo ());
                Assert.Equal (100, d.WindowCenter);
                Assert.True (d.Write (output));

                using (DICOM back = DICOM.FromFile (output)) {
                    // Group 0002 is left out; of it only the transfer syntax is checked, below.
                    // The other tags must match in key, VR and value.
                    Func<DICOM, string[]> dataSet = x => x.Tags.Where (t => t.Group != 0x0002).Select (t => t.Key + " " + t.VR + " " + t.Value).ToArray ();
                    Assert.Equal (dataSet (d), dataSet (back));
                    Assert.Equal (syntax, back.Tags.Single (t => t.Key == 0x00020010).Value);
                    Assert.Equal (d.PixelValueMin, back.PixelValueMin);
                    Assert.Equal (d.PixelValueMax, back.PixelValueMax);
                    // Centre 0 and width 70000 give the window -35000 to 35000, which covers the
                    // whole range -33792 to 31743, so no level is clipped.
                    Assert.Equal (TestData.Levels (d.ToBitmap (0, 70000)), TestData.Levels (back.ToBitmap (0, 70000)));
                }
            }
        }

        [Theory]
        [InlineData ("ct16_el.dcm")]
        [InlineData ("ct16_eb.dcm")]
        public void BinaryValuesRoundTrip (string file)
        {
            // Pairs of VR and backslash-separated text, one tag for each pair at element 0x1000 +
            // i with i = 0, 2, …, 12, so 0x1000 to 0x100C. Values such as 65535, -32768 and
            // 4294967295 test the full width of each binary type.
            var values = new[] { "US", "0\\65535", "SS", "-32768\\7", "UL", "4294967295", "SL", "-5\\6", "FL", "1.5\\-0.25", "FD", "2.5\\-0.125", "AT", "00280010\\7FE00010" };
            string output = Path.Combine (TestData.TempFolder (), file);
            using (DICOM d = DICOM.FromFile (TestData.Path (file))) {
                for (int i = 0; i < values.Length; i += 2) {
                    Assert.True (d.AddTag (new DICOMTAG (0x0009, (ushort) (0x1000 + i), values[i], values[i + 1], "")));
                }
                // A value that does not parse for its VR makes AddTag fail and leaves the earlier
                // US value at 0x1000 unchanged, as the read back below confirms.
                Assert.False (d.AddTag (new DICOMTAG (0x0009, 0x1000, "US", "not a number", "")));
                Assert.True (d.Write (output));
            }
            // Reading back must restore both the VR and the exact text, in big endian too, where
            // each binary value is stored byte-swapped.
            using (DICOM back = DICOM.FromFile (output)) {
                for (int i = 0; i < values.Length; i += 2) {
                    DICOMTAG tag = back.Tags.Single (t => t.Key == DICOMTAG.create_key (0x0009, (ushort) (0x1000 + i)));
                    Assert.Equal (values[i], tag.VR);
                    Assert.Equal (values[i + 1], tag.Value);
                }
            }
        }

        [Fact]
        public void WriteToAFolderThatDoesNotExistReturnsFalse ()
        {
            using (DICOM d = DICOM.FromFile (TestData.Path ("ct16_el.dcm"))) {
                // Write does not create missing folders; it reports the failure by returning
                // false.
                Assert.False (d.Write (Path.Combine (TestData.TempFolder (), "missing", "a.dcm")));
            }
        }

        [Fact]
        public void ToBitmapMapsTheWindowToGreyLevels ()
        {
            // Four 16-bit pixels 0, 100, 200 and 300, built as a bare implicit little endian data
            // set without a file header.
            byte[] buff = TestData.Bare (0x00080060u, "CT", 0x00280002u, new ushort[] { 1 }, 0x00280004u, "MONOCHROME2",
                0x00280010u, new ushort[] { 2 }, 0x00280011u, new ushort[] { 2 }, 0x00280100u, new ushort[] { 16 },
                0x00280101u, new ushort[] { 16 }, 0x00280102u, new ushort[] { 15 }, 0x00280103u, new ushort[] { 0 },
                0x7FE00010u, new ushort[] { 0, 100, 200, 300 });
            using (DICOM d = DICOM.FromBuffer (buff, (ulong) buff.Length)) {
                // The window 150 / 200 starts at 50: 100 gives 255 * 50 / 200 = 63.75.
                Assert.Equal (new[] { 0, 63, 191, 255 }, TestData.Levels (d.ToBitmap (150, 200)));
                // A width of 0 means the maximum pixel value, 300.
                Assert.Equal (new[] { 0, 85, 170, 255 }, TestData.Levels (d.ToBitmap (150, 0)));
                // MONOCHROME1 takes effect only after UpdateInfo. The levels then count down from
                // the window's top: 255 * (250 - v) / 200, so 100 gives 191.25 and 200 gives
                // 63.75.
                d.AddTag (new DICOMTAG (0x0028, 0x0004, "CS", "MONOCHROME1", ""));
                d.UpdateInfo ();
                Assert.Equal (new[] { 255, 191, 63, 0 }, TestData.Levels (d.ToBitmap (150, 200)));
                // Without pixel data, ToBitmap returns null instead of an empty bitmap.
                d.RemoveTag (0x7FE0, 0x0010);
                Assert.Null (d.ToBitmap (150, 200));
            }
        }

        [Fact]
        public void UpdateInfoFollowsTheEditedTags ()
        {
            using (DICOM d = DICOM.FromFile (TestData.Path ("ct16_el.dcm"))) {
                // On UpdateInfo the transfer syntax tag decides CompressionType, here JPEG2000,
                // and ToBitmap then gives null.
                d.AddTag (new DICOMTAG (0x0002, 0x0010, "UI", "1.2.840.10008.1.2.4.90", ""));
                // The second value of "2\3" becomes ResolutionX, so it is 3.
                d.AddTag (new DICOMTAG (0x0028, 0x0030, "DS", "2\\3", ""));
                Assert.True (d.UpdateInfo ());
                Assert.Equal (CompressionType.JPEG2000, d.CompressionType);
                Assert.Equal (3, d.ResolutionX);
                Assert.Null (d.ToBitmap (0, 100));
                // Once (0028,0010) is gone, UpdateInfo fails and returns false.
                d.RemoveTag (0x0028, 0x0010);
                Assert.False (d.UpdateInfo ());
            }
        }
    }

    public class JpegLosslessTests
    {
        [Theory]
        [InlineData ("jl16.dcm")]
        [InlineData ("jl16_restart.dcm")]
        public void DecodesToThePixelsOfTheUncompressedImage (string file)
        {
            // jl16_restart.dcm has a restart marker after each line.
            using (DICOM raw = DICOM.FromFile (TestData.Path ("jl16_raw.dcm")))
            using (DICOM jpeg = DICOM.FromFile (TestData.Path (file))) {
                // The compressed files must report JPEG and match the raw file's pixel range
                // exactly, because the coding is lossless.
                Assert.Equal (CompressionType.JPEG, jpeg.CompressionType);
                Assert.Equal (raw.PixelValueMin, jpeg.PixelValueMin);
                Assert.Equal (raw.PixelValueMax, jpeg.PixelValueMax);
                // Each window of 255 values maps them one to one, so together they compare every
                // 12-bit value.
                for (int k = 0; k < 16; k++) {
                    // For k = 1 the centre is 382.5 and the width 255, so the window covers the
                    // values 255 to 510.
                    Assert.Equal (TestData.Levels (raw.ToBitmap (k * 255 + 127.5, 255)), TestData.Levels (jpeg.ToBitmap (k * 255 + 127.5, 255)));
                }
            }
        }

        [Theory]
        [InlineData ("jl16_truncated.dcm")]
        [InlineData ("jl16_sv6.dcm")]
        public void AStreamThatCannotBeDecodedKeepsTheTagsWithoutAnImage (string file)
        {
            // The tags before the pixel data stay readable when the stream fails, so FromFile
            // still returns an object.
            using (DICOM d = DICOM.FromFile (TestData.Path (file))) {
                Assert.NotNull (d);
                Assert.Equal ("16", d.Tags.Single (t => t.Key == 0x00280011).Value);
                // A failed decode leaves no image, so ToBitmap returns null.
                Assert.Null (d.ToBitmap (2048, 4096));
            }
        }

        [Fact]
        public void TheLibjpegBindingsHoldPointerSlotsAndStopOnAFatalError ()
        {
            // The same layout and error checks run on each of the three bindings.
            foreach (Type t in new[] { typeof (mist.JPEG_8), typeof (mist.JPEG_12), typeof (mist.JPEG_16) }) {
                Type common = t.GetNestedType ("jpeg_common_struct");
                Type decompress = t.GetNestedType ("jpeg_decompress_struct");
                // err and mem are pointers, and the common header lines up with the decompressor.
                Assert.Equal (2 * IntPtr.Size, (int) Marshal.OffsetOf (common, "is_decompressor"));
                Assert.Equal (Marshal.OffsetOf (common, "is_decompressor"), Marshal.OffsetOf (decompress, "is_decompressor"));
                // error_exit must not return to the decoder.
                var exit = t.GetMethods (System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).Single (m => m.Name.EndsWith ("ErrorExit"));
                // MethodInfo.Invoke wraps whatever the handler throws, so the inner exception
                // shows that the handler itself throws InvalidOperationException.
                var e = Assert.Throws<System.Reflection.TargetInvocationException> (() => exit.Invoke (null, new[] { Activator.CreateInstance (common) }));
                Assert.IsType<InvalidOperationException> (e.InnerException);
            }
        }
    }

    public class MistArrayTests
    {
        /// <summary>
        /// Each of the six fields before the pointer takes eight bytes, so it sits at 6 * 8 = 48:
        /// sizes at 0, 8 and 16, resolutions at 24, 32 and 40.
        /// </summary>
        private static IntPtr DataOf (IntPtr image)
        {
            // The array structure: three sizes, three resolutions, then the data pointer.
            return Marshal.ReadIntPtr (image, 48);
        }

        [Fact]
        public void CreatesInThreeForms ()
        {
            using (var empty = new MistArray ())
            using (var sized = new MistArrayF (4, 3, 2))
            using (var spaced = new MistArrayD (4, 3, 0, 0.5, 0.25, 2.0)) {
                // The parameterless form allocates no pixel data.
                Assert.Equal (IntPtr.Zero, DataOf (empty.Image));
                Assert.Equal (new long[] { 4, 3, 2 }, new[] { 0, 8, 16 }.Select (o => Marshal.ReadInt64 (sized.Image, o)));
                Assert.NotEqual (IntPtr.Zero, DataOf (sized.Image));
                // Offset 32 is the second resolution, 0.25, stored as the bits of a double.
                Assert.Equal (0.25, BitConverter.Int64BitsToDouble (Marshal.ReadInt64 (spaced.Image, 32)));
                // Even with a third size of 0 the array gets a data pointer.
                Assert.NotEqual (IntPtr.Zero, DataOf (spaced.Image));
                Assert.Equal (typeof (short), empty.ValueType);
                Assert.Equal (typeof (float), sized.ValueType);
                Assert.Equal (typeof (double), spaced.ValueType);
            }
        }

        [Fact]
        public void CloneCopiesTheDataAndTheAnnotations ()
        {
            using (var a = new MistArray (2, 2, 1))
            using (var f = new MistArrayF (2, 1, 1))
            using (var d = new MistArrayD (1, 1, 1)) {
                // Offset 6 is the fourth short of the 2 by 2 array, offset 4 the second float,
                // here written as the int bits 99, and the double array's only element gets the
                // raw bits 77.
                Marshal.WriteInt16 (DataOf (a.Image), 6, 1234);
                Marshal.WriteInt32 (DataOf (f.Image), 4, 99);
                Marshal.WriteInt64 (DataOf (d.Image), 0, 77);
                a["note"] = "first";
                a.Visible = false;
                // The clones are outside the using block, so they are disposed by hand at the end.
                var ca = (MistArray) a.Clone ();
                var cf = (MistArrayF) f.Clone ();
                var cd = (MistArrayD) d.Clone ();
                // A clone owns a separate data block that holds the same bytes.
                Assert.NotEqual (DataOf (a.Image), DataOf (ca.Image));
                Assert.Equal (1234, Marshal.ReadInt16 (DataOf (ca.Image), 6));
                Assert.Equal (99, Marshal.ReadInt32 (DataOf (cf.Image), 4));
                Assert.Equal (77, Marshal.ReadInt64 (DataOf (cd.Image), 0));
                Assert.Equal ("first", ca["note"]);
                Assert.False (ca.Visible);
                // The annotations are copied, not shared: changing the clone's note leaves the
                // original's as it was.
                ca["note"] = "second";
                Assert.Equal ("first", a["note"]);
                ca.Dispose ();
                cf.Dispose ();
                cd.Dispose ();
            }
        }

        [Fact]
        public void SwapAndDispose ()
        {
            var a = new MistArray (2, 2, 1);
            var b = new MistArray ();
            IntPtr image = a.Image;
            a["note"] = "a";
            // Swap exchanges the native image and the annotations: b takes a's pointer and note,
            // and a gets b's empty state.
            a.Swap (b);
            Assert.Equal (image, b.Image);
            Assert.Equal ("a", b["note"]);
            Assert.Null (a["note"]);
            b.Dispose ();
            // Dispose zeroes the pointer, and a second call returns without error.
            Assert.Equal (IntPtr.Zero, b.Image);
            b.Dispose ();
            a.Dispose ();
        }
    }
}
