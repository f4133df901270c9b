using System;

namespace mist.dicom
{
    /// <summary>
    /// The pixel values of the image of a data set: stored values unpacked or decoded, then made
    /// modality values with the rescale slope and intercept.
    /// </summary>
    internal static unsafe class dicom_pixels
    {
        /// <summary>
        /// The modality values of at most the first frames of the image, or null where there is
        /// no grey image, or its pixel data is in a compression that is not decoded.
        /// </summary>
        internal static double[] modality_values (dicom_element_map map, dicom_info* info, int frames)
        {
            dicom_element e = map.find (0x7FE0, 0x0010);
            int count = info->rows * info->columns;
            int bytes = info->bits_allocated / 8;
            if (e == null || count <= 0 || info->samples_per_pixel != 1 || (bytes != 1 && bytes != 2 && bytes != 4)) {
                return null;
            }
            frames = Math.Min (frames, Math.Max (info->number_of_frames, 1));
            long[] raw;
            if (info->compression == 0 && !e.undefined_length) {
                frames = Math.Min (frames, e.value.Length / (count * bytes));
                if (frames == 0) {
                    return null;
                }
                raw = new long[count * frames];
                bool big_endian = map.big_endian_of (e.group);
                // In big endian, OW swaps the bytes of each word, also for 8-bit pixels.
                int swap = big_endian && bytes == 1 && e.vr == "OW" ? 1 : 0;
                for (int i = 0; i < raw.Length; i++) {
                    long v = 0;
                    for (int b = 0; b < bytes; b++) {
                        v |= (long) e.value[(i * bytes + (big_endian ? b : bytes - 1 - b)) ^ swap] << (8 * (bytes - 1 - b));
                    }
                    raw[i] = v >> (info->high_bit + 1 - info->bits_stored);
                }
            } else if (info->compression == 1) {
                raw = jpeg_lossless.decode_frames (e.value, count, frames);
                if (raw == null) {
                    return null;
                }
            } else {
                return null;
            }
            long mask = (1L << info->bits_stored) - 1;
            long sign = 1L << (info->bits_stored - 1);
            var values = new double[raw.Length];
            for (int i = 0; i < raw.Length; i++) {
                long v = raw[i] & mask;
                if (info->pixel_representation == 1 && (v & sign) != 0) {
                    v -= mask + 1;
                }
                values[i] = v * info->rescale_slope + info->rescale_intercept;
            }
            return values;
        }
    }
}
