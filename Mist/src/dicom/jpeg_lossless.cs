/*
 * Extracts JPEG lossless frames from DICOM encapsulated pixel data and reconstructs their samples.
 * decode_frames joins the fragments into one buffer and decodes the frames in turn from one shared
 * reader, so each frame's decode resumes where the last stopped and searches forward for the next
 * SOI. decode parses marker segments up to SOS and hands the entropy-coded data to scan, which
 * reads Huffman-coded differences bit by bit and adds them to predicted samples. Unsupported
 * streams return false, and reader errors throw EndOfStreamException or InvalidDataException; both
 * give a null result.
 */
using System;
using System.IO;

namespace mist.dicom
{
    /// <summary>
    /// Decodes JPEG Lossless, Non-Hierarchical, First-Order Prediction (Process 14, Selection
    /// Value 1) streams of one component, 2 to 16 bits, as the encapsulated pixel data of
    /// transfer syntaxes 1.2.840.10008.1.2.4.70 and 1.2.840.10008.1.2.4.57 hold them.
    /// </summary>
    internal static class jpeg_lossless
    {
        /// <summary>
        /// The samples of the first frames, from the fragments that follow the basic offset
        /// table; null where a stream ends early or is not of this process.
        /// </summary>
        internal static long[] decode_frames (byte[] encapsulated, int count, int frames)
        {
            var joined = new MemoryStream ();
            int pos = 0;
            // Each item header is the tag as two little-endian 16-bit halves and a 32-bit length,
            // so an (FFFE,E000) item gives the key 0xFFFEE000. Any other tag, such as a sequence
            // delimiter, or a negative length or a length past the end stops the walk.
            for (int n = 0; pos + 8 <= encapsulated.Length; n++) {
                uint key = (uint) BitConverter.ToUInt16 (encapsulated, pos) << 16 | BitConverter.ToUInt16 (encapsulated, pos + 2);
                int length = BitConverter.ToInt32 (encapsulated, pos + 4);
                pos += 8;
                if (key != 0xFFFEE000 || length < 0 || pos + length > encapsulated.Length) {
                    break;
                }
                // The first item is not decoded; frames are found by scanning for SOI instead,
                // which also lets one frame span several fragments.
                if (n > 0) {
                    joined.Write (encapsulated, pos, length);
                }
                pos += length;
            }
            var stream = new reader { data = joined.ToArray () };
            var samples = new long[count * frames];
            try {
                for (int f = 0; f < frames; f++) {
                    if (!decode (stream, samples, f * count, count)) {
                        return null;
                    }
                }
                return samples;
            } catch (EndOfStreamException) {
            } catch (InvalidDataException) {
            }
            return null;
        }

        private sealed class reader
        {
            /// <summary>
            /// pos is shared by byte and bit reads; bits holds the byte being read bit by bit and
            /// nbits how many of its bits remain.
            /// </summary>
            internal byte[] data;
            internal int pos;
            private int bits;
            private int nbits;

            internal byte next ()
            {
                if (pos >= data.Length) {
                    throw new EndOfStreamException ();
                }
                return data[pos++];
            }

            internal int u16 ()
            {
                return next () << 8 | next ();
            }

            /// <summary>
            /// The next bit of entropy-coded data; a stuffed zero after 0xFF is dropped, and a
            /// marker there means the data ended early.
            /// </summary>
            internal int bit ()
            {
                if (nbits == 0) {
                    bits = next ();
                    if (bits == 0xFF && next () != 0) {
                        throw new InvalidDataException ();
                    }
                    nbits = 8;
                }
                // Bits come most significant first: 0xA0 gives 1, 0, 1, 0, 0, 0, 0, 0.
                return bits >> --nbits & 1;
            }

            internal int receive (int n)
            {
                int v = 0;
                for (int i = 0; i < n; i++) {
                    v = v << 1 | bit ();
                }
                return v;
            }

            internal void align ()
            {
                // Drops the bits left in the current byte so the next bit read starts at pos; pos
                // itself does not move back.
                nbits = 0;
            }

            /// <summary>
            /// Skips the bits left in the byte and the restart marker that follows.
            /// </summary>
            internal void restart ()
            {
                align ();
                // The mask accepts all eight restart markers, 0xFFD0 to 0xFFD7, without checking
                // their sequence.
                if (next () != 0xFF || (next () & 0xF8) != 0xD0) {
                    throw new InvalidDataException ();
                }
            }
        }

        /// <summary>
        /// A Huffman table of DHT, in the decoding form of ITU T.81 F.2.2.3.
        /// </summary>
        private sealed class huffman
        {
            private readonly int[] maxcode = new int[18];
            private readonly int[] valptr = new int[17];
            private readonly int[] mincode = new int[17];
            private readonly byte[] values;

            internal huffman (int[] counts, byte[] values)
            {
                this.values = values;
                // Canonical codes: those of one length are consecutive, and each next length
                // starts at the previous end doubled. Example: no 1-bit codes and counts[2] = 3
                // give codes 00, 01 and 10, with mincode[2] = 0, maxcode[2] = 2 and valptr[2] = 0.
                int code = 0;
                int k = 0;
                for (int l = 1; l <= 16; l++) {
                    valptr[l] = k;
                    mincode[l] = code;
                    code += counts[l];
                    k += counts[l];
                    // -1 marks a length with no codes, so decode always reads on past it.
                    maxcode[l] = counts[l] > 0 ? code - 1 : -1;
                    code <<= 1;
                }
                maxcode[17] = int.MaxValue;
            }

            internal int decode (reader r)
            {
                int code = r.bit ();
                int l = 1;
                // Example with the table above: bits 1 then 0 give code 1 > maxcode[1] = -1, then
                // code 2 at length 2, within maxcode[2], which selects values[0 + 2 - 0].
                while (code > maxcode[l]) {
                    code = code << 1 | r.bit ();
                    if (++l > 16) {
                        throw new InvalidDataException ();
                    }
                }
                return values[valptr[l] + code - mincode[l]];
            }
        }

        /// <summary>
        /// Decodes the next stream, from its SOI to its EOI, into count samples at offset.
        /// </summary>
        private static bool decode (reader r, long[] samples, int offset, int count)
        {
            int previous = 0;
            int b;
            // Bytes before an SOI (0xFF 0xD8), such as the tail of the previous frame, are
            // skipped.
            while (!((b = r.next ()) == 0xD8 && previous == 0xFF)) {
                previous = b;
            }
            var tables = new huffman[4];
            int precision = 0;
            int width = 0;
            int restart_interval = 0;
            while (true) {
                if (r.next () != 0xFF) {
                    throw new InvalidDataException ();
                }
                int marker = r.next ();
                // A run of 0xFF fill bytes: step back so the second 0xFF is read as the marker
                // prefix.
                if (marker == 0xFF) {
                    r.pos--;
                    continue;
                }
                // The segment length counts its own two bytes, so end lands just past the segment;
                // r.pos = end below skips the fields a case leaves unread.
                int end = r.pos + r.u16 ();
                switch (marker) {
                    case 0xC3:
                        // SOF3: precision, lines, samples a line and one component.
                        precision = r.next ();
                        int lines = r.u16 ();
                        width = r.u16 ();
                        // The frame must hold exactly count samples, e.g. 512 lines of 512 for
                        // count 262144, in one component.
                        if (lines * width != count || r.next () != 1) {
                            return false;
                        }
                        break;
                    case 0xC4:
                        while (r.pos < end) {
                            int th = r.next () & 0x0F;
                            var counts = new int[17];
                            int total = 0;
                            for (int l = 1; l <= 16; l++) {
                                total += counts[l] = r.next ();
                            }
                            var values = new byte[total];
                            for (int i = 0; i < total; i++) {
                                values[i] = r.next ();
                            }
                            // The low nibble picks the slot; the table class in the upper nibble
                            // is not used, and a later table for the same slot replaces the
                            // earlier one.
                            tables[th & 3] = new huffman (counts, values);
                        }
                        break;
                    case 0xDD:
                        // scan counts this interval in samples.
                        restart_interval = r.u16 ();
                        break;
                    case 0xDA:
                        // SOS: one component, predictor (Ss) 1, point transform (Al).
                        if (precision == 0 || r.next () != 1) {
                            return false;
                        }
                        // Skips the component selector; precision 0 in the check above means no
                        // SOF3 came before the SOS.
                        r.next ();
                        huffman table = tables[r.next () >> 4 & 3];
                        int predictor = r.next ();
                        r.next ();
                        int point_transform = r.next () & 0x0F;
                        if (table == null || predictor != 1) {
                            return false;
                        }
                        scan (r, table, samples, offset, count, width, precision, point_transform, restart_interval);
                        // The frame ends after its scan; the EOI and anything after it are passed
                        // over by the next frame's SOI search.
                        return true;
                    default:
                        // Another process of the SOF markers is not decoded.
                        if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC) {
                            return false;
                        }
                        break;
                }
                r.pos = end;
            }
        }

        private static void scan (reader r, huffman table, long[] samples, int offset, int count, int width, int precision, int point_transform, int restart_interval)
        {
            // first is the index of the first sample of the current restart interval.
            int first = 0;
            r.align ();
            for (int i = 0; i < count; i++) {
                if (restart_interval > 0 && i > 0 && i % restart_interval == 0) {
                    r.restart ();
                    first = i;
                }
                long prediction;
                if (i == first) {
                    // At an interval start: e.g. 1 << 15 = 32768 for 16 bits with no point
                    // transform, or 1 << 11 = 2048 for 12 bits.
                    prediction = 1L << (precision - point_transform - 1);
                } else if (i - first < width || i % width != 0) {
                    // The first line of an interval and every later sample take the left one.
                    prediction = samples[offset + i - 1] >> point_transform;
                } else {
                    // The first sample of a later line takes the one above it.
                    prediction = samples[offset + i - width] >> point_transform;
                }
                int ssss = table.decode (r);
                // Category 16 reads no extra bits and means a difference of 32768.
                int diff = ssss == 16 ? 32768 : r.receive (ssss);
                if (ssss > 0 && ssss < 16 && diff < 1 << (ssss - 1)) {
                    // Values below half the category range are negative: for ssss = 3, bits 010
                    // give 2 - 8 + 1 = -5, while 101 stays 5.
                    diff += (-1 << ssss) + 1;
                }
                // Reconstruction is modulo 2^16, so 32768 + 32768 wraps to 0, and the stored
                // sample is shifted back up by the point transform.
                samples[offset + i] = ((prediction + diff) & 0xFFFF) << point_transform;
            }
        }
    }
}
