/*
 * Packs DICOM tag numbers, splits them back apart, and widens 32- and 16-bit lengths to long,
 * turning the all-ones value into -1.
 */
namespace mist.dicom
{
    internal static class dicom_tag_helpers
    {
        internal static uint undefined_length()
        {
            return uint.MaxValue;
        }

        internal static ushort undefined_length_16()
        {
            return ushort.MaxValue;
        }

        /// <summary>
        /// The group fills the high 16 bits and the element the low 16 bits, so XOR acts as OR
        /// here. For example, 0x0008 and 0x0016 give 0x00080016.
        /// </summary>
        internal static uint make_group_element(ushort group, ushort element)
        {
            return (uint)group << 16 ^ element;
        }

        internal static ushort group_of(uint group_element)
        {
            return (ushort)(group_element >> 16);
        }

        internal static ushort element_of(uint group_element)
        {
            return (ushort)group_element;
        }

        /// <summary>
        /// Values below uint.MaxValue pass through unchanged, while undefined_length's value
        /// becomes -1, so a negative result marks an undefined length.
        /// </summary>
        internal static long length_to_long(uint nbytes)
        {
            if (nbytes == uint.MaxValue)
            {
                return -1L;
            }
            return nbytes;
        }

        internal static long length_to_long(ushort nbytes)
        {
            if (nbytes == ushort.MaxValue)
            {
                return -1L;
            }
            return nbytes;
        }
    }
}
