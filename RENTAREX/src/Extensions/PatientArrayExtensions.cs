/*
 * Counts the patients whose IsChecked flag is set; an empty array gives 0.
 */
namespace RENTAREX.Extensions
{
    public static class PatientArrayExtensions
    {
        public static int PatientsChecked(this Patient[] patients)
        {
            int count = 0;
            foreach (var patient in patients)
            {
                if (patient.IsChecked)
                {
                    count++;
                }
            }
            return count;
        }
    }
}
