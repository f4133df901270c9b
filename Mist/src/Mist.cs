//==========================================================================
// Mist<br>
// ----------------------------------------------------
// Mist namespace provides methods for medical imaging processing and displaying.<br>
//
// [DICOM Module] <br>
// Mist provides some methods to treat the medical image data written in DICOM (Digital Imaging Communications in Medicine) format such as reading and writing the image and header data,
// handling and modifying the header tags. The header tags can be managed by an instance of Mist::DICOMTAG class.
//
// An instance of Mist::DICOM class describes as follows. <br>
// DICOM image = DICOM::FromFile (filename);<br>
// where filename is DICOM file name including the folder path.
//
// JPEG Lossless,Non-Hierarchical, First-Order Prediction (Process 14 [Selection Value 1]) transfer syntax image file may be read.
//
// [DISPLAY Module]
// Mist provides some methods to display the image in Control including the functions loading and saving in Bitmap and Graphics classes.
// http://msdn.microsoft.com/en-us/library/3s9ada10(v=VS.80) http://msdn.microsoft.com/en-us/library/system.drawing.graphics(v=VS.80).aspx
//==========================================================================
using System;
using System.Runtime.InteropServices;

namespace Mist{

    internal sealed class NamespaceDoc{
    }

    #region mist array class

    /// <summary>
    /// <para>The Mist::MistArray class is Mist array class using (unsigned int16) format type.</para>
    /// The array pixel value range is from 0 to 65535.
    /// The array is composed of three-dimensioned data which is width, height and depth.
    /// If the depth value is zero, the data is recognized to two-dimensioned data which is width and height.
    /// This class has some methods to handle the imaging processings such as reading and writing medical images.
    /// </summary>
    /// <remarks>
    /// <para>Mist::MistArray class can be managed some methods to operate and display the image data as well as Mist::MistArrayF class and Mist::MistArrayD class. <br />
    /// NOTE : If 2 or 3 dimensioned vector data such as mist::array<mist::vector3<>> type data is imported from the external C++ function, 
    /// the converted data is treated as 4 dimensioned data from Mist.NET classes mentioned above. 
    /// The data structure described 2, 3 and 4 dimensioned data must be used carefully.
    /// </para>
    /// </remarks>
    /// <exception cref="System.NullReferenceException">Thrown if argument object is null.</exception>
    unsafe public sealed partial class MistArray : ICloneable, IDisposable
    {
        protected void* image_;
        protected System.Collections.Hashtable table_;
        protected bool bEnabled;
        protected bool bVisible;

        #region constructor

        /// <summary>
        /// Constructs an instance of the Mist::MistArray class with depth, height and width.
        /// </summary>
        public MistArray (int num1, int num2, int num3, double r1, double r2, double r3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            // Byte size is the element count times the element size. For example 512 x 512 x 100
            // shorts gives 52,428,800 bytes.
            bytes = (long) num1 * num2 * num3 * sizeof (short);

            // GC.AddMemoryPressure rejects values that are not positive. The guard therefore skips
            // it for zero-sized or negative-dimension arrays.
            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            // A full collection runs on every sized construction before the native block is
            // requested. Constructing many arrays in a loop pays this cost each time.
            GC.Collect ();

            // The block is owned by this constructor until the call below returns. After that,
            // image_ holds the result.
            mist.short_array* block = (mist.short_array*) Native.@new (96);
            bool created = false;

            // created becomes true only when the call returns normally. If it throws, the finally
            // block deletes the raw block so it does not leak and the exception still propagates.
            try {

                if (block != null) {
                    image_ = Native.create_short_array (block, (ulong) num1, (ulong) num2, (ulong) num3, r1, r2, r3);
                    created = true;
                }else{
                    // A null block leaves image_ null. Image then reports IntPtr.Zero, and callers
                    // must check for that.
                    image_ = null;
                    created = true;
                }
            } finally {

                if (!created) {
                    Native.delete (block);
                }
            }

            // The annotation table is created last, so it exists only if the native part did not
            // throw.
            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the Mist::MistArray class with depth, height and width.
        /// </summary>
        public MistArray (int num1, int num2, int num3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            // Same size rule as the constructor with spacing. For example 256 x 256 x 1 shorts
            // gives 131,072 bytes.
            bytes = (long) num1 * num2 * num3 * sizeof (short);

            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            GC.Collect ();

            mist.short_array* block = (mist.short_array*) Native.@new (96);
            bool created = false;

            try {

                if (block != null) {
                    image_ = Native.create_short_array (block, (ulong) num1, (ulong) num2, (ulong) num3);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {

                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the zero-dimension Mist::MistArray class.
        /// </summary>
        public MistArray ()
        {
            bEnabled = true;
            bVisible = true;

            // The zero-dimension constructor adds no memory pressure and forces no collection.
            mist.short_array* block = (mist.short_array*) Native.@new (96);
            bool created = false;

            try {

                if (block != null) {
                    image_ = Native.create_short_array (block);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        private void DestroyImage ()
        {
            ReleaseImage ();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the pointer to the structure containing the opened data.
        /// </summary>
        public IntPtr Image
        {
            get{
                return new IntPtr (image_);
            }
        }

        /// <summary>
        /// The pixel value type of this class's data.
        /// </summary>
        public System.Type ValueType
        {
            get{
                return typeof (short);
            }
        }

        /// <summary>
        /// Gets the hash table that includes the comments on the image.
        /// </summary>
        public System.Collections.Hashtable Table
        {
            get{
                return table_;
            }
        }

        /// <summary>
        /// Gets whether the image is enabled or not.
        /// </summary>
        public bool Enabled
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bEnabled;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bEnabled = value;
            }
        }

        /// <summary>
        /// Gets whether the image is visible or not at the stage of image compiling.
        /// </summary>
        public bool Visible
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bVisible;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation object to the specified key.
        /// </summary>
        public object this [string key]
        {
            get{
                return (table_[key]);
            }
            set{
                table_[key] = (value); 
            }
        }

        #endregion public property

        #region public methods

        /// <summary>
        /// Swaps the image data and the annotation table with another array.
        /// </summary>
        /// <exception cref="System.NullReferenceException">Thrown if argument object is null.</exception>
        public void Swap (MistArray a)
        {
            System.Collections.Hashtable table;

            void* image;

            // Swapping moves ownership of the native image and the table together. Each object
            // later releases whatever it holds at that time. A null argument throws before
            // anything changes.
            image = image_;
            image_ = a.image_;
            a.image_ = image;
 
            table = table_;
            table_ = a.table_;
            a.table_ = table;
        }

        #endregion method

        #region Dispose pattern
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // Both paths release the image, so disposal frees native memory whether or not it is
            // called from Dispose().
            if (disposing) {
                ReleaseImage ();
            }else{
                ReleaseImage ();
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose ()
        {
            // SuppressFinalize follows the release, so the object is not queued for finalization
            // after its memory is gone.
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
    }

    #endregion array class

    #region float array class

    /// <summary>
    /// <para>The Mist::MistArrayF class is Mist array class using floating point format type.</para>
    /// The array is composed of three-dimensioned data which is width, height and depth.
    /// If the depth value is zero, the data is recognized to two-dimensioned data which is width and height.
    /// This class has some methods to handle the imaging processings such as reading and writing medical images.
    /// </summary>
    /// <remarks>
    /// <para>Mist::MistArrayF class can be managed some methods to operate and display the image data as well as Mist::MistArray class and Mist::MistArrayD class. <br />
    /// NOTE : If 2 or 3 dimensioned vector data such as mist::array<mist::vector3<>> type data is imported from the external C++ function, 
    /// the converted data is treated as 4 dimensioned data from Mist.NET classes mentioned above. 
    /// The data structure described 2, 3 and 4 dimensioned data must be used carefully.
    /// </para>
    /// </remarks>
    /// <exception cref="System.NullReferenceException">Thrown if argument object is null.</exception>
    unsafe public sealed partial class MistArrayF : ICloneable, IDisposable
    {
        protected void* image_;
        protected System.Collections.Hashtable table_;
        protected bool bEnabled;
        protected bool bVisible;

        #region constructor

        /// <summary>
        /// Constructs an instance of the Mist::MistArrayF class with depth, height and width.
        /// </summary>
        public MistArrayF (int num1, int num2, int num3, double r1, double r2, double r3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            // Element size is 4 bytes here. For example 512 x 512 x 100 floats gives 104,857,600
            // bytes.
            bytes = (long) num1 * num2 * num3 * sizeof (float);

            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            GC.Collect ();

            mist.float_array* block = (mist.float_array*) Native.@new (96);
            bool created = false;

            // Same ownership rule as MistArray: the block is deleted only when the call throws.
            try {

                if (block != null) {
                    image_ = Native.create_float_array (block, (ulong) num1, (ulong) num2, (ulong) num3, r1, r2, r3);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the Mist::MistArrayF class with depth, height and width.
        /// </summary>
        public MistArrayF (int num1, int num2, int num3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            bytes = (long) num1 * num2 * num3 * sizeof (float);

            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            GC.Collect ();

            mist.float_array* block = (mist.float_array*) Native.@new (96);
            bool created = false;


            try {

                if (block != null) {
                    image_ = Native.create_float_array (block, (ulong) num1, (ulong) num2, (ulong) num3);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {

                if (!created) {
                    Native.delete (block);
                }   
            }

            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the zero-dimension Mist::MistArrayF class.
        /// </summary>
        public MistArrayF ()
        {
            bEnabled = true;
            bVisible = true;

            mist.float_array* block = (mist.float_array*) Native.@new (96);
            bool created = false;

            try {

                if (block != null) {
                    image_ = Native.create_float_array (block);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        private void DestroyImage ()
        {
            ReleaseImage ();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the pointer to the structure containing the opened data.
	    /// </summary>
        public IntPtr Image
        {
            get{
                return new IntPtr (image_);
            }
        }

        /// <summary>
        /// The pixel value type of this class's data.
        /// </summary>
        public System.Type ValueType
        {
            get{
                return typeof (float);
            }
        }

        /// <summary>
        /// Gets the hash table that includes the comments on the image.
        /// </summary>
        public System.Collections.Hashtable Table
        {
            get{
                return table_;
            }
        }

        /// <summary>
        /// Gets whether the image is enabled or not.
        /// </summary>
        public bool Enabled
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bEnabled;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bEnabled = value;
            }
        }

        /// <summary>
        /// Gets whether the image is visible or not at the stage of image compiling.
        /// </summary>
        public bool Visible
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bVisible;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation object to the specified key.
        /// </summary>
        public object this[string key]
        {
            get {
                return (table_ [key]);
            }
            set {
                table_[key] = (value); 
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Swaps the image data and the annotation table with another array.
        /// </summary>
        public void Swap (MistArrayF a)
        {
            System.Collections.Hashtable table;

            void* image;

            // Same ownership exchange as MistArray.Swap. The native data is not copied.
            image = image_;
            image_ = a.image_;
            a.image_ = image;

            table = table_;
            table_ = a.table_;
            a.table_ = table;  
        }

        #endregion method

        #region Dispose pattern
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // Both paths release the image, so disposal frees native memory whether or not it is
            // called from Dispose().
            if (disposing) {
                ReleaseImage ();
            }else{
                ReleaseImage ();
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize(this);
        }
        #endregion
    }

    #endregion class

    #region double array class

    /// <summary>
    /// The Mist::MistArrayD class is Mist array class using double floating point format type.
    /// The array is composed of three-dimensioned data which is width, height and depth.
    /// If the depth value is zero, the data is recognized to two-dimensioned data which is width and height.
    /// This class has some methods to handle the imaging processings such as reading and writing medical images.
    /// </summary>
    /// <remarks>
    /// <para>Mist::MistArrayD class can be managed some methods to operate and display the image data as well as Mist::MistArray class and Mist::MistArrayF class.<br />
    /// NOTE : If 2 or 3 dimensioned vector data such as mist::array < mist::vector3<> > type data is imported from the external C++ function, 
    /// the converted data is treated as 4 dimensioned data from Mist.NET classes mentioned above. 
    /// The data structure described 2, 3 and 4 dimensioned data must be used carefully.
    /// </para>
    /// </remarks>
    /// <exception cref="System.NullReferenceException">Thrown if argument object is null.</exception>
    unsafe public sealed partial class MistArrayD : ICloneable, IDisposable
    {
        protected void* image_;
        protected System.Collections.Hashtable table_;
        protected bool bEnabled;
        protected bool bVisible;

        #region constructor

        /// <summary>
        /// Constructs an instance of the Mist::MistArrayD class with depth, height and width.
        /// </summary>
        public MistArrayD(int num1, int num2, int num3, double r1, double r2, double r3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            // Element size is 8 bytes here. For example 512 x 512 x 100 doubles gives 209,715,200
            // bytes.
            bytes = (long) num1 * num2 * num3 * sizeof (double);
            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            GC.Collect ();

            mist.double_array* block = (mist.double_array*) Native.@new (96);
            bool created = false;

            // Same ownership rule as MistArray: the block is deleted only when the call throws.
            try {

                if (block != null) {
                    image_ = Native.create_double_array (block, (ulong) num1, (ulong) num2, (ulong) num3, r1, r2, r3);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the Mist::MistArrayD class with depth, height and width.
        /// </summary>
        public MistArrayD (int num1, int num2, int num3)
        {
            bEnabled = true;
            bVisible = true;
            long bytes;

            bytes = (long) num1 * num2 * num3 * sizeof (double);

            if (bytes > 0) {
                GC.AddMemoryPressure (bytes);
            }

            GC.Collect ();

            mist.double_array* block = (mist.double_array*) Native.@new (96);
            bool created = false;

            try {

                if (block != null) {
                    image_ = Native.create_double_array (block, (ulong) num1, (ulong) num2, (ulong) num3);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        /// <summary>
        /// Constructs an instance of the zero-dimension Mist::MistArrayD class.
        /// </summary>
        public MistArrayD ()
        {
            bEnabled = true;
            bVisible = true;

            mist.double_array* block = (mist.double_array*) Native.@new (96);
            bool created = false;

            try {
                if (block != null) {
                    image_ = Native.create_double_array (block);
                    created = true;
                }else{
                    image_ = null;
                    created = true;
                }
            } finally {
                if (!created) {
                    Native.delete (block);
                }
            }

            table_ = new System.Collections.Hashtable ();
        }

        private void DestroyImage ()
        {
            ReleaseImage ();
        }

        #endregion

        #region public properties

        /// <summary>
        /// Gets the pointer to the structure containing the opened data.
	    /// </summary>
        public IntPtr Image
        {
            get{
                return new IntPtr (image_);
            }
        }

        /// <summary>
        /// The pixel value type of this class's data.
        /// </summary>
        public System.Type ValueType
        {
            get{
                return typeof (double);
            }
        }

        /// <summary>
        /// Gets the hash table that includes the comments on the image.
        /// </summary>
        public System.Collections.Hashtable Table
        {
            get{
                return table_;
            }
        }

        /// <summary>
        /// Gets whether the image is enabled or not.
        /// </summary>
        public bool Enabled
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bEnabled;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bEnabled = value;
            }
        }

        /// <summary>
        /// Gets whether the image is visible or not at the stage of image compiling.
        /// </summary>
        public bool Visible
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get{
                return bVisible;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set{
                bVisible = value;
            }
        }

        /// <summary>
        /// Gets or sets the annotation object to the specified key.
        /// </summary>
        public object this[string key]
        {
            get {
                return (table_ [key]);
            }
            set {
                table_[key] = (value); 
            }
        }

        #endregion

        #region public methods

        /// <summary>
        /// Swaps the image data and the annotation table with another array.
        /// </summary>
        public void Swap (MistArrayD a)
        {
            System.Collections.Hashtable table;

            void* image;

            // Same ownership exchange as MistArray.Swap. The native data is not copied.
            image = image_;
            image_ = a.image_;
            a.image_ = image;

            table = table_;
            table_ = a.table_;
            a.table_ = table;
        }

        #endregion method

        #region Dispose pattern
        [System.Runtime.ExceptionServices.HandleProcessCorruptedStateExceptions]
        protected void Dispose ([MarshalAs (UnmanagedType.U1)] bool disposing)
        {
            // Both paths release the image, so disposal frees native memory whether or not it is
            // called from Dispose().
            if (disposing) {
                ReleaseImage ();
            }else{
                ReleaseImage ();
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
    }
    #endregion class

    #region dicom

    /// <summary>
    /// The DICOM tag element of an DICOM image.
    /// </summary>
    /// <remarks>
    /// <para>This Class describes the DICOM tag element such as group number, element number, VR (Value Representation), value and comments. <br />
    /// The VR describes the attribution of each tag.<br />
    /// AE: Application Entity, AS: Age String, AT: Attribute Tag, CS: Code String, DA: Date, DS: Decimal String, DT: Date Time, FD: Floating Point Double, FL: Floating Point Single,
    /// IS: Integer String, LO: Long String, LT: Long Text, OB: Other Byte String, OD: other Double String, OF: Other Float String, OW: Other Word String, PN: Person Name, SH: Short String,
    /// SL: Signed Long, SQ: Sequence of Items, SS: Signed Short, ST: Short Text, TM: Time, UI: Unique Identifier, UL: Unsigned Long, UN: Unknown, US: Unsigned Short, UT: Unlimited Text.<br />
    /// See "PS3.5-1999 Table 6.2-1 DICOM VALUE REPRESENTATIONS" for more infomation.
    /// </para>
    /// </remarks>
    public class DICOMTAG : ICloneable, System.Collections.IComparer, IComparable
    {

        private ushort group_;
        private ushort element_;
        private string vr_;
        private string value_;
        private string comment_;
        private bool enabled_;

        /// <summary>
        ///  Constructs an instance of the Mist::DICOMTAG class contructed from group number, element number, VR (Value Representation), value and comments using string type.
        /// </summary>
        /// <param name="gr">The group number is a tag in a DICOM image, the group number means the category of tag.</param>
        /// <param name="el">The element number is also another tag in a DICOM image, the element number means the ordering in each group.</param>
        /// <param name="vr">The VR (Value Representation) is the type value of the attribute.</param>
        /// <param name="val">The attribution of the tag inserted in the image, the value is written in string.</param>
        /// <param name="comment">The comment is the note of that attribution written in the tag.</param>
        public DICOMTAG (ushort gr, ushort el, string vr, string val, string comment)
        {
            group_ = gr;
            element_ = el;
            vr_ = vr;
            value_ = val;
            comment_ = comment;
            enabled_ = true;
        }

        /// <summary>
        /// Constructs an instance of the Mist::DICOMTAG class contructed from group number, element number, VR (Value Representation), value and comments using string type and enabled flag.
        /// </summary>
        /// <param name="gr">The group number is a tag in a DICOM image, the group number means the category of tag.</param>
        /// <param name="el">The element number is also another tag in a DICOM image, the element number means the ordering in each group.</param>
        /// <param name="vr">The VR (Value Representation) is the type value of the attribute.</param>
        /// <param name="val">The attribution of the tag inserted in the image, the value is written in string.</param>
        /// <param name="comment">The comment is the note of that attribution written in the tag.</param>
        /// <param name="enable">If the enable flag is false, the tag attribution is disabled. If the enable flag is true, the tag attribution is enabled.</param>
        public DICOMTAG (ushort gr, ushort el, string vr, string val, string comment, [MarshalAs (UnmanagedType.U1)] bool enable)
        {
            group_ = gr;
            element_ = el;
            vr_ = vr;
            value_ = val;
            comment_ = comment;
            enabled_ = enable;
        }

        /// <summary>
        /// Gets the key of the DICOM tag.
        /// </summary>
        /// <remarks>
        /// The key consists of 32-bit unsigned integer. The upper 16-bit means the group number and the lower 16-bit means the element number.<br />
        /// The key is also the key number of standard C++ map container.
        /// </remarks>
        public uint Key
        {
            get {
                // Group in the upper 16 bits, element in the lower 16. For example group 0x0008
                // and element 0x0018 give 0x00080018. The halves never overlap, so XOR gives the
                // same result as OR.
                return (uint) group_ << 16 ^ (uint) element_;
            }
        }

        /// <summary>
        /// If the enable flag is false, the tag attribution is disabled. If the enable flag is true, the tag attribution is enabled.
        /// </summary>
        public bool Enabled
        {
            [return: MarshalAs (UnmanagedType.U1)]
            get {
                return enabled_;
            }
            [param: MarshalAs (UnmanagedType.U1)]
            set {
                enabled_ = value;
            }
        }

        /// <summary>
        /// Gets the group number which is a tag in a DICOM image. The group number means the category of tag.
        /// </summary>
        public ushort Group
        {
            get {
                return group_;
            }
        }

        /// <summary>
        /// Gets the element number which is also another tag in a DICOM image. The element number means the ordering in each group.
        /// </summary>
        public ushort Element
        {
            get {
                return element_;
            }
        }

        /// <summary>
        /// Gets the VR (Value Representation) which is the type value of the attribute.
        /// </summary>
        public string VR
        {
            get {
                return vr_;
            }
        }

        /// <summary>
        /// Gets or sets the attribution of the tag inserted in the image, the value is written in string.
        /// </summary>
        public string Value
        {
            get {
                return value_;
            }
            set {
                value_ = value;
            }
        }

        /// <summary>
        /// Gets the comments which is the note of that attribution written in the tag.
        /// </summary>
        public string Comment
        {
            get {
                return comment_;
            }
        }

        /// <summary>
        /// The deep copy method. 
        /// </summary>
        /// <returns>
        /// Returns this copied object.
        /// </returns>
        /// <remarks>
        /// The return value must be cast by a programmer as follows.<br />
        /// DICOMTAG m = (DICOMTAG) data.Clone() ;
        /// </remarks>
        public virtual object Clone ()
        {
            return new DICOMTAG (
				group_,
				element_,
				vr_,
				value_,
				comment_,
				enabled_);
        }

        /// <summary>
        /// Comparer method, compared with DICOM tags which includes group numbers and element numbers.
        /// </summary>
        /// <returns>
        /// Returns a negative value, zero or a positive value as this tag orders before, with or after obj.
        /// </returns>
        public virtual int CompareTo (object obj)
        {
            // Orders by group first, then by element, as the unsigned Key does. For example
            // (0x0010,0x0020) against (0x0010,0x0010) yields 1. Only the sign is meaningful to
            // sorting. The argument is cast to DICOMTAG, so any other type throws
            // InvalidCastException.
            return Key.CompareTo (((DICOMTAG) obj).Key);
        }

        /// <summary>
        /// Comparer method, compared with DICOM tags which includes group numbers and element numbers.
        /// </summary>
        /// <returns>
        /// Returns a negative value, zero or a positive value as the first tag orders before, with or after the second.
        /// </returns>
        public virtual int Compare (object x, object y)
        {
            // Same ordering as CompareTo, applied to two arbitrary objects. Both must be DICOMTAG
            // instances.
            return ((DICOMTAG) x).Key.CompareTo (((DICOMTAG) y).Key);
        }

        /// <summary>
        /// The method builds the key value of DICOM tags from group numbers and element numbers.
        /// </summary>
        /// <param name="g">The group number is a tag in a DICOM image, the group number means the category of tag.</param>
        /// <param name="e">The element number is also another tag in a DICOM image, the element number means the ordering in each group.</param>
        public static uint create_key (ushort g, ushort e)
        {
            // Same packing as Key, so keys built here match Key for the same group and element.
            return (uint) g << 16 ^ e;
        }

        /// <summary>
        /// All the tags of the DICOM data dictionary, each with its VR and its name as the comment.
        /// </summary>
        public static DICOMTAG[] AllTags
        {
            get {
                return mist.dicom.dicom_dictionary.all_tags;
            }
        }
    }

    /// <summary>
    /// The Mist::DICOM class is to handle the DICOM image.
    /// </summary>
    /// <remarks>
    ///  The DICOM (Digital Imaging Communications in Medicine) is the standard format of the medical image.<br />
    ///  Mist::DICOM class holds and manages the DICOM image metadata as each tag classified by DICOM VR (Value Representation) format.<br />
    /// <para> * AE : Application Entity, AS : Age String, AT : Attribute Tag, CS : Code String, DA : Date, DS : Decimal String, DT : Date Time, FD : Floating Point Double, FL : Floating Point Single,
    /// IS : Integer String, LO : Long String, LT : Long Text, OB : Other Byte String, OD : other Double String, OF : Other Float String, OW : Other Word String, PN : Person Name, SH : Short String,
    /// SL : Signed Long, SQ : Sequence of Items, SS : Signed Short, ST : Short Text, TM : Time, UI : Unique Identifier, UL : Unsigned Long, UN : Unknown, US : Unsigned Short, UT : Unlimited Text.<br />
    /// See "PS3.5-1999 Table 6.2-1 DICOM VALUE REPRESENTATIONS" in detail. <br />
    /// Mist does not support JPEG Baseline (Process 1) and Extended (Process 4) Transfer Syntax format. 
    /// </para>
    /// </remarks>
    unsafe public sealed partial class DICOM : IDisposable, ICloneable, System.Collections.IComparer, IComparable
    {
        /// <summary>
        /// <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        /// The Mist API calls the method DoProgressCallBack().<br />
        /// The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        public static event ProgressHandler Progress {
            // The handler list is static, so subscribers receive progress from every DICOM
            // operation in the AppDomain until they unsubscribe.
            add {
                ProgressCallBack = (ProgressHandler) System.Delegate.Combine (ProgressCallBack, value);
            }
            remove {
                ProgressCallBack = (ProgressHandler) System.Delegate.Remove (ProgressCallBack, value);
            }
        }

        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool __ProgressCallBack__ (int percent)
        {
            // With no subscribers the result is true. With several, the value returned by the last
            // delegate in the list is used.
            if (ProgressCallBack != null)
                return ProgressCallBack (percent);

            return true;
        }

        /// <summary>
        /// <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        /// The Mist API calls the method DoProgressCallBack ().<br />
        /// The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public static bool DoProgressCallBack (double percent)
        {
            if (ProgressCallBack != null)
                return ProgressCallBack ((int) percent);
            return true;
        }

        #region public method

        private static double wc_ = 0;
		private static double ww_ = 0;

        /// <summary>
        /// The window center value of the default image display. (default value is 0.)
        /// If the image window width is 0 then the maximum value of the image pixel value is set.
        /// </summary>
        public static double DefaultWindowCenter {
            get {
                return wc_;
            }
            set {
                wc_ = value;
            }
        }

        /// <summary>
        /// The window width value of the default image display. (default value is 0.)
        /// If the image window width is 0 then the maximum value of the image pixel value is set.
        /// </summary>
        public static double DefaultWindowWidth {
            get {
                return ww_;
            }
            set {
                ww_ = value;
            }
        }

        #endregion method

        #region public method

        /// <summary>
        /// The static method to open DICOM image file this method can be called without declaring the instance of the class.
        /// </summary>
        /// <remarks>
        /// See the reference example.<br />
        /// DICOM dicom = DICOM.FromFile (@"c:\test.dcm");
        /// </remarks>
        public static DICOM FromFile (string filename)
        {
            var d = new DICOM ();
            // On failure the partially built instance is disposed and null is returned. Callers
            // must test for null rather than catch an exception.
            if (d.Read (filename)) {
                return d;
            }
            d.Dispose ();

            return null;
        }

        /// <summary>
        /// The static method read DICOM buffer, this method can be called without declaring the instance of the class.
        /// </summary>
        /// <remarks>See the reference example.<br />
        /// byte[] dicom_buffer ; <br />
        /// dicom_buffer = get_some_data () ; <br />
        /// DICOM dicom = DICOM.FromBuffer (dicom_buffer, (ulong) dicom_buffer.Length) ;
        /// </remarks>
        /// <example>
        /// byte[] dicom_buffer;<br />
        /// dicom_buffer = get_some_data() ;<br />
        /// DICOM dicom = DICOM.FromBuffer (dicom_buffer, (ulong) dicom_buffer.Length) ;
        /// </example>
        public static DICOM FromBuffer (byte[] buff, ulong size)
        {
            var d = new DICOM ();
            // Same contract as FromFile: null on failure, with native data already released.
            if (d.Read (buff, size)) {
                return d;
            }
            d.Dispose ();

            return null;
        }

        private void ReleaseData ()
        {
            // Each native part is passed to its own release call and then deleted.
            if (dicm_ != null) {
                Native.release_elements (&dicm_->map);
                Native.delete (dicm_);
            }
            if (info_ != null) {
                Native.release_info (info_);
                Native.delete (info_);
            }

            // Both pointers are nulled, so a second call finds null and does nothing. This lets
            // Dispose run more than once.
            dicm_ = null;
            info_ = null;
        }
        #endregion method

        #region constructor

        /// <summary>
        /// The DICOM image.
        /// </summary>
        public IntPtr Data
        {
            get {
                return new IntPtr (dicm_);
            }
        }

        /// <summary>
        /// The DICOM image information regarding the image compression type, window width, window level, slice thickness, image size, and so on.
        /// </summary>
        public IntPtr Info
        {
            get {
                return new IntPtr (info_);
            }
        }

        /// <summary>
        /// The DICOM image compression type corresponding to the setting of transfer syntax UID (tag (0x0002, 0x0010)). The compression type is as follows.<br />
        /// CompressionType.FULL				: Uncompressed format.<br />
        /// CompressionType.JPEG				: JPEG 8bit format (not supported by Mist 0.6.6 or later.)<br />
        /// CompressionType.JPEGLS			    : JPEG-LS format.<br />
        /// CompressionType.JPEG2000			: JPEG2000 format.<br />
        /// CompressionType.INTERLEAVED 		: unknown format.<br />
        /// CompressionType.MONOCHROME1			: monochrome 1 image ((0028,0004) setting).<br />
        /// CompressionType.MONOCHROME2			: monochrome 2 image ((0028,0004) setting).<br />
        /// See Mist::CompressionType for detail.<br />
        /// </summary>
        /// <remarks>
        /// This property can only get the value.
        /// </remarks>
        public CompressionType CompressionType
        {
            get {
                CompressionType m;

                // The first int of the info structure is read as the compression code: 1 is JPEG,
                // 2 is JPEGLS, 3 is JPEG2000, 4 is INTERLEAVED, and any other value is FULL. info_
                // must be non-null here, since it is dereferenced directly.
                switch (*((int*) info_)) {
                    case 1:
                        m = CompressionType.JPEG;
                        break;

                    case 2:
                        m = CompressionType.JPEGLS;
                        break;

                    case 3:
                        m = CompressionType.JPEG2000;
                        break;

                    default:
                        // The default branch separates code 4 from every unmapped code. Unmapped
                        // codes, including 0 and negatives, fall back to FULL.
                        m = (*((int*) info_) != 4) ? CompressionType.FULL : CompressionType.INTERLEAVED;
                        break;
                }

                return m;
            }
        }

        /// <summary>
        /// The path of the DICOM image.
        /// </summary>
        /// <remarks>
        /// This property can only get the value.
        /// </remarks>
        public string Path
        {
            get {
                return path_;
            }
        }

        /// <summary>
        /// The minimum value of the image pixel.
        /// </summary>
        /// <remarks>
        /// This property can only get the value.
        /// </remarks>
        public int PixelValueMin
        {
            get {
                return pixel_value_min_;
            }
        }

        /// <summary>
        ///  The maximum value of the image pixel.
        /// </summary>
        /// <remarks>
        /// This property can only get the value.
        /// </remarks>
        public int PixelValueMax
        {
            get {
                return pixel_value_max_;
            }
        }
        #endregion properties

        #region public method

        /// <summary>
        /// Updates the information of the DICOM image, and it corresponds to the setting of the header tag after editing the header tag.
        /// </summary>
        /// <returns>
        /// It returns true if successful. Otherwise it returns false.
        /// </returns>
        /// <example>
        /// mymist.RemoveTag (0x0008, 0x0012);<br />
        /// mymist.UpdateInfo ();
        /// </example>
        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public unsafe bool UpdateInfo ()
        {
            return Native.update_info (dicm_, info_);
        }

        /// <summary>
        /// The method reads DICOM data to the buffer.
        /// </summary>
        /// <remarks>
        /// This method is useful in case that the DICOM image is sent to the control via the Web.
        /// </remarks>
        /// <returns>
        /// It returns true if successful. Otherwise it returns false.
        /// </returns>
        [return: System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)]
        public bool Read (byte[] buff)
        {
            // The whole array length is used as the size. A null array throws before the native
            // read runs.
            return Read (buff, (ulong) buff.Length);
        }
        #endregion method

        #region protected method

        /// <summary>
        /// Builds an orientation label of up to three letters, one per axis, ordered from the
        /// largest absolute component down. For example (0.2, -0.9, 0.4) gives "AHL": Y is largest
        /// and negative, then Z is positive, then X is positive.
        /// </summary>
        protected static string GetOrientation (double vX, double vY, double vZ)
        {
            string label;
            double absZ;
            double absY;
            double absX;
            int i;
            string zLetter;
            string yLetter;
            string xLetter;

            // The sign picks the letter for each axis. Zero counts as positive, so it maps to L, P
            // and H.
            if (vX < 0) {
                xLetter = "R";
            }else{
                xLetter = "L";
            }
            if (vY < 0) {
                yLetter = "A";
            }else{
                yLetter = "P";
            }
            if (vZ < 0) {
                zLetter = "F";
            }else{
                zLetter = "H";
            }
            absX = System.Math.Abs (vX);
            absY = System.Math.Abs (vY);
            absZ = System.Math.Abs (vZ);
            label = "";
            i = 0;

            // Each pass appends the strictly largest remaining component and zeroes it, so the
            // next pass finds the next largest.
            do {
                // Components of 0.0001 or less are never emitted. If two remaining magnitudes are
                // equal, none is strictly larger, the loop breaks, and the label comes out shorter
                // than three letters.
                if (absX > 0.0001 && absX > absY && absX > absZ) {
                    label = label + xLetter;
                    absX = 0;
                }else{
                    if (absY > 0.0001 && absY > absX && absY > absZ) {
                        label = label + yLetter;
                        absY = 0;
                    }else{
                        if (absZ > 0.0001 && absZ > absX && absZ > absY) {
                            label = label + zLetter;
                            absZ = 0;
                        }else{
                            break;
                        }
                    }
                }

                // At most three passes, because each axis can be emitted only once.
                i = (i + 1);

            } while (i < 3);

            return label;
        }
        #endregion method

        #region finalizer

        public sealed override string ToString ()
        {
            // Returns the path, which may be null for an instance that was not read from a file.
            return path_;
        }
        #endregion method

        #region object/comparer method

        private unsafe mist.dicom.dicom_tag_container* dicm_;

        private unsafe mist.dicom.dicom_info* info_;
		
        private string path_;
		
        private int pixel_value_min_;
		
        private int pixel_value_max_;
		
        private static ProgressHandler ProgressCallBack;


        /// <summary>
        /// The copy goes into the fresh instance's own containers. A source part that is null is
        /// left as the new instance holds it.
        /// </summary>
        public unsafe object Clone ()
        {
            var d = new DICOM ();
            if (dicm_ != null) {
                Native.copy_elements (&d.dicm_->map, &dicm_->map);
            }
            if (info_ != null) {
                Native.copy_info (d.info_, info_);
            }
            d.path_ = path_;
            d.pixel_value_min_ = pixel_value_min_;
            d.pixel_value_max_ = pixel_value_max_;

            return d;
        }

        public int CompareTo (object obj)
        {
            // Delegates to Compare with this as the first operand, so both follow the same
            // ordering.
            return Compare (this, obj);
        }

        #endregion  method

        #region Dispose pattern

        protected void Dispose ([System.Runtime.InteropServices.MarshalAs (System.Runtime.InteropServices.UnmanagedType.U1)] bool disposing)
        {
            // Release happens only for an explicit dispose. The false path frees nothing.
            if (disposing) {
                ReleaseData ();
            }
        }

        /// <summary>
        /// Dispose method.
        /// </summary>
        public void Dispose ()
        {
            Dispose (true);
            GC.SuppressFinalize (this);
        }
        #endregion
    }

    #endregion class

    #region misc_io class

    public sealed class Misc
    {
        private static ProgressHandler ProgressCallBack;

        /// <summary>
        ///  <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        ///  The Mist API calls the method DoProgressCallBack().<br />
        ///  The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        public static event ProgressHandler Progress
        {
            // Misc keeps its own subscriber list, separate from DICOM and MistIO.
            add {
                ProgressCallBack = (ProgressHandler) Delegate.Combine (ProgressCallBack, value);
            }
            remove {
                ProgressCallBack = (ProgressHandler) Delegate.Remove (ProgressCallBack, value);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool __ProgressCallBack__ (int percent)
        {
            // No subscribers yields true, so progress reporting never stops the operation by
            // itself.
            if (ProgressCallBack != null) {
                return ProgressCallBack (percent);
            }
            return true;
        }

        /// <summary>
        /// <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        /// The Mist API calls the method DoProgressCallBack().<br />
        /// The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool DoProgressCallBack (double percent)
        {
            if (ProgressCallBack != null)
                return ProgressCallBack ((int) percent);

            return true;
        }
    }
    #endregion

    #region mistio class

    /// <summary>
    /// The I/O class handles those the medical data.
    /// </summary>
    public sealed class MistIO
    {
        private static ProgressHandler ProgressCallBack;

        /// <summary>
        /// The private constructor prevents instances. Only the static members are used.
        /// </summary>
        private MistIO ()
        {
        }

        /// <summary>
        ///  <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        ///  The Mist API calls the method DoProgressCallBack().<br />
        ///  The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        public static event ProgressHandler Progress
        {
            add {
                ProgressCallBack = (ProgressHandler) Delegate.Combine (ProgressCallBack, value);
            }
            remove {
                ProgressCallBack = (ProgressHandler) Delegate.Remove (ProgressCallBack, value);
            }
        }

        [return: MarshalAs(UnmanagedType.U1)]
        public static bool __ProgressCallBack__ (int percent)
        {
            // Same rule as Misc: true when nobody is subscribed, otherwise the last delegate's
            // answer.
            if (ProgressCallBack != null)
                return ProgressCallBack (percent);

            return true;
        }

        /// <summary>
        /// <para>The callback method. If this method is called, the progress event handler is called to the registered delegates.</para>
        /// The Mist API calls the method DoProgressCallBack().<br />
        /// The Usage is shown in "History of writing MistProgressBar class".
        /// </summary>
        [return: MarshalAs(UnmanagedType.U1)]
        public static bool DoProgressCallBack (double percent)
        {
            if (ProgressCallBack != null)
                return ProgressCallBack ((int) percent);
            return true;
        }
    }
    #endregion
}

namespace CrtImplementationDetails {

    [Serializable]
    internal class Exception : System.Exception {

		protected Exception (
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base (info, context) {}

        public Exception (string message, System.Exception innerException)
			: base (message, innerException) {
        }

        public Exception (string message) : base (message) {
        }
    }

    [Serializable]
    internal class ModuleLoadException : System.Exception {

		protected ModuleLoadException (
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base (info, context) {}

        /// <summary>
        /// This text is public so handlers can prefix messages for failures raised while handling a
        /// load failure.
        /// </summary>
        public const string Nested = "A nested exception occurred after the primary exception " +
            "that caused the C++ module to fail to load.\n";

        public ModuleLoadException (string message, System.Exception innerException) : base (message, innerException) {
        }

        public ModuleLoadException (string message) : base (message) {
        }
    }

    [Serializable]
    internal class ModuleLoadExceptionHandlerException : ModuleLoadException {
        private const string formatString =
            "\n{0}: {1}\n--- Start of primary exception ---\n{2}\n--- End of primary exception ---\n\n--- Start of nested exception ---\n{3}\n--- End of nested exception ---\n";

        protected ModuleLoadExceptionHandlerException (
            System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base (info, context) {
            // The key must match the one written in GetObjectData, or deserialization fails to
            // find the value.
            NestedException = (System.Exception) info.GetValue ("NestedException", typeof (System.Exception));
        }

        public ModuleLoadExceptionHandlerException (string message, System.Exception innerException, System.Exception nestedException)
            : base (message, innerException) {
            NestedException = nestedException;
        }

        public System.Exception NestedException {
            get {
                return _nestedException;
            }

            set {
                _nestedException = value;
            }
        }
        private System.Exception _nestedException;

        public override string ToString() {
            // Layout is type and message, then the primary and nested exceptions, each framed.
            // Null parts print as empty strings.
            return string.Format (formatString, GetType().ToString(),
                Message ?? string.Empty,
                InnerException == null ? string.Empty : InnerException.ToString(),
                NestedException == null ? string.Empty : NestedException.ToString());
        }

        [System.Security.SecurityCritical]
        public override void GetObjectData (System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) {
            base.GetObjectData (info, context);
            // The base data is written first, then the nested exception under the same key the
            // serialization constructor reads.
            info.AddValue ("NestedException", NestedException, typeof (System.Exception));
        }
    }

    [Serializable]
    internal class OpenMPWithMultipleAppdomainsException : System.Exception {
		protected OpenMPWithMultipleAppdomainsException (
			System.Runtime.Serialization.SerializationInfo info,
			System.Runtime.Serialization.StreamingContext context)
			: base (info, context) {}

        public OpenMPWithMultipleAppdomainsException ()
			: base () {}
    }
    internal class ModuleUninitializer : System.Collections.Stack {

        static private object @lock = new object ();
        internal static ModuleUninitializer _ModuleUninitializer;
        
        [System.Security.SecuritySafeCritical]
        private ModuleUninitializer () {
            // One handler serves both DomainUnload and ProcessExit, so registered handlers run on
            // whichever event comes first.
            System.EventHandler handler = SingletonDomainUnload;
            AppDomain.CurrentDomain.DomainUnload += handler;
            AppDomain.CurrentDomain.ProcessExit += handler;       
        }

        [System.Security.SecuritySafeCritical]
        internal void AddHandler (System.EventHandler handler) {
            lock (@lock) {
                // The delegate is prepared ahead of time, so it can run during unload without
                // further compilation.
                System.Runtime.CompilerServices.RuntimeHelpers.PrepareDelegate (handler);
                // A stack gives last-registered-first order when the handlers run.
                Push (handler);
            }            
        }
        
        [System.Security.SecurityCritical]
        [System.Runtime.ConstrainedExecution.PrePrepareMethod]
        private void SingletonDomainUnload (object source, EventArgs arguments) {
            // The same lock as AddHandler, so registration cannot change the stack while it is
            // being walked.
            lock (@lock) {
                foreach (System.EventHandler handle in this)
                    handle (source, arguments);
            }
        }

        [System.Security.SecurityCritical]
        static ModuleUninitializer() {
            // The single instance is created once per AppDomain when the type is first used.
            _ModuleUninitializer = new ModuleUninitializer();
        }
    }
}

/// <summary>
/// Only the declared size matters for this type. The single field fills the layout, and nothing
/// reads it.
/// </summary>
[StructLayout (LayoutKind.Sequential, Size = 8)]
internal struct IUnknown
{
    private long placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 4)]
internal struct HINSTANCE__
{
    private int placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 8)]
internal struct ICorRuntimeHost
{
    private long placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 8)]
internal struct ICLRRuntimeHost
{
    private long placeholder;
}

/// <summary>
/// The Size value fixes the full 80-byte footprint, although the declared field covers only 8
/// bytes.
/// </summary>
[StructLayout (LayoutKind.Sequential, Size = 80)]
internal struct JPEG16SourceManagerStruct
{
    private long placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 80)]
internal struct JPEG12SourceManagerStruct
{
    private long placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 4)]
internal struct HWND__
{
    private int placeholder;
}

[StructLayout (LayoutKind.Sequential, Size = 4)]
internal struct HDC__
{
    private int placeholder;
}

/// <summary>
/// The outer size is 64 bytes and the nested parameter block is 32 bytes. Both are fixed by Size,
/// not by their fields.
/// </summary>
[StructLayout (LayoutKind.Sequential, Size = 64)]
internal struct EHExceptionRecord
{
    private long placeholder;

    [StructLayout (LayoutKind.Sequential, Size = 32)]
    public struct EHParameters
    {
        private long placeholder;
    }
}
