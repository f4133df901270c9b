using System;

namespace Mist
{
    unsafe public sealed partial class MistArray
    {
        /// <summary>
        /// Frees the data and the block of the image. A second call finds null and does nothing.
        /// </summary>
        private void ReleaseImage ()
        {
            if (image_ != null) {
                // The same size as the constructor gave GC.AddMemoryPressure.
                mist.short_array* a = (mist.short_array*) image_;
                long bytes = (long) (a->size1 * a->size2 * a->size3) * sizeof (short);
                if (bytes > 0) {
                    GC.RemoveMemoryPressure (bytes);
                }
                Native.release_array (image_);
                image_ = null;
            }
        }

        /// <summary>
        /// The deep copy method: a new array with a copy of the data and of the annotation table.
        /// </summary>
        /// <remarks>
        /// The return value must be cast by a programmer as follows.<br />
        /// MistArray m = (MistArray) data.Clone() ;
        /// </remarks>
        public object Clone ()
        {
            mist.short_array* a = (mist.short_array*) image_;
            var m = new MistArray ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Native.copy_array (m.image_, image_, sizeof (short));
            m.table_ = (System.Collections.Hashtable) table_.Clone ();
            m.bEnabled = bEnabled;
            m.bVisible = bVisible;
            return m;
        }
    }

    unsafe public sealed partial class MistArrayF
    {
        /// <summary>
        /// Frees the data and the block of the image. A second call finds null and does nothing.
        /// </summary>
        private void ReleaseImage ()
        {
            if (image_ != null) {
                // The same size as the constructor gave GC.AddMemoryPressure.
                mist.float_array* a = (mist.float_array*) image_;
                long bytes = (long) (a->size1 * a->size2 * a->size3) * sizeof (float);
                if (bytes > 0) {
                    GC.RemoveMemoryPressure (bytes);
                }
                Native.release_array (image_);
                image_ = null;
            }
        }

        /// <summary>
        /// The deep copy method: a new array with a copy of the data and of the annotation table.
        /// </summary>
        /// <remarks>
        /// The return value must be cast by a programmer as follows.<br />
        /// MistArrayF m = (MistArrayF) data.Clone() ;
        /// </remarks>
        public object Clone ()
        {
            mist.float_array* a = (mist.float_array*) image_;
            var m = new MistArrayF ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Native.copy_array (m.image_, image_, sizeof (float));
            m.table_ = (System.Collections.Hashtable) table_.Clone ();
            m.bEnabled = bEnabled;
            m.bVisible = bVisible;
            return m;
        }
    }

    unsafe public sealed partial class MistArrayD
    {
        /// <summary>
        /// Frees the data and the block of the image. A second call finds null and does nothing.
        /// </summary>
        private void ReleaseImage ()
        {
            if (image_ != null) {
                // The same size as the constructor gave GC.AddMemoryPressure.
                mist.double_array* a = (mist.double_array*) image_;
                long bytes = (long) (a->size1 * a->size2 * a->size3) * sizeof (double);
                if (bytes > 0) {
                    GC.RemoveMemoryPressure (bytes);
                }
                Native.release_array (image_);
                image_ = null;
            }
        }

        /// <summary>
        /// The deep copy method: a new array with a copy of the data and of the annotation table.
        /// </summary>
        /// <remarks>
        /// The return value must be cast by a programmer as follows.<br />
        /// MistArrayD m = (MistArrayD) data.Clone() ;
        /// </remarks>
        public object Clone ()
        {
            mist.double_array* a = (mist.double_array*) image_;
            var m = new MistArrayD ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Native.copy_array (m.image_, image_, sizeof (double));
            m.table_ = (System.Collections.Hashtable) table_.Clone ();
            m.bEnabled = bEnabled;
            m.bVisible = bVisible;
            return m;
        }
    }
}
