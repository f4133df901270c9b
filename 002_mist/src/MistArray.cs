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
                mist.lw* a = (mist.lw*) image_;
                long num = (long) (a->size1 * a->size2 * a->size3) * sizeof (short);
                if (num > 0) {
                    GC.RemoveMemoryPressure (num);
                }
                Module1.release_array (image_);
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
            mist.lw* a = (mist.lw*) image_;
            var m = new MistArray ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Module1.copy_array (m.image_, image_, sizeof (short));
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
                mist.lz* a = (mist.lz*) image_;
                long num = (long) (a->size1 * a->size2 * a->size3) * sizeof (float);
                if (num > 0) {
                    GC.RemoveMemoryPressure (num);
                }
                Module1.release_array (image_);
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
            mist.lz* a = (mist.lz*) image_;
            var m = new MistArrayF ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Module1.copy_array (m.image_, image_, sizeof (float));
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
                mist.mc* a = (mist.mc*) image_;
                long num = (long) (a->size1 * a->size2 * a->size3) * sizeof (double);
                if (num > 0) {
                    GC.RemoveMemoryPressure (num);
                }
                Module1.release_array (image_);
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
            mist.mc* a = (mist.mc*) image_;
            var m = new MistArrayD ((int) a->size1, (int) a->size2, (int) a->size3, a->reso1, a->reso2, a->reso3);
            Module1.copy_array (m.image_, image_, sizeof (double));
            m.table_ = (System.Collections.Hashtable) table_.Clone ();
            m.bEnabled = bEnabled;
            m.bVisible = bVisible;
            return m;
        }
    }
}
