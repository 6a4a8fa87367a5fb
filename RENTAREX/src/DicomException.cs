using System;

namespace RENTAREX
{
    /// <summary>
    /// Raised when a file's DICOM structure cannot be read; details go in Data.
    /// </summary>
    public class DicomException : Exception
    {
        public DicomException(string message) : base(message)
        { }
    }
}
