/*
 * Shows the anonymization result for each patient in a read-only grid and can save the same rows
 * as CSV text. The constructor fills the grid and a private list in one pass, so the save handler
 * writes exactly the rows that were shown. When upload is false, the two upload columns are
 * hidden. If saveFolder is set to an existing folder before saving, the file dialog opens there.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms {
    public partial class Report : Form {
        /// <summary>
        /// This is a separate list from the caller's, so adding or removing items in the caller's
        /// list later does not change what is saved.
        /// </summary>
        private readonly List<ReportItem> _report;

        /*
         * Initializes a new instance of the <see cref="Report"/> class.
         */
        public Report(List<ReportItem> report, bool upload) {
            InitializeComponent();
            _report = new List<ReportItem>();

            foreach (ReportItem row in report) {
                // The eight values fill the designer's eight columns by position, so reordering
                // either list misaligns the cells.
                Report_DataGridView.Rows.Add(
                    row.oldPatientName,
                    row.oldPatientId,
                    row.newPatientName,
                    row.newPatientId,
                    row.modality,
                    row.failedAnonymization,
                    row.failedUploads,
                    row.successfullUploads
                );
                _report.Add(row);
            }

            // Hidden columns still hold their counts, and the saved file always includes them.
            FailedUploads.Visible = upload;
            SuccessfulUploads.Visible = upload;
        }

        /// <summary>
        /// When this is null or names a missing folder, the dialog starts in its default location.
        /// </summary>
        internal string saveFolder = null;

        private void Close_Button_Click(object sender, EventArgs e) => Close();

        private void SaveToFile_Button_Click(object sender, EventArgs e) {
            SaveFileDialog saveFileDialog = new SaveFileDialog {
                Filter = "Comma Separated Values|*.csv|Text Files|*.txt|Everything|*"
            };

            if (saveFolder != null && Directory.Exists(saveFolder)) {
                saveFileDialog.InitialDirectory = saveFolder;
            }

            if (saveFileDialog.ShowDialog() == DialogResult.OK) {
                // With an empty report, the file holds only this header line.
                string data = "Patient Name,Patient ID,New Patient Name,New Patient ID,Modality,Failed Anonymization,Failed Uploads,Successfull Uploads\r\n";

                foreach (ReportItem row in _report) {
                    data += row.ToString();
                }

                // Replaces any existing file at the chosen path.
                File.WriteAllText(saveFileDialog.FileName, data);
            }
        }

        /// <summary>
        /// Each instance is one grid row and one CSV line, and its fields are public and can be
        /// changed.
        /// </summary>
        public class ReportItem {
            public string oldPatientName, oldPatientId, newPatientName, newPatientId, modality;
            public int failedAnonymization, failedUploads, successfullUploads;
            public ReportItem(string OldPatientName, string OldPatientId, string NewPatientName, string NewPatientId, string modality, int failedAnonymization, int failedUploads, int successfullUploads) {
                oldPatientName = OldPatientName;
                oldPatientId = OldPatientId;
                newPatientName = NewPatientName;
                newPatientId = NewPatientId;
                this.modality = modality;
                this.failedAnonymization = failedAnonymization;
                this.failedUploads = failedUploads;
                this.successfullUploads = successfullUploads;
            }
            /// <summary>
            /// Field order must match the header written in SaveToFile_Button_Click. Each item ends
            /// with CRLF, so joined items give one line per patient. A list of modalities is quoted,
            /// as it holds commas.
            /// </summary>
            public override string ToString() => $"{oldPatientName},{oldPatientId},{newPatientName},{newPatientId},{(modality?.Contains(",") == true ? $"\"{modality}\"" : modality)},{failedAnonymization},{failedUploads},{successfullUploads}\r\n";
        }
    }
}
