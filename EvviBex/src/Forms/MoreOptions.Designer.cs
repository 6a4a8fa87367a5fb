namespace EvviBex.Classes.Forms
{
    partial class MoreOptions
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.Original_RadioButton = new System.Windows.Forms.RadioButton();
            this.Standardized_RadioButton = new System.Windows.Forms.RadioButton();
            this.FolderStructure_GroupBox = new System.Windows.Forms.GroupBox();
            this.Title_Label = new System.Windows.Forms.Label();
            this.Ok_Button = new System.Windows.Forms.Button();
            this.Modality_CheckBox = new System.Windows.Forms.CheckBox();
            this.Modalities_GroupBox = new System.Windows.Forms.GroupBox();
            this.XRay_CheckBox = new System.Windows.Forms.CheckBox();
            this.MRI_CheckBox = new System.Windows.Forms.CheckBox();
            this.CT_CheckBox = new System.Windows.Forms.CheckBox();
            this.RandomizePatientOrder_CheckBox = new System.Windows.Forms.CheckBox();
            this.AnonymizeImageDates_CheckBox = new System.Windows.Forms.CheckBox();
            this.AppendTimePoint_CheckBox = new System.Windows.Forms.CheckBox();
            this.RemovePrivateTags_CheckBox = new System.Windows.Forms.CheckBox();
            this.Base = new System.Windows.Forms.Panel();
            this.RemovePatientDemographicTags_CheckBox = new System.Windows.Forms.CheckBox();
            this.RemoveInstitutionTags_CheckBox = new System.Windows.Forms.CheckBox();
            this.FolderStructure_GroupBox.SuspendLayout();
            this.Modalities_GroupBox.SuspendLayout();
            this.Base.SuspendLayout();
            this.SuspendLayout();
            // 
            // Original_RadioButton
            // 
            this.Original_RadioButton.AutoSize = true;
            this.Original_RadioButton.Location = new System.Drawing.Point(50, 28);
            this.Original_RadioButton.Margin = new System.Windows.Forms.Padding(4);
            this.Original_RadioButton.Name = "Original_RadioButton";
            this.Original_RadioButton.Size = new System.Drawing.Size(123, 33);
            this.Original_RadioButton.TabIndex = 0;
            this.Original_RadioButton.TabStop = true;
            this.Original_RadioButton.Text = "Original";
            this.Original_RadioButton.UseVisualStyleBackColor = true;
            // 
            // Standardized_RadioButton
            // 
            this.Standardized_RadioButton.AutoSize = true;
            this.Standardized_RadioButton.Location = new System.Drawing.Point(50, 63);
            this.Standardized_RadioButton.Margin = new System.Windows.Forms.Padding(4);
            this.Standardized_RadioButton.Name = "Standardized_RadioButton";
            this.Standardized_RadioButton.Size = new System.Drawing.Size(330, 33);
            this.Standardized_RadioButton.TabIndex = 1;
            this.Standardized_RadioButton.TabStop = true;
            this.Standardized_RadioButton.Text = "Patient/Study/Series/Image";
            this.Standardized_RadioButton.UseVisualStyleBackColor = true;
            // 
            // FolderStructure_GroupBox
            // 
            this.FolderStructure_GroupBox.Controls.Add(this.Original_RadioButton);
            this.FolderStructure_GroupBox.Controls.Add(this.Standardized_RadioButton);
            this.FolderStructure_GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.FolderStructure_GroupBox.Location = new System.Drawing.Point(8, 64);
            this.FolderStructure_GroupBox.Margin = new System.Windows.Forms.Padding(4);
            this.FolderStructure_GroupBox.Name = "FolderStructure_GroupBox";
            this.FolderStructure_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.FolderStructure_GroupBox.Size = new System.Drawing.Size(404, 102);
            this.FolderStructure_GroupBox.TabIndex = 2;
            this.FolderStructure_GroupBox.TabStop = false;
            this.FolderStructure_GroupBox.Text = "Folder Structure";
            // 
            // Title_Label
            // 
            this.Title_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold);
            this.Title_Label.Location = new System.Drawing.Point(18, 14);
            this.Title_Label.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new System.Drawing.Size(378, 46);
            this.Title_Label.TabIndex = 3;
            this.Title_Label.Text = "Additional Options";
            this.Title_Label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // Ok_Button
            // 
            this.Ok_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Ok_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Ok_Button.Location = new System.Drawing.Point(124, 522);
            this.Ok_Button.Margin = new System.Windows.Forms.Padding(4);
            this.Ok_Button.Name = "Ok_Button";
            this.Ok_Button.Size = new System.Drawing.Size(445, 48);
            this.Ok_Button.TabIndex = 4;
            this.Ok_Button.Text = "OK";
            this.Ok_Button.UseVisualStyleBackColor = true;
            this.Ok_Button.Click += new System.EventHandler(this.Ok_Button_Click);
            // 
            // Modality_CheckBox
            // 
            this.Modality_CheckBox.AutoSize = true;
            this.Modality_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Modality_CheckBox.Location = new System.Drawing.Point(26, 178);
            this.Modality_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.Modality_CheckBox.Name = "Modality_CheckBox";
            this.Modality_CheckBox.Size = new System.Drawing.Size(242, 33);
            this.Modality_CheckBox.TabIndex = 5;
            this.Modality_CheckBox.Text = "Specific Modalities";
            this.Modality_CheckBox.UseVisualStyleBackColor = true;
            this.Modality_CheckBox.CheckedChanged += new System.EventHandler(this.Modality_CheckBox_CheckedChanged);
            // 
            // Modalities_GroupBox
            // 
            this.Modalities_GroupBox.Controls.Add(this.XRay_CheckBox);
            this.Modalities_GroupBox.Controls.Add(this.MRI_CheckBox);
            this.Modalities_GroupBox.Controls.Add(this.CT_CheckBox);
            this.Modalities_GroupBox.Enabled = false;
            this.Modalities_GroupBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F);
            this.Modalities_GroupBox.Location = new System.Drawing.Point(57, 214);
            this.Modalities_GroupBox.Margin = new System.Windows.Forms.Padding(0);
            this.Modalities_GroupBox.Name = "Modalities_GroupBox";
            this.Modalities_GroupBox.Padding = new System.Windows.Forms.Padding(4);
            this.Modalities_GroupBox.Size = new System.Drawing.Size(354, 64);
            this.Modalities_GroupBox.TabIndex = 6;
            this.Modalities_GroupBox.TabStop = false;
            this.Modalities_GroupBox.Text = "Modalities";
            // 
            // XRay_CheckBox
            // 
            this.XRay_CheckBox.AutoSize = true;
            this.XRay_CheckBox.Location = new System.Drawing.Point(9, 30);
            this.XRay_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.XRay_CheckBox.Name = "XRay_CheckBox";
            this.XRay_CheckBox.Size = new System.Drawing.Size(88, 33);
            this.XRay_CheckBox.TabIndex = 0;
            this.XRay_CheckBox.Text = "Xray";
            this.XRay_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MRI_CheckBox
            // 
            this.MRI_CheckBox.AutoSize = true;
            this.MRI_CheckBox.Location = new System.Drawing.Point(124, 30);
            this.MRI_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.MRI_CheckBox.Name = "MRI_CheckBox";
            this.MRI_CheckBox.Size = new System.Drawing.Size(82, 33);
            this.MRI_CheckBox.TabIndex = 1;
            this.MRI_CheckBox.Text = "MRI";
            this.MRI_CheckBox.UseVisualStyleBackColor = true;
            // 
            // CT_CheckBox
            // 
            this.CT_CheckBox.AutoSize = true;
            this.CT_CheckBox.Location = new System.Drawing.Point(231, 30);
            this.CT_CheckBox.Margin = new System.Windows.Forms.Padding(4);
            this.CT_CheckBox.Name = "CT_CheckBox";
            this.CT_CheckBox.Size = new System.Drawing.Size(72, 33);
            this.CT_CheckBox.TabIndex = 2;
            this.CT_CheckBox.Text = "CT";
            this.CT_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RandomizePatientOrder_CheckBox
            // 
            this.RandomizePatientOrder_CheckBox.AutoSize = true;
            this.RandomizePatientOrder_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RandomizePatientOrder_CheckBox.Location = new System.Drawing.Point(26, 291);
            this.RandomizePatientOrder_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.RandomizePatientOrder_CheckBox.Name = "RandomizePatientOrder_CheckBox";
            this.RandomizePatientOrder_CheckBox.Size = new System.Drawing.Size(303, 33);
            this.RandomizePatientOrder_CheckBox.TabIndex = 7;
            this.RandomizePatientOrder_CheckBox.Text = "Randomize patient order";
            this.RandomizePatientOrder_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AnonymizeImageDates_CheckBox
            // 
            this.AnonymizeImageDates_CheckBox.AutoSize = true;
            this.AnonymizeImageDates_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AnonymizeImageDates_CheckBox.Location = new System.Drawing.Point(26, 327);
            this.AnonymizeImageDates_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.AnonymizeImageDates_CheckBox.Name = "AnonymizeImageDates_CheckBox";
            this.AnonymizeImageDates_CheckBox.Size = new System.Drawing.Size(294, 33);
            this.AnonymizeImageDates_CheckBox.TabIndex = 8;
            this.AnonymizeImageDates_CheckBox.Text = "Anonymize image dates";
            this.AnonymizeImageDates_CheckBox.UseVisualStyleBackColor = true;
            // 
            // AppendTimePoint_CheckBox
            // 
            this.AppendTimePoint_CheckBox.AutoSize = true;
            this.AppendTimePoint_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AppendTimePoint_CheckBox.Location = new System.Drawing.Point(26, 363);
            this.AppendTimePoint_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.AppendTimePoint_CheckBox.Name = "AppendTimePoint_CheckBox";
            this.AppendTimePoint_CheckBox.Size = new System.Drawing.Size(586, 33);
            this.AppendTimePoint_CheckBox.TabIndex = 9;
            this.AppendTimePoint_CheckBox.Text = "Append Patient Name with a randomized time point";
            this.AppendTimePoint_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RemovePrivateTags_CheckBox
            // 
            this.RemovePrivateTags_CheckBox.AutoSize = true;
            this.RemovePrivateTags_CheckBox.Checked = true;
            this.RemovePrivateTags_CheckBox.CheckState = System.Windows.Forms.CheckState.Checked;
            this.RemovePrivateTags_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemovePrivateTags_CheckBox.Location = new System.Drawing.Point(26, 461);
            this.RemovePrivateTags_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.RemovePrivateTags_CheckBox.Name = "RemovePrivateTags_CheckBox";
            this.RemovePrivateTags_CheckBox.Size = new System.Drawing.Size(401, 33);
            this.RemovePrivateTags_CheckBox.TabIndex = 10;
            this.RemovePrivateTags_CheckBox.Text = "Remove non-standard information";
            this.RemovePrivateTags_CheckBox.UseVisualStyleBackColor = true;
            // 
            // Base
            // 
            this.Base.Controls.Add(this.RemoveInstitutionTags_CheckBox);
            this.Base.Controls.Add(this.RemovePatientDemographicTags_CheckBox);
            this.Base.Controls.Add(this.Title_Label);
            this.Base.Controls.Add(this.FolderStructure_GroupBox);
            this.Base.Controls.Add(this.Modality_CheckBox);
            this.Base.Controls.Add(this.Modalities_GroupBox);
            this.Base.Controls.Add(this.AppendTimePoint_CheckBox);
            this.Base.Controls.Add(this.RandomizePatientOrder_CheckBox);
            this.Base.Controls.Add(this.AnonymizeImageDates_CheckBox);
            this.Base.Controls.Add(this.RemovePrivateTags_CheckBox);
            this.Base.Controls.Add(this.Ok_Button);
            this.Base.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Base.Location = new System.Drawing.Point(0, 0);
            this.Base.Margin = new System.Windows.Forms.Padding(4);
            this.Base.Name = "Base";
            this.Base.Size = new System.Drawing.Size(711, 573);
            this.Base.TabIndex = 11;
            // 
            // RemovePatientDemographicTags_CheckBox
            // 
            this.RemovePatientDemographicTags_CheckBox.AutoSize = true;
            this.RemovePatientDemographicTags_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemovePatientDemographicTags_CheckBox.Location = new System.Drawing.Point(26, 396);
            this.RemovePatientDemographicTags_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.RemovePatientDemographicTags_CheckBox.Name = "RemovePatientDemographicTags_CheckBox";
            this.RemovePatientDemographicTags_CheckBox.Size = new System.Drawing.Size(670, 33);
            this.RemovePatientDemographicTags_CheckBox.TabIndex = 11;
            this.RemovePatientDemographicTags_CheckBox.Text = "Remove patient demographic information (ie: sex, ethnicity)";
            this.RemovePatientDemographicTags_CheckBox.UseVisualStyleBackColor = true;
            // 
            // RemoveInstitutionTags_CheckBox
            // 
            this.RemoveInstitutionTags_CheckBox.AutoSize = true;
            this.RemoveInstitutionTags_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.RemoveInstitutionTags_CheckBox.Location = new System.Drawing.Point(26, 428);
            this.RemoveInstitutionTags_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.RemoveInstitutionTags_CheckBox.Name = "RemoveInstitutionTags_CheckBox";
            this.RemoveInstitutionTags_CheckBox.Size = new System.Drawing.Size(515, 33);
            this.RemoveInstitutionTags_CheckBox.TabIndex = 12;
            this.RemoveInstitutionTags_CheckBox.Text = "Remove Physician and Institution information";
            this.RemoveInstitutionTags_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MoreOptions
            // 
            this.AcceptButton = this.Ok_Button;
            this.AutoScaleDimensions = new System.Drawing.SizeF(144F, 144F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(711, 573);
            this.Controls.Add(this.Base);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "MoreOptions";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "More Options";
            this.FolderStructure_GroupBox.ResumeLayout(false);
            this.FolderStructure_GroupBox.PerformLayout();
            this.Modalities_GroupBox.ResumeLayout(false);
            this.Modalities_GroupBox.PerformLayout();
            this.Base.ResumeLayout(false);
            this.Base.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion

        private System.Windows.Forms.RadioButton Original_RadioButton;
        private System.Windows.Forms.RadioButton Standardized_RadioButton;
        private System.Windows.Forms.GroupBox FolderStructure_GroupBox;
        private System.Windows.Forms.Label Title_Label;
        private System.Windows.Forms.Button Ok_Button;
        private System.Windows.Forms.CheckBox Modality_CheckBox;
        private System.Windows.Forms.GroupBox Modalities_GroupBox;
        private System.Windows.Forms.CheckBox XRay_CheckBox;
        private System.Windows.Forms.CheckBox MRI_CheckBox;
        private System.Windows.Forms.CheckBox CT_CheckBox;
        private System.Windows.Forms.CheckBox RandomizePatientOrder_CheckBox;
        private System.Windows.Forms.CheckBox AnonymizeImageDates_CheckBox;
        private System.Windows.Forms.CheckBox AppendTimePoint_CheckBox;
        private System.Windows.Forms.CheckBox RemovePrivateTags_CheckBox;
        private System.Windows.Forms.Panel Base;
        private System.Windows.Forms.CheckBox RemoveInstitutionTags_CheckBox;
        private System.Windows.Forms.CheckBox RemovePatientDemographicTags_CheckBox;
    }
}
