namespace RENTAREX
{
    /// <summary>
    /// Only some UIDs are included because UIDs are not heavily relied upon when they are not part
    /// of a header file.
    /// 
    /// http://dicom.nema.org/dicom/2013/output/chtml/part06/chapter_A.html
    /// </summary>
    public static class ServiceObjectPair
    {
        /// <summary>
        /// Media Storage Directory Storage
        /// </summary>
        public const string MediaStorageDirectoryStorage = "1.2.840.10008.1.3.10";
    }
}
