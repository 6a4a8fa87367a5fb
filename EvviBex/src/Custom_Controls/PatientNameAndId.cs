/*
 * Collects a patient name and ID in one of two layouts: a free-text pair of boxes, or a drop-down
 * of known patients. The chosen layout's panel is brought to the front. Display picks the layout
 * from the active study and fills it, IsValid checks the input, and PatientInfo builds or returns
 * the result. Both getters call SetValid on the fields they check, and IsValid can also show
 * dialogs, so reading either one has side effects.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using static EvviBex.Classes.ServerSide;
using EvviBex.Classes.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public partial class PatientNameAndId : UserControl
    {

        /// <summary>
        /// Each member name is also the Name of a child panel inside Base, and the Type setter
        /// depends on that match.
        /// </summary>
        public enum Style
        {
            DropDown,
            FreeText
        }

        private Style _type;

        public PatientNameAndId() => InitializeComponent();

        public Style Type
        {
            get => _type;
            set
            {
                _type = value;
                // Finds the panel by name. If either a panel or an enum member is renamed, the
                // indexer returns null and this line throws.
                Base.Controls[_type.ToString()].BringToFront();
            }
        }

        public PatientInfo PatientInfo
        {
            get
            {
                switch (Type)
                {
                    case Style.FreeText:
                        String name = PatientName_TextBox.Text;
                        String id = PatientId_TextBox.Text;
                        // The text is returned exactly as typed, even when empty, and the same
                        // values fill the wildcard table. For example, name X1 and ID 42 give
                        // PatientName→X1 and PatientId→42.
                        return new PatientInfo(name, new System.Collections.Generic.Dictionary<string, string>()
                        {
                                { WildCards.PatientName, name },
                                { WildCards.PatientId, id }
                        }, id);
                    case Style.DropDown:
                        // Only a Text that matches an entry in Items counts. On a miss,
                        // SetValid(false) runs and null is returned, so callers must handle null.
                        int index = ComboBox.Items.IndexOf(ComboBox.Text);
                        if (index != -1)
                        {
                            ComboBox.SetValid(true);
                            return (PatientInfo)ComboBox.Items[index];
                        }
                        else
                        {
                            ComboBox.SetValid(false);
                            return null;
                        }
                    default:
                        return null;
                }
            }
        }

        public bool IsValid
        {
            get
            {
                bool valid = true;

                switch (Type)
                {
                    case Style.FreeText:
                        String name = PatientName_TextBox.Text;
                        // Null or empty text fails, but text of only spaces passes.
                        if (name == null || name == "")
                        {
                            PatientName_TextBox.SetValid(false);
                            valid = false;
                        }
                        else
                            PatientName_TextBox.SetValid(true);

                        String id = PatientId_TextBox.Text;
                        if (id == null || id == "")
                        {
                            PatientId_TextBox.SetValid(false);
                            valid = false;
                        }
                        else
                            PatientId_TextBox.SetValid(true);

                        // Reading this property can show dialogs. Every prompt that applies (send,
                        // then save) must be confirmed; No or Cancel stops at that prompt.
                        // Confirming accepts the empty fields and clears both error marks.
                        if (!valid
                            && (!MainForm.anonymizationArguments.send
                            || MessageBox.Show("You have not specified a new patient name and/or ID, and therefore, these will not be replaced during the upload process. Please confirm that all images have already been anonymized. You must not send any patient identifying information to Northwind Imaging.", "Please Confirm", MessageBoxButtons.YesNo) == DialogResult.Yes)
                            && (!MainForm.anonymizationArguments.save
                            || MessageBox.Show("You have not specified a new patient name and/or ID, and therefore, these will not be replaced when saved.", "Please Confirm", MessageBoxButtons.OKCancel) == DialogResult.OK))
                        {
                            valid = true;
                            PatientName_TextBox.SetValid(true);
                            PatientId_TextBox.SetValid(true);
                        }
                        break;

                    case Style.DropDown:
                        // Uses the same lookup as PatientInfo. Unlike FreeText, no dialog can turn
                        // a failure into a pass.
                        valid = ComboBox.Items.IndexOf(ComboBox.Text) != -1;
                        ComboBox.SetValid(valid);
                        break;
                }

                return valid;
            }
        }

        public void Display(PatientInfo[] patients, ActiveStudy activeStudy)
        {
            // Type is set before the null check, so the layout switches even when patients is
            // null.
            Type = activeStudy.NameAndIdStyle;

            if (patients == null)
                return;

            switch (Type)
            {
                case Style.DropDown:
                    // The list is rebuilt on every call, so any earlier selection is lost.
                    ComboBox.Items.Clear();
                    if (patients != null)
                        foreach (var patient in patients)
                            ComboBox.Items.Add(patient);
                    return;

                case Style.FreeText:
                    // Only the first patient fills the boxes, through the study's name and ID
                    // patterns. An empty array leaves the existing text in place.
                    if (patients.Length != 0)
                    {
                        PatientName_TextBox.Text = patients[0].ApplyRegex(activeStudy.NewNamePattern, null);
                        PatientId_TextBox.Text = patients[0].ApplyRegex(activeStudy.NewIdPattern, null);
                    }
                    return;
            }
        }

        public override void ResetText()
        {
            // Clears all three inputs whatever the current Type is. SetValid is not called, so any
            // state it set earlier stays.
            PatientName_TextBox.ResetText();
            PatientId_TextBox.ResetText();
            ComboBox.ResetText();
        }
    }
}
