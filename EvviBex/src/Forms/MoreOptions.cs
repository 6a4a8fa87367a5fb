/*
 * Lets the user edit anonymization options. The constructor copies the caller's folder structure,
 * modality filter and six flags into the controls. The OK click reads them back and passes them to
 * the callback given at construction. That callback is the only way values leave the form, so
 * closing without OK passes nothing back. The modality group box is enabled only while the
 * "Specific Modalities" box is checked.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using static EvviBex.Classes.Background_Workers.Anonymizer.Arguments;
using RENTAREX;

namespace EvviBex.Classes.Forms
{
    public partial class MoreOptions : Form
    {
        /// <summary>
        /// Receives, in order: folder structure, modalities, randomize order, anonymize dates,
        /// append time point, remove demographic, remove institution and remove private tags. It is
        /// set at the end of the constructor and invoked on each OK click.
        /// </summary>
        private readonly Action<FolderStructure, Modalities, bool, bool, bool, bool, bool, bool> OnOptionsSaved;

        public MoreOptions(Action<FolderStructure, Modalities, bool, bool, bool, bool, bool, bool> onOptionsClosed, FolderStructure currentFolderStructure, Modalities modalities, bool randomizePatientOrder, bool anonymizeImageDates, bool appendTimePoint, bool removePatientDemographicTags, bool removeInstitutionTags, bool removePrivateTags)
        {
            this.InitializeComponent();

            // Indexes 0 and 1 follow the order in which the designer added the radios to the group
            // box, with Original first. Each Tag holds the enum value read back on OK. If
            // currentFolderStructure matches neither tag, no radio starts checked.
            var folderRadios = this.FolderStructure_GroupBox.Controls.OfType<RadioButton>().ToArray();
            folderRadios[0].Text = "Original";
            folderRadios[0].Tag = FolderStructure.Original;
            folderRadios[0].Checked = (FolderStructure)folderRadios[0].Tag == currentFolderStructure;
            folderRadios[1].Text = "Patient/Study/Series/Image";
            folderRadios[1].Tag = FolderStructure.Patient_Study_Series;
            folderRadios[1].Checked = (FolderStructure)folderRadios[1].Tag == currentFolderStructure;

            // Changing this from the designer's unchecked state raises CheckedChanged, which
            // enables the modality group box. When it stays false, the group stays disabled and
            // its three boxes stay unchecked.
            this.Modality_CheckBox.Checked = modalities.AnySpecified;
            if (modalities.AnySpecified)
            {
                this.XRay_CheckBox.Checked = (modalities.SelectedModalities & Modalities.Modality.Xray) == Modalities.Modality.Xray;
                this.MRI_CheckBox.Checked = (modalities.SelectedModalities & Modalities.Modality.Mri) == Modalities.Modality.Mri;
                this.CT_CheckBox.Checked = (modalities.SelectedModalities & Modalities.Modality.CT) == Modalities.Modality.CT;
            }

            this.RandomizePatientOrder_CheckBox.Checked = randomizePatientOrder;
            this.AnonymizeImageDates_CheckBox.Checked = anonymizeImageDates;
            this.AppendTimePoint_CheckBox.Checked = appendTimePoint;
            this.RemovePatientDemographicTags_CheckBox.Checked = removePatientDemographicTags;
            this.RemoveInstitutionTags_CheckBox.Checked = removeInstitutionTags;
            this.RemovePrivateTags_CheckBox.Checked = removePrivateTags;

            this.OnOptionsSaved = onOptionsClosed;
        }

        private void Ok_Button_Click(object sender, EventArgs e)
        {
            // Takes the Tag of the first checked radio and casts it back to FolderStructure.
            var folderStructure = (FolderStructure)this.FolderStructure_GroupBox.Controls.OfType<RadioButton>().FirstOrDefault(x => x.Checked).Tag;
            var modalities = new Modalities();
            // Unchecked means no filter, so All is stored whatever the three boxes say. Otherwise
            // the checked flags are OR-ed: for example, Xray and CT checked gives Xray|CT, and
            // with none checked every term is None.
            if (!this.Modality_CheckBox.Checked)
            {
                modalities.SelectedModalities = Modalities.Modality.All;
            }
            else
            {
                modalities.SelectedModalities = (this.XRay_CheckBox.Checked ? Modalities.Modality.Xray : Modalities.Modality.None) |
                                                (this.MRI_CheckBox.Checked ? Modalities.Modality.Mri : Modalities.Modality.None) |
                                                (this.CT_CheckBox.Checked ? Modalities.Modality.CT : Modalities.Modality.None);
            }

            var randomizePatientOrder = this.RandomizePatientOrder_CheckBox.Checked;
            var anonymizeImageDates = this.AnonymizeImageDates_CheckBox.Checked;
            var appendTimePoint = this.AppendTimePoint_CheckBox.Checked;
            var removePatientDemographicTags = this.RemovePatientDemographicTags_CheckBox.Checked;
            var removeInstitutionTags = this.RemoveInstitutionTags_CheckBox.Checked;
            var removePrivateTags = this.RemovePrivateTags_CheckBox.Checked;
            // Arguments follow the order declared by the field's Action type, and the form closes
            // only after the callback returns.
            this.OnOptionsSaved.Invoke(folderStructure, modalities, randomizePatientOrder, anonymizeImageDates, appendTimePoint, removePatientDemographicTags, removeInstitutionTags, removePrivateTags);

            this.Close();
        }

        private void Modality_CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            // The sender is Modality_CheckBox, the only control the designer wires to this
            // handler.
            this.Modalities_GroupBox.Enabled = ((CheckBox)sender).Checked;
        }
    }
}
