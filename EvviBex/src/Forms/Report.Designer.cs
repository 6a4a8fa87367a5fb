using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms {
    partial class Report {
        private IContainer components = null;

        protected override void Dispose(bool disposing) {
            if (disposing && components != null) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Report));
            this.Report_DataGridView = new DataGridView();
            this.SaveToFile_Button = new Button();
            this.Close_Button = new Button();
            this.Title_Label = new Label();
            this.OldPatientName = new DataGridViewTextBoxColumn();
            this.OldPatientId = new DataGridViewTextBoxColumn();
            this.NewPatientName = new DataGridViewTextBoxColumn();
            this.NewPatientId = new DataGridViewTextBoxColumn();
            this.Modalities = new DataGridViewTextBoxColumn();
            this.FailedAnonymization = new DataGridViewTextBoxColumn();
            this.FailedUploads = new DataGridViewTextBoxColumn();
            this.SuccessfulUploads = new DataGridViewTextBoxColumn();
            ((ISupportInitialize)this.Report_DataGridView).BeginInit();
            this.SuspendLayout();
            // 
            // Report_DataGridView
            // 
            this.Report_DataGridView.AllowUserToAddRows = false;
            this.Report_DataGridView.AllowUserToDeleteRows = false;
            this.Report_DataGridView.AllowUserToResizeRows = false;
            this.Report_DataGridView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Report_DataGridView.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.Report_DataGridView.ClipboardCopyMode = DataGridViewClipboardCopyMode.EnableWithoutHeaderText;
            this.Report_DataGridView.ColumnHeadersHeight = 34;
            this.Report_DataGridView.Columns.AddRange(new DataGridViewColumn[] {
                this.OldPatientName,
                this.OldPatientId,
                this.NewPatientName,
                this.NewPatientId,
                this.Modalities,
                this.FailedAnonymization,
                this.FailedUploads,
                this.SuccessfulUploads
            });
            this.Report_DataGridView.EditMode = DataGridViewEditMode.EditProgrammatically;
            this.Report_DataGridView.Location = new Point(14, 50);
            this.Report_DataGridView.Margin = new Padding(14, 14, 14, 14);
            this.Report_DataGridView.Name = "Report_DataGridView";
            this.Report_DataGridView.ReadOnly = true;
            this.Report_DataGridView.RowHeadersVisible = false;
            this.Report_DataGridView.RowHeadersWidth = 62;
            this.Report_DataGridView.SelectionMode = DataGridViewSelectionMode.FullRowSelect;
            this.Report_DataGridView.Size = new Size(800, 398);
            this.Report_DataGridView.TabIndex = 0;
            // 
            // SaveToFile_Button
            // 
            this.SaveToFile_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.SaveToFile_Button.Location = new Point(350, 458);
            this.SaveToFile_Button.Margin = new Padding(14, 14, 14, 14);
            this.SaveToFile_Button.Name = "SaveToFile_Button";
            this.SaveToFile_Button.Size = new Size(225, 60);
            this.SaveToFile_Button.TabIndex = 1;
            this.SaveToFile_Button.Text = "Save To File";
            this.SaveToFile_Button.UseVisualStyleBackColor = true;
            this.SaveToFile_Button.Click += new System.EventHandler(this.SaveToFile_Button_Click);
            // 
            // Close_Button
            // 
            this.Close_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.Close_Button.Location = new Point(584, 459);
            this.Close_Button.Margin = new Padding(14, 14, 14, 14);
            this.Close_Button.Name = "Close_Button";
            this.Close_Button.Size = new Size(225, 60);
            this.Close_Button.TabIndex = 2;
            this.Close_Button.Text = "Close";
            this.Close_Button.UseVisualStyleBackColor = true;
            this.Close_Button.Click += new System.EventHandler(this.Close_Button_Click);
            // 
            // Title_Label
            // 
            this.Title_Label.Dock = DockStyle.Top;
            this.Title_Label.Font = new Font("Microsoft Sans Serif", 14.25F, FontStyle.Bold, GraphicsUnit.Point, 0);
            this.Title_Label.Location = new Point(0, 0);
            this.Title_Label.Margin = new Padding(14, 0, 14, 0);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new Size(826, 45);
            this.Title_Label.TabIndex = 3;
            this.Title_Label.Text = "Anonymization Report";
            this.Title_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // OldPatientName
            // 
            this.OldPatientName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.OldPatientName.HeaderText = "Patient Name";
            this.OldPatientName.MinimumWidth = 110;
            this.OldPatientName.Name = "OldPatientName";
            this.OldPatientName.ReadOnly = true;
            // 
            // OldPatientId
            // 
            this.OldPatientId.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.OldPatientId.HeaderText = "Patient ID";
            this.OldPatientId.MinimumWidth = 110;
            this.OldPatientId.Name = "OldPatientId";
            this.OldPatientId.ReadOnly = true;
            // 
            // NewPatientName
            // 
            this.NewPatientName.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.NewPatientName.HeaderText = "New Patient Name";
            this.NewPatientName.MinimumWidth = 110;
            this.NewPatientName.Name = "NewPatientName";
            this.NewPatientName.ReadOnly = true;
            // 
            // NewPatientId
            // 
            this.NewPatientId.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.NewPatientId.HeaderText = "New Patient ID";
            this.NewPatientId.MinimumWidth = 110;
            this.NewPatientId.Name = "NewPatientId";
            this.NewPatientId.ReadOnly = true;
            // 
            // Modalities
            // 
            this.Modalities.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Modalities.HeaderText = "Modalities";
            this.Modalities.MinimumWidth = 8;
            this.Modalities.Name = "Modalities";
            this.Modalities.ReadOnly = true;
            // 
            // FailedAnonymization
            // 
            this.FailedAnonymization.HeaderText = "Failed Anonymization";
            this.FailedAnonymization.MinimumWidth = 8;
            this.FailedAnonymization.Name = "FailedAnonymization";
            this.FailedAnonymization.ReadOnly = true;
            // 
            // FailedUploads
            // 
            this.FailedUploads.HeaderText = "Failed Uploads";
            this.FailedUploads.MinimumWidth = 15;
            this.FailedUploads.Name = "FailedUploads";
            this.FailedUploads.ReadOnly = true;
            // 
            // SuccessfulUploads
            // 
            this.SuccessfulUploads.HeaderText = "Successful Uploads";
            this.SuccessfulUploads.MinimumWidth = 15;
            this.SuccessfulUploads.Name = "SuccessfulUploads";
            this.SuccessfulUploads.ReadOnly = true;
            // 
            // Report
            // 
            this.AutoScaleDimensions = new SizeF(144F, 144F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(826, 536);
            this.Controls.Add(this.Title_Label);
            this.Controls.Add(this.Close_Button);
            this.Controls.Add(this.SaveToFile_Button);
            this.Controls.Add(this.Report_DataGridView);
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(14, 14, 14, 14);
            this.MinimumSize = new Size(661, 338);
            this.Name = "Report";
            this.ShowIcon = false;
            this.Text = "Anonymization Report";
            ((ISupportInitialize)this.Report_DataGridView).EndInit();
            this.ResumeLayout(false);
        }

        private DataGridView Report_DataGridView;
        private Button SaveToFile_Button;
        private Button Close_Button;
        private Label Title_Label;
        private DataGridViewTextBoxColumn OldPatientName;
        private DataGridViewTextBoxColumn OldPatientId;
        private DataGridViewTextBoxColumn NewPatientName;
        private DataGridViewTextBoxColumn NewPatientId;
        private DataGridViewTextBoxColumn Modalities;
        private DataGridViewTextBoxColumn FailedAnonymization;
        private DataGridViewTextBoxColumn FailedUploads;
        private DataGridViewTextBoxColumn SuccessfulUploads;
    }
}
