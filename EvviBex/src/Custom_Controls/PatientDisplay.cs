/*
 * Drives a WinForms patient list through a scan and then lets the user browse its images. The scan
 * thread calls Reset, then OnScanProgress and AddPatientToTable as it goes, then FinishedScan;
 * each of these re-enters itself on the UI thread. Each grid row's Tag holds its Patient, so
 * clicks, double-clicks and selection changes work from the row back to the patient. A selection
 * change rebuilds the thumbnail strip through ShowThumbnails, which also sets displayedPatients.
 * Thumbnail double-clicks and the context menu then pass that list to ShowViewer, which opens a
 * MultiSeriesViewer. Checked counts are read from MainForm.patients, which is shared with the rest
 * of the program.
 */
using RENTAREX;
using RENTAREX.Extensions;
using EvviBex.Classes.Forms;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    /// <summary>
    /// Shows scan progress, then lists found patients and thumbnails of every series of the
    /// selected rows. Methods called from the scan thread marshal onto the UI thread with Invoke,
    /// which blocks the caller until the UI thread has run them.
    /// </summary>
    public class PatientDisplay : UserControl
    {
        /// <summary>
        /// Called when a Patient is checked or unchecked.
        /// The parameter is a tally of all checked Patients.
        /// </summary>
        internal Action<int> OnPatientsCheckedChanged;

        /// <summary>
        /// Owns the context menu strip, which is built with this container, so Dispose releases the
        /// menu along with it.
        /// </summary>
        private IContainer components;
        private ProgressBar ProgressBar;
        private Label FilesFound_Label;
        private DataGridView DataGridView;
        /// <summary>
        /// Sizes each added thumbnail as a square that fits the strip's height, because the strip
        /// flows left to right.
        /// </summary>
        private ScrollFlowLayoutPanel SelectedPatientThumbnails_FlowLayoutPanel;
        private Panel Base;
        private DataGridViewCheckBoxColumn Checked;
        private DataGridViewTextBoxColumn PatientName;
        private DataGridViewTextBoxColumn PatientID;
        private DataGridViewTextBoxColumn DateOfBirth;
        private ContextMenuStrip Patient_ContextMenuStrip;
        private ToolStripMenuItem openImagesToolStripMenuItem;

        public PatientDisplay()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Worker Thread Safe
        /// </summary>
        internal void FinishedScan()
        {
            // Invoke runs this same method again on the UI thread. There InvokeRequired is false,
            // so only the else branch does the work.
            if (InvokeRequired == true)
            {
                Invoke(new Action(FinishedScan));
            }
            else
            {
                SelectedPatientThumbnails_FlowLayoutPanel.Visible = true;
                // After the scan, the progress bar is hidden and the thumbnail strip shown, so the
                // grid shrinks by the strip's height instead of the bar's. Reset does the reverse.
                DataGridView.Height = this.Height - 
                                      DataGridView.Margin.Vertical -
                                      FilesFound_Label.Height - 
                                      FilesFound_Label.Margin.Vertical - 
                                      SelectedPatientThumbnails_FlowLayoutPanel.Height - 
                                      SelectedPatientThumbnails_FlowLayoutPanel.Margin.Vertical;
                ProgressBar.Visible = false;
                // With no patients, the count callback and the thumbnail refresh are skipped, and
                // the strip is shown empty.
                if (MainForm.patients != null && MainForm.patients.Length > 0)
                {
                    OnPatientsCheckedChanged?.Invoke(MainForm.patients.PatientsChecked());    // Initial PatientCheckedChange since we select all of them at the beginning.
                    // Fills the thumbnail strip for whatever rows are selected when the scan ends.
                    DataGridView_SelectionChanged();
                }
            }
        }

        public delegate void ReportProgress(int files_processed, int files_total, int dicom_found, int patients_found);
        /// <summary>
        /// Example: (40, 100, 12, 3) gives the label "Progress: 40/100" followed by "DICOM Found:
        /// 12" and "Patients Found: 3", and fills the bar to 40 of 100.
        /// </summary>
        internal void OnScanProgress(int files_processed, int files_total, int dicom_found, int patients_found)
        {
            if (InvokeRequired == true)
            {
                // The arguments are boxed in the same order as the ReportProgress parameters.
                Invoke(new ReportProgress(OnScanProgress), new object[] { files_processed, files_total, dicom_found, patients_found });
            }
            else
            {
                FilesFound_Label.Text  = "Progress: " + files_processed + "/" + files_total +
                                                       "        DICOM Found: " + dicom_found +
                                                       "        Patients Found: " + patients_found;
                // Maximum is set before Value, so a growing total does not leave Value out of
                // range. files_processed above files_total would still throw.
                ProgressBar.Maximum = files_total;
                ProgressBar.Value =  files_processed;
            }
        }

        public delegate void NewPatientFound(Patient patient);
        internal void AddPatientToTable(Patient patient)
        {
            if (InvokeRequired == true)
            {
                Invoke(new NewPatientFound(AddPatientToTable), new object[] { patient });
            }
            else
            {
                // Rows start checked. The patient and its row refer to each other, and the click
                // handlers find the patient through the row's Tag.
                int rowIndex = DataGridView.Rows.Add(new object[] { CheckState.Checked,
                                                                    patient.Name,
                                                                    patient.ID,
                                                                    patient.DateOfBirth});
                patient.row = DataGridView.Rows[rowIndex];
                patient.row.Tag = patient;
                DataGridView.DisplayedRowCount(true);
            }
        }

        /// <summary>
        /// Builds one CheckedThumbnailBox for every series of every study of the given patients. An
        /// empty list only clears the strip.
        /// </summary>
        internal void ShowThumbnails(List<Patient> patients)
        {
            // Disposing a thumbnail also takes it out of the panel.
            while (SelectedPatientThumbnails_FlowLayoutPanel.Controls.Count > 0)
                SelectedPatientThumbnails_FlowLayoutPanel.Controls[0].Dispose();

            // Thumbnail double-clicks and the "Open Images" menu open viewers on this list.
            displayedPatients = patients;
            foreach (Patient patient in patients)
            {
                foreach (Study study in patient.Studies.Values)
                {
                    foreach (Series series in study.Series.Values)
                    {
                        CheckedThumbnailBox checkedBox = new CheckedThumbnailBox(series);
                        // Uses the one-argument ShowViewer overload, so a double-click opens every
                        // displayed patient with that series preselected.
                        checkedBox.DoubleClickAction = ShowViewer;
                        // Add sizes the box to a square before parenting it to the strip.
                        SelectedPatientThumbnails_FlowLayoutPanel.Add(checkedBox);
                    }
                }
            }
        }

        // When clicked, mark for removal
        private void DataGridView_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            // Column 0 is the read-only check column, so checking goes through the patient, not
            // grid editing. RowIndex -1 is the header row.
            if (MainForm.patients != null && e.ColumnIndex == 0 && e.RowIndex > -1)
            {
                (DataGridView.Rows[e.RowIndex].Tag as Patient).ToggleCheckedState();
            }
        }

        // When a cell's value changes, patient list is being reduced
        private void DataGridView_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Any cell change recounts all checked patients, whichever column changed.
            OnPatientsCheckedChanged?.Invoke(MainForm.patients == null ? 0 : MainForm.patients.PatientsChecked());
        }

        /// <summary>
        /// Starts empty, so "Open Images" used before any selection change opens a viewer with no
        /// patients.
        /// </summary>
        public List<Patient> displayedPatients = new List<Patient>();
        /// <summary>
        /// The text stays only until the next OnScanProgress or Reset replaces it.
        /// </summary>
        public void SetText(string text)
        {
            // check it needs invoking (if called from another thread)
            if (InvokeRequired == true)
            {
                Invoke(new Action<string>(SetText), new object[] { text });
            }
            else
            {
                // otherwise, update it normally
                FilesFound_Label.Text = text;
            }
        }

        /// <summary>
        /// Puts the control back in its pre-scan layout. It empties the grid and the strip, and
        /// shows the progress bar at zero.
        /// </summary>
        internal void Reset()
        {
            // check it needs invoking (if called from another thread)
            if (InvokeRequired == true)
            {
                Invoke(new Action(Reset));
            }
            else
            {
                // otherwise, update it normally
                FilesFound_Label.Text = "Progress: 0/0";

                SelectedPatientThumbnails_FlowLayoutPanel.Visible = false;
                while (SelectedPatientThumbnails_FlowLayoutPanel.Controls.Count > 0)
                    SelectedPatientThumbnails_FlowLayoutPanel.Controls[0].Dispose();

                // Zero is within range whatever Maximum the last scan left, because Minimum keeps
                // its default of zero.
                ProgressBar.Value = 0;
                ProgressBar.Visible = true;

                DataGridView.Rows.Clear();
                // At designer sizes this gives 299 - 4 - 16 - 0 - 18 - 10 = 251, so the grid ends
                // just above the bar. FinishedScan subtracts the 100-pixel strip and its margin
                // instead.
                DataGridView.Height = this.Height - 
                                      DataGridView.Margin.Vertical - 
                                      FilesFound_Label.Height - 
                                      FilesFound_Label.Margin.Vertical - 
                                      ProgressBar.Height - 
                                      ProgressBar.Margin.Vertical;
            }
        }

        /// <summary>
        /// The defaulted parameters let FinishedScan call this directly.
        /// </summary>
        private void DataGridView_SelectionChanged(object sender = null, EventArgs e = null)
        {
            // Patients are collected in SelectedRows order. Rows whose Tag is not a Patient are
            // skipped.
            List<Patient> patients = new List<Patient>();
            foreach (DataGridViewRow selectedRow in DataGridView.SelectedRows)
            {
                if (selectedRow.Tag is Patient patient)
                {
                    patients.Add(patient);
                }
            }
            // This replaces both the thumbnails and displayedPatients. When nothing is selected,
            // the strip is cleared and the list becomes empty.
            ShowThumbnails(patients);
        }

        /// <summary>
        /// Has the one-Series shape that thumbnails take as their double-click action, and forwards
        /// to the list overload with displayedPatients.
        /// </summary>
        private void ShowViewer(Series series = null)
        {
            ShowViewer(displayedPatients, series);
        }

        /// <summary>
        /// Show opens the viewer without blocking. When series is null, the viewer gets only the
        /// patient list.
        /// </summary>
        private void ShowViewer(List<Patient> patients, Series series = null)
        {
            MultiSeriesViewer seriesViewer = null;
            try
            {
                seriesViewer = new MultiSeriesViewer(patients);
                if (series != null)
                {
                    // Key 0 targets the first viewer pane.
                    seriesViewer.ShowSeries(new Dictionary<int, Series>() { { 0, series } }); // init the first viewer with the selected series
                }
                seriesViewer.Show();
            }
            catch (Exception ex)
            {
                // The error is logged and then reported in a message box, and no viewer stays
                // open.
                Logging.Log(ex, false);
                MessageBox.Show(ex.Message);
                // A viewer that failed partway through setup is closed so it does not linger.
                if (seriesViewer != null && seriesViewer.IsDisposed == false)
                {
                    seriesViewer.Close();
                }
            }
        }

        private void DataGridView_CellDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            // Only a double-click on the Patient Name column opens a viewer, for that one patient.
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                // Uses a direct cast, so a row whose Tag is not a Patient throws here instead of
                // passing null on.
                ShowViewer(new List<Patient>() { (Patient)DataGridView.Rows[e.RowIndex].Tag });
            }
        }

        /// <summary>
        /// Opens the patients behind the current thumbnails, that is, the last selected rows,
        /// whether or not they are checked.
        /// </summary>
        private void openImagesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ShowViewer(displayedPatients);
        }

        /// <summary>
        /// Disposing the components container releases the context menu strip before the base
        /// control disposes its child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Base fills the control and holds the label, grid, bar and strip. The bar and the strip
        /// are both anchored to the bottom, and each is visible in turn: the bar while scanning and
        /// the strip afterwards. The grid is anchored on all sides, and its height is set in code
        /// at each switch between the two.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            ProgressBar = new ProgressBar();
            FilesFound_Label = new Label();
            DataGridView = new DataGridView();
            Checked = new DataGridViewCheckBoxColumn();
            PatientName = new DataGridViewTextBoxColumn();
            PatientID = new DataGridViewTextBoxColumn();
            DateOfBirth = new DataGridViewTextBoxColumn();
            Base = new Panel();
            SelectedPatientThumbnails_FlowLayoutPanel = new ScrollFlowLayoutPanel();
            Patient_ContextMenuStrip = new ContextMenuStrip(components);
            openImagesToolStripMenuItem = new ToolStripMenuItem();
            ((ISupportInitialize)DataGridView).BeginInit();
            Base.SuspendLayout();
            Patient_ContextMenuStrip.SuspendLayout();
            SuspendLayout();
            // 
            // ProgressBar
            // 
            ProgressBar.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            ProgressBar.Location = new Point(5, 276);
            ProgressBar.Margin = new Padding(5, 5, 5, 5);
            ProgressBar.Name = "ProgressBar";
            ProgressBar.Size = new Size(610, 18);
            ProgressBar.Style = ProgressBarStyle.Continuous;
            ProgressBar.TabIndex = 6;
            // 
            // FilesFound_Label
            // 
            FilesFound_Label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            FilesFound_Label.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FilesFound_Label.Location = new Point(0, 0);
            FilesFound_Label.Margin = new Padding(0);
            FilesFound_Label.Name = "FilesFound_Label";
            FilesFound_Label.Size = new Size(620, 16);
            FilesFound_Label.TabIndex = 4;
            FilesFound_Label.Text = "Files: null";
            FilesFound_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // DataGridView
            // 
            DataGridView.AllowUserToAddRows = false;
            DataGridView.AllowUserToDeleteRows = false;
            DataGridView.AllowUserToResizeRows = false;
            DataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.AllCells;
            DataGridView.AutoSizeRowsMode = DataGridViewAutoSizeRowsMode.DisplayedCells;
            DataGridView.BackgroundColor = SystemColors.Control;
            dataGridViewCellStyle1.Alignment = DataGridViewContentAlignment.MiddleLeft;
            dataGridViewCellStyle1.BackColor = SystemColors.ControlDark;
            dataGridViewCellStyle1.Font = new Font("Microsoft Sans Serif", 9.25F);
            dataGridViewCellStyle1.ForeColor = SystemColors.WindowText;
            dataGridViewCellStyle1.SelectionBackColor = SystemColors.Highlight;
            dataGridViewCellStyle1.SelectionForeColor = SystemColors.HighlightText;
            dataGridViewCellStyle1.WrapMode = DataGridViewTriState.False;
            DataGridView.ColumnHeadersDefaultCellStyle = dataGridViewCellStyle1;
            DataGridView.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            DataGridView.Columns.AddRange(new DataGridViewColumn[] { Checked, PatientName, PatientID, DateOfBirth });
            DataGridView.ContextMenuStrip = Patient_ContextMenuStrip;
            DataGridView.Location = new Point(2, 18);
            DataGridView.Margin = new Padding(2, 2, 2, 2);
            DataGridView.Name = "DataGridView";
            DataGridView.RowHeadersVisible = false;
            DataGridView.RowHeadersWidthSizeMode = DataGridViewRowHeadersWidthSizeMode.DisableResizing;
            dataGridViewCellStyle2.Font = new Font("Microsoft Sans Serif", 9.25F);
            DataGridView.RowsDefaultCellStyle = dataGridViewCellStyle2;
            DataGridView.ScrollBars = ScrollBars.Vertical;
            DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            DataGridView.Size = new Size(616, 227);
            DataGridView.TabIndex = 1;
            DataGridView.CellContentClick += DataGridView_CellContentClick;
            DataGridView.CellDoubleClick += DataGridView_CellDoubleClick;
            DataGridView.CellValueChanged += DataGridView_CellValueChanged;
            DataGridView.SelectionChanged += DataGridView_SelectionChanged;
            // 
            // Checked
            // 
            Checked.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            Checked.FillWeight = 50F;
            Checked.HeaderText = "Select";
            Checked.MinimumWidth = 25;
            Checked.Name = "Checked";
            Checked.ReadOnly = true;
            Checked.Resizable = DataGridViewTriState.True;
            Checked.SortMode = DataGridViewColumnSortMode.Automatic;
            Checked.ThreeState = true;
            Checked.ToolTipText = "Selected items will be included in the anonymization.";
            // 
            // PatientName
            // 
            PatientName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PatientName.FillWeight = 200F;
            PatientName.HeaderText = "Patient Name";
            PatientName.MinimumWidth = 75;
            PatientName.Name = "PatientName";
            PatientName.ReadOnly = true;
            // 
            // PatientID
            // 
            PatientID.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            PatientID.FillWeight = 125F;
            PatientID.HeaderText = "Patient ID";
            PatientID.MinimumWidth = 75;
            PatientID.Name = "PatientID";
            PatientID.ReadOnly = true;
            // 
            // DateOfBirth
            // 
            DateOfBirth.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            DateOfBirth.FillWeight = 75F;
            DateOfBirth.HeaderText = "Birthdate";
            DateOfBirth.MinimumWidth = 75;
            DateOfBirth.Name = "DateOfBirth";
            DateOfBirth.ReadOnly = true;
            DateOfBirth.ToolTipText = "YYYYMMDD";
            // 
            // Base
            // 
            Base.Controls.Add(FilesFound_Label);
            Base.Controls.Add(DataGridView);
            Base.Controls.Add(ProgressBar);
            Base.Controls.Add(SelectedPatientThumbnails_FlowLayoutPanel);
            Base.Dock = DockStyle.Fill;
            Base.Location = new Point(0, 0);
            Base.Name = "Base";
            Base.Size = new Size(620, 299);
            Base.TabIndex = 8;
            // 
            // SelectedPatientThumbnails_FlowLayoutPanel
            // 
            SelectedPatientThumbnails_FlowLayoutPanel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            SelectedPatientThumbnails_FlowLayoutPanel.AutoScroll = true;
            SelectedPatientThumbnails_FlowLayoutPanel.BackColor = SystemColors.ControlDark;
            SelectedPatientThumbnails_FlowLayoutPanel.BorderStyle = BorderStyle.FixedSingle;
            SelectedPatientThumbnails_FlowLayoutPanel.Cursor = Cursors.Default;
            SelectedPatientThumbnails_FlowLayoutPanel.Location = new Point(0, 199);
            SelectedPatientThumbnails_FlowLayoutPanel.Name = "SelectedPatientThumbnails_FlowLayoutPanel";
            SelectedPatientThumbnails_FlowLayoutPanel.Size = new Size(620, 100);
            SelectedPatientThumbnails_FlowLayoutPanel.TabIndex = 7;
            SelectedPatientThumbnails_FlowLayoutPanel.Visible = false;
            SelectedPatientThumbnails_FlowLayoutPanel.WrapContents = false;
            // 
            // Patient_ContextMenuStrip
            // 
            Patient_ContextMenuStrip.Items.AddRange(new ToolStripItem[] { openImagesToolStripMenuItem });
            Patient_ContextMenuStrip.Name = "Patient_ContextMenuStrip";
            Patient_ContextMenuStrip.Size = new Size(145, 26);
            // 
            // openImagesToolStripMenuItem
            // 
            openImagesToolStripMenuItem.Name = "openImagesToolStripMenuItem";
            openImagesToolStripMenuItem.Size = new Size(144, 22);
            openImagesToolStripMenuItem.Text = "Open Images";
            openImagesToolStripMenuItem.ToolTipText = "Open a DICOM Viewer containing all highlighted patient images.";
            openImagesToolStripMenuItem.Click += openImagesToolStripMenuItem_Click;
            // 
            // PatientDisplay
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            Controls.Add(Base);
            Name = "PatientDisplay";
            Size = new Size(620, 299);
            ((ISupportInitialize)DataGridView).EndInit();
            Base.ResumeLayout(false);
            Patient_ContextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
