namespace Mist
{
    /// <summary>
    /// The progress event handler of Mist::DICOM, Mist::Misc and Mist::MistIO.
    /// </summary>
    /// <param name="percent">The progress from 0 to 100.</param>
    /// <returns>true to go on, false to stop the operation.</returns>
    public delegate bool ProgressHandler (int percent);

    /// <summary>
    /// The DICOM image compression type. See Mist::DICOM::CompressionType.
    /// </summary>
    public enum CompressionType
    {
        FULL,
        JPEG,
        JPEGLS,
        JPEG2000,
        INTERLEAVED,
        MONOCHROME1,
        MONOCHROME2
    }
}
