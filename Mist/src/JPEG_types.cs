namespace mist
{
    /// <summary>
    /// A callback slot of the libjpeg structures of JPEG_8, JPEG_12 and JPEG_16.
    /// </summary>
    public delegate void FuncPtr ();
}
