/*
 * Holds DICOM constants: the sequence item and delimiter tags and the undefined-length marker as
 * 32-bit values, plus transfer syntax UIDs with a prefix test for compressed ones.
 */
using RENTAREX.Extensions;
using System;

namespace RENTAREX
{
    public static partial class Tag
    {
        public static class Sequence
        {
            public const uint UndefinedLength = uint.MaxValue;//0xFFFFFFFF

            public const uint Item = 0xE000FFFE;
            public const uint ItemDelimiter = 0xE00DFFFE;
            public const uint EndOfSequence = 0xE0DDFFFE;
        }
    }
    public static class TransferSyntax
    {
        public const string ExplicitVR_BigEndian = "1.2.840.10008.1.2.2";
        public const string ImplicitVR_LittleEndian = "1.2.840.10008.1.2";
        public const string ExplicitVR_LittleEndian = "1.2.840.10008.1.2.1";
        public const string CompressedImage = "1.2.840.10008.1.2.4";
        public const string JPEGLossless_Nonhierarchical = "1.2.840.10008.1.2.4.57";
        public const string JPEGLossless_Nonhierarchical_FirstOrderPrediction = "1.2.840.10008.1.2.4.70";
        public const string JPEG2000LosslessOnly = "1.2.840.10008.1.2.4.90";
        public static bool IsCompressed(string transferSyntax)
        {
            // Comparing IndexOf with 0 makes this a prefix test: "1.2.840.10008.1.2.4.70" gives
            // true and "1.2.840.10008.1.2.1" gives false, while a null argument throws.
            return transferSyntax.IndexOf(CompressedImage) == 0;
        }
    }
}
