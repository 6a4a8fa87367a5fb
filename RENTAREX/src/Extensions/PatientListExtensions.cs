/*
 * Returns the first patient whose Name and ID both equal the given strings, compared ordinally, or
 * null when none does; the loop stops at the first match.
 */
using System.Collections.Generic;

namespace RENTAREX.Extensions
{
    public static class PatientListExtensions
    {
        public static Patient Find(this List<Patient> patientList, string name, string id)
        {
            Patient patient = null;
            for (int i = 0; i < patientList.Count && patient == null; i++)
            {
                if (patientList[i].Name == name && patientList[i].ID == id)
                {
                    patient = patientList[i];
                }
            }
            return patient;
        }
    }
}
