/*
 * Enumerates value representations as 16-bit codes whose low byte is the first letter and high
 * byte the second, so the two VR characters read little-endian form the member's value. For
 * example, AE is 'A' (0x41) plus 'E' (0x45) shifted left 8, giving 0x4541.
 */
namespace RENTAREX {
    /// <summary>
    /// Value Representations-also know as data types-determine the type of data present
    /// </summary>
    public enum VR : ushort
    { // 2 byte uints
        AE = 'A' + ('E' << 8),
        AS = 'A' + ('S' << 8),
        AT = 'A' + ('T' << 8),
        CS = 'C' + ('S' << 8),
        DA = 'D' + ('A' << 8),
        DS = 'D' + ('S' << 8),
        DT = 'D' + ('T' << 8),
        FD = 'F' + ('D' << 8),
        FL = 'F' + ('L' << 8),
        LO = 'L' + ('O' << 8),
        LT = 'L' + ('T' << 8),
        PN = 'P' + ('N' << 8),
        SH = 'S' + ('H' << 8),
        SL = 'S' + ('L' << 8),
        SS = 'S' + ('S' << 8),
        UI = 'U' + ('I' << 8),
        /// <summary>
        /// SequenceDataElement compares element VRs against SQ to find nested sequences.
        /// </summary>
        SQ = 'S' + ('Q' << 8),
        /// <summary>
        /// An item under an element with this VR is read as implicit VR.
        /// </summary>
        UN = 'U' + ('N' << 8),
        OB = 'O' + ('B' << 8),
        OD = 'O' + ('D' << 8),
        OF = 'O' + ('F' << 8),
        OW = 'O' + ('W' << 8),
        UT = 'U' + ('T' << 8),
        IS = 'I' + ('S' << 8),
        US = 'U' + ('S' << 8),
        UL = 'U' + ('L' << 8),
        ST = 'S' + ('T' << 8),
        TM = 'T' + ('M' << 8),
    }
}
