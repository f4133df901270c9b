//==========================================================================
// The native layer of Mist: blocks of unmanaged memory from Marshal.AllocHGlobal that Mist.cs
// reaches through pointers, the array structures, the DICOM tag container and the DICOM image
// information.
//==========================================================================
using System;
using System.Runtime.InteropServices;

namespace mist
{
    /// <summary>
    /// The array of Mist::MistArray (short): three sizes, three resolutions and the data.
    /// </summary>
    internal unsafe struct short_array
    {
        internal ulong size1, size2, size3;
        internal double reso1, reso2, reso3;
        internal void* data;
    }

    /// <summary>
    /// The array of Mist::MistArrayF (float), laid out as mist::short_array.
    /// </summary>
    internal unsafe struct float_array
    {
        internal ulong size1, size2, size3;
        internal double reso1, reso2, reso3;
        internal void* data;
    }

    /// <summary>
    /// The array of Mist::MistArrayD (double), laid out as mist::short_array.
    /// </summary>
    internal unsafe struct double_array
    {
        internal ulong size1, size2, size3;
        internal double reso1, reso2, reso3;
        internal void* data;
    }
}

namespace std
{
    /// <summary>
    /// The map of DICOM elements: a GCHandle of the managed mist::dicom::dicom_element_map.
    /// </summary>
    internal struct map
    {
        internal IntPtr elements;
    }
}

namespace mist.dicom
{
    /// <summary>
    /// The DICOM tag container, which is the map of its elements.
    /// </summary>
    internal struct dicom_tag_container
    {
        internal std.map map;
    }

    /// <summary>
    /// The DICOM image information. The compression code comes first: 0 none, 1 JPEG,
    /// 2 JPEG-LS, 3 JPEG 2000, 4 other.
    /// </summary>
    internal struct dicom_info
    {
        internal int compression;
        internal int rows;
        internal int columns;
        internal int number_of_frames;
        internal int bits_allocated;
        internal int bits_stored;
        internal int high_bit;
        internal int pixel_representation;
        internal int samples_per_pixel;
        internal bool monochrome1;
        internal double rescale_slope;
        internal double rescale_intercept;
        internal double window_center;
        internal double window_width;
        internal double pixel_spacing_x;
        internal double pixel_spacing_y;
    }
}

internal static unsafe class Native
{
    /// <summary>
    /// A zeroed block of nbytes bytes.
    /// </summary>
    internal static void* @new (long nbytes)
    {
        byte* p = (byte*) Marshal.AllocHGlobal (new IntPtr (nbytes));
        for (long i = 0; i < nbytes; i++) {
            p[i] = 0;
        }
        return p;
    }

    internal static void delete (void* p)
    {
        Marshal.FreeHGlobal (new IntPtr (p));
    }

    #region arrays

    private static void* create_array (void* block, ulong s1, ulong s2, ulong s3, double r1, double r2, double r3, int element_size)
    {
        // The three array structures share one layout, so mist::short_array stands for all of
        // them. A depth of 0 is a two-dimensioned array.
        mist.short_array* a = (mist.short_array*) block;
        a->size1 = s1;
        a->size2 = s2;
        a->size3 = s3;
        a->reso1 = r1;
        a->reso2 = r2;
        a->reso3 = r3;
        long nbytes = array_bytes (block, element_size);
        a->data = nbytes > 0 ? @new (nbytes) : null;
        return block;
    }

    internal static long array_bytes (void* block, int element_size)
    {
        mist.short_array* a = (mist.short_array*) block;
        return (long) (a->size1 * a->size2 * (a->size3 == 0 ? 1 : a->size3)) * element_size;
    }

    internal static void copy_array (void* dst, void* src, int element_size)
    {
        long nbytes = array_bytes (src, element_size);
        if (nbytes > 0) {
            Buffer.MemoryCopy (((mist.short_array*) src)->data, ((mist.short_array*) dst)->data, nbytes, nbytes);
        }
    }

    /// <summary>
    /// Frees the data and the block of an array.
    /// </summary>
    internal static void release_array (void* block)
    {
        mist.short_array* a = (mist.short_array*) block;
        if (a->data != null) {
            delete (a->data);
        }
        delete (block);
    }

    internal static mist.short_array* create_short_array (mist.short_array* a)
    {
        return (mist.short_array*) create_array (a, 0, 0, 0, 1, 1, 1, sizeof (short));
    }

    internal static mist.short_array* create_short_array (mist.short_array* a, ulong s1, ulong s2, ulong s3)
    {
        return (mist.short_array*) create_array (a, s1, s2, s3, 1, 1, 1, sizeof (short));
    }

    internal static mist.short_array* create_short_array (mist.short_array* a, ulong s1, ulong s2, ulong s3, double r1, double r2, double r3)
    {
        return (mist.short_array*) create_array (a, s1, s2, s3, r1, r2, r3, sizeof (short));
    }

    internal static mist.float_array* create_float_array (mist.float_array* a)
    {
        return (mist.float_array*) create_array (a, 0, 0, 0, 1, 1, 1, sizeof (float));
    }

    internal static mist.float_array* create_float_array (mist.float_array* a, ulong s1, ulong s2, ulong s3)
    {
        return (mist.float_array*) create_array (a, s1, s2, s3, 1, 1, 1, sizeof (float));
    }

    internal static mist.float_array* create_float_array (mist.float_array* a, ulong s1, ulong s2, ulong s3, double r1, double r2, double r3)
    {
        return (mist.float_array*) create_array (a, s1, s2, s3, r1, r2, r3, sizeof (float));
    }

    internal static mist.double_array* create_double_array (mist.double_array* a)
    {
        return (mist.double_array*) create_array (a, 0, 0, 0, 1, 1, 1, sizeof (double));
    }

    internal static mist.double_array* create_double_array (mist.double_array* a, ulong s1, ulong s2, ulong s3)
    {
        return (mist.double_array*) create_array (a, s1, s2, s3, 1, 1, 1, sizeof (double));
    }

    internal static mist.double_array* create_double_array (mist.double_array* a, ulong s1, ulong s2, ulong s3, double r1, double r2, double r3)
    {
        return (mist.double_array*) create_array (a, s1, s2, s3, r1, r2, r3, sizeof (double));
    }

    #endregion

    #region dicom

    /// <summary>
    /// The managed map of a tag container, made on first use.
    /// </summary>
    internal static mist.dicom.dicom_element_map map_of (std.map* m)
    {
        if (m->elements == IntPtr.Zero) {
            m->elements = GCHandle.ToIntPtr (GCHandle.Alloc (new mist.dicom.dicom_element_map ()));
        }
        return (mist.dicom.dicom_element_map) GCHandle.FromIntPtr (m->elements).Target;
    }

    /// <summary>
    /// Releases the elements of a tag container.
    /// </summary>
    internal static void release_elements (std.map* m)
    {
        if (m->elements != IntPtr.Zero) {
            GCHandle.FromIntPtr (m->elements).Free ();
            m->elements = IntPtr.Zero;
        }
    }

    /// <summary>
    /// Copies the elements of src into dst.
    /// </summary>
    internal static void copy_elements (std.map* dst, std.map* src)
    {
        mist.dicom.dicom_element_map to = map_of (dst);
        mist.dicom.dicom_element_map from = map_of (src);
        to.Clear ();
        to.transfer_syntax = from.transfer_syntax;
        foreach (mist.dicom.dicom_element e in from.Values) {
            to.Add (e.key, e.clone ());
        }
    }

    internal static void release_info (mist.dicom.dicom_info* info)
    {
        *info = new mist.dicom.dicom_info ();
    }

    internal static void copy_info (mist.dicom.dicom_info* dst, mist.dicom.dicom_info* src)
    {
        *dst = *src;
    }

    /// <summary>
    /// Fills the image information from the tags. It returns false when the tags do not
    /// describe an image.
    /// </summary>
    internal static bool update_info (mist.dicom.dicom_tag_container* dicm, mist.dicom.dicom_info* info)
    {
        mist.dicom.dicom_element_map map = map_of (&dicm->map);
        string syntax = map.text (0x0002, 0x0010) ?? map.transfer_syntax;
        info->compression = mist.dicom.dicom_element_map.compression_of (syntax);
        info->rows = (int) map.number (0x0028, 0x0010, 0, 0);
        info->columns = (int) map.number (0x0028, 0x0011, 0, 0);
        info->number_of_frames = (int) map.number (0x0028, 0x0008, 0, 1);
        info->bits_allocated = (int) map.number (0x0028, 0x0100, 0, 0);
        info->bits_stored = (int) map.number (0x0028, 0x0101, 0, info->bits_allocated);
        info->high_bit = (int) map.number (0x0028, 0x0102, 0, info->bits_stored - 1);
        info->pixel_representation = (int) map.number (0x0028, 0x0103, 0, 0);
        info->samples_per_pixel = (int) map.number (0x0028, 0x0002, 0, 1);
        info->monochrome1 = map.text (0x0028, 0x0004) == "MONOCHROME1";
        info->rescale_slope = map.number (0x0028, 0x1053, 0, 1);
        info->rescale_intercept = map.number (0x0028, 0x1052, 0, 0);
        info->window_center = map.number (0x0028, 0x1050, 0, 0);
        info->window_width = map.number (0x0028, 0x1051, 0, 0);
        info->pixel_spacing_y = map.number (0x0028, 0x0030, 0, 1);
        info->pixel_spacing_x = map.number (0x0028, 0x0030, 1, 1);
        return info->rows > 0 && info->columns > 0 && info->bits_allocated > 0;
    }

    #endregion
}
