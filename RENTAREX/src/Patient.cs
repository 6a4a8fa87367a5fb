using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace RENTAREX
{
    [Serializable]
    public class Patient
    {
        private string _dateOfBirth;

        public string Name { get; private set; }
        public string ID { get; private set; }

        public string DateOfBirth
        {
            get
            {
                // Replace a missing date of birth with an empty string
                if (_dateOfBirth == null)
                {
                    _dateOfBirth = "";
                }

                // Return date of birth
                return _dateOfBirth;
            }
            set
            {
                // Set date of birth
                _dateOfBirth = value;
            }
        }

        public Dictionary<string, Study> Studies { get; private set; } = new Dictionary<string, Study>();

        // Get reference to checkbox cell
        private DataGridViewCheckBoxCell checkBox
        {
            // Throws when the row is unset or has been removed from a grid (Index -1), so every
            // read or write of CheckedState needs a live row first.
            get => row == null || (row.Index == -1)
                   ? throw new Exception("Patient needs a reference to a row to change its checked state!") : row.Cells["Checked"] as DataGridViewCheckBoxCell;
        }

        // Exposed variable for the checked state
        public CheckState CheckedState
        {
            get => (CheckState)checkBox.Value;
            set
            {
                if (checkBox != null)
                {
                    checkBox.Value = value;
                }
            }
        }

        // Helper variable to return true or false determined by the CheckState
        public bool IsChecked
        {
            get => CheckedState != CheckState.Unchecked;
        }

        // Data grid view row used for checkbox cell
        public DataGridViewRow row;

        public Patient(string name, string id)
        {
            // Set variables
            Name = name;
            ID = id;
        }

        /// <summary>
        /// Derives the patient box from all series across all studies: mixed gives Indeterminate,
        /// all checked gives Checked, and none checked or no series at all gives Unchecked.
        /// </summary>
        public void DetermineCheckedState()
        {
            bool isChecked = false, notChecked = false;
            foreach (var study in Studies.Values)
            {
                foreach (var series in study.Series.Values)
                {
                    if (series.IsChecked)
                        isChecked = true;
                    else
                        notChecked = true;

                    // Stops at the first mix, since further series cannot change an Indeterminate
                    // result.
                    if (isChecked && notChecked)
                    {
                        CheckedState = CheckState.Indeterminate;
                        return;
                    }
                }
            }

            if (isChecked && !notChecked)
                CheckedState = CheckState.Checked;
            else
                CheckedState = CheckState.Unchecked;
        }

        // Toggles checked state
        public void ToggleCheckedState()
        {
            // Toggle checked state
            CheckedState = (CheckState)(((int)CheckedState + 1) % 2);

            // Respect choice anyway and set all series to checked state (intermediate not possible anyway)
            if (CheckedState == CheckState.Checked || CheckedState == CheckState.Unchecked)
            {
                // Pushes the new state down to every series so DetermineCheckedState would give
                // the same result afterwards.
                bool checkState = CheckedState == CheckState.Checked;
                foreach (var study in Studies.Values)
                {
                    foreach (var series in study.Series.Values)
                    {
                        series.IsChecked = checkState;
                    }
                }
            }
        }

        // Retrieve specific study with given UID from dictionary
        public Study GetStudy(string UID)
        {
            // Returns null when the UID is unknown instead of throwing.
            Studies.TryGetValue(UID, out Study study);
            return study;
        }

        // Gets the anonymized birthdate
        public string GetAnonymizedBirthdate(DICOM_File.BirthdateAnonymization birthdateAnonymization)
        {
            // KeepBirthYear keeps the first four characters as the year and forces January 1st, so
            // "19851230" becomes "19850101"; an empty or short date becomes "19000101". Unknown
            // options remove the date entirely.
            return birthdateAnonymization switch
            {
                DICOM_File.BirthdateAnonymization.Full => "",
                DICOM_File.BirthdateAnonymization.KeepBirthYear => (this.DateOfBirth.Length >= 4 ? this.DateOfBirth.Substring(0, 4) : "1900") + "0101",
                DICOM_File.BirthdateAnonymization.None => this.DateOfBirth,
                _ => "",
            };
        }
    }
}
