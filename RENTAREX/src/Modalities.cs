/*
 * Checks modality codes against a chosen set of modality groups that are held as bit flags.
 * SelectedModalities starts as All, and then Contains accepts every code. Otherwise Contains
 * compares the code with the code list of each selected group.
 */
namespace RENTAREX
{
    public class Modalities
    {
        public enum Modality
        {
            None = 0,
            CT = 1,
            Mri = 2,
            Xray = 4,
            All = 8
        }

        public bool AnySpecified => SelectedModalities != Modality.All;


        private static readonly string[] XRay_Codes = { "XR", "CR", "DX", "XA", "FD" };
        private static readonly string[] MRI_Codes = { "MR", "NM" };
        private static readonly string[] CT_Codes = { "CT" };

        public Modality SelectedModalities = Modality.All;

        public bool Contains(string checkfor)
        {
            if (SelectedModalities == Modality.All)
                return true;

            // Groups combine bitwise: CT | Xray is 5, so "DX" matches here while "MR" fails every
            // test.
            if ((SelectedModalities & Modality.Xray) == Modality.Xray)
                foreach (var XRAY in XRay_Codes)
                    if (XRAY == checkfor)
                        return true;
            if ((SelectedModalities & Modality.Mri) == Modality.Mri)
                foreach (var MRI in MRI_Codes)
                    if (MRI == checkfor)
                        return true;
            if ((SelectedModalities & Modality.CT) == Modality.CT)
                foreach (var CT in CT_Codes)
                    if (CT == checkfor)
                        return true;

            // Also reached for None (0), where no group test passes, and for any code that differs
            // from the lists in case.
            return false;
        }
    }
}
