namespace mist
{
    /// <summary>
    /// A callback slot of the libjpeg structures of JPEG_8, JPEG_12 and JPEG_16.
    /// </summary>
    public delegate void FuncPtr ();

    /// <summary>
    /// The libjpeg memory manager, which the bindings only pass by pointer.
    /// </summary>
    public struct jpeg_memory_mgr
    {
        public System.IntPtr alloc_small;
    }
}
