namespace EvviBex.Classes.Custom_Controls
{
    partial class PatientNameAndId
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Base = new System.Windows.Forms.Panel();
            this.FreeText = new System.Windows.Forms.TableLayoutPanel();
            this.PatientName_Label = new System.Windows.Forms.Label();
            this.PatientName_TextBox = new System.Windows.Forms.TextBox();
            this.PatientName_TextBox_ErrorLabel = new System.Windows.Forms.Label();
            this.PatientId_TextBox = new System.Windows.Forms.TextBox();
            this.PatientId_TextBox_ErrorLabel = new System.Windows.Forms.Label();
            this.PatientId_Label = new System.Windows.Forms.Label();
            this.DropDown = new System.Windows.Forms.Panel();
            this.DropDown_Label = new System.Windows.Forms.Label();
            this.ComboBox = new System.Windows.Forms.ComboBox();
            this.ComboBox_ErrorLabel = new System.Windows.Forms.Label();
            this.Base.SuspendLayout();
            this.FreeText.SuspendLayout();
            this.DropDown.SuspendLayout();
            this.SuspendLayout();
            // 
            // Base
            // 
            this.Base.Controls.Add(this.FreeText);
            this.Base.Controls.Add(this.DropDown);
            this.Base.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Base.Location = new System.Drawing.Point(0, 0);
            this.Base.Name = "Base";
            this.Base.Size = new System.Drawing.Size(335, 57);
            this.Base.TabIndex = 1;
            // 
            // FreeText
            // 
            this.FreeText.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.FreeText.ColumnCount = 3;
            this.FreeText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FreeText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FreeText.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this.FreeText.Controls.Add(this.PatientName_Label, 0, 0);
            this.FreeText.Controls.Add(this.PatientName_TextBox, 1, 0);
            this.FreeText.Controls.Add(this.PatientName_TextBox_ErrorLabel, 2, 0);
            this.FreeText.Controls.Add(this.PatientId_TextBox, 1, 1);
            this.FreeText.Controls.Add(this.PatientId_TextBox_ErrorLabel, 2, 1);
            this.FreeText.Controls.Add(this.PatientId_Label, 0, 1);
            this.FreeText.Location = new System.Drawing.Point(0, 0);
            this.FreeText.Name = "FreeText";
            this.FreeText.RowCount = 2;
            this.FreeText.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.FreeText.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Percent, 50F));
            this.FreeText.Size = new System.Drawing.Size(335, 57);
            this.FreeText.TabIndex = 6;
            // 
            // PatientName_Label
            // 
            this.PatientName_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PatientName_Label.AutoSize = true;
            this.PatientName_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.PatientName_Label.Location = new System.Drawing.Point(0, 6);
            this.PatientName_Label.Margin = new System.Windows.Forms.Padding(0);
            this.PatientName_Label.Name = "PatientName_Label";
            this.PatientName_Label.Size = new System.Drawing.Size(89, 16);
            this.PatientName_Label.TabIndex = 0;
            this.PatientName_Label.Text = "Patient Name";
            // 
            // PatientName_TextBox
            // 
            this.PatientName_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.PatientName_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.PatientName_TextBox.Location = new System.Drawing.Point(89, 3);
            this.PatientName_TextBox.Margin = new System.Windows.Forms.Padding(0);
            this.PatientName_TextBox.Name = "PatientName_TextBox";
            this.PatientName_TextBox.Size = new System.Drawing.Size(189, 22);
            this.PatientName_TextBox.TabIndex = 1;
            // 
            // PatientName_TextBox_ErrorLabel
            // 
            this.PatientName_TextBox_ErrorLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.PatientName_TextBox_ErrorLabel.AutoSize = true;
            this.PatientName_TextBox_ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PatientName_TextBox_ErrorLabel.Location = new System.Drawing.Point(287, 7);
            this.PatientName_TextBox_ErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.PatientName_TextBox_ErrorLabel.Name = "PatientName_TextBox_ErrorLabel";
            this.PatientName_TextBox_ErrorLabel.Size = new System.Drawing.Size(38, 13);
            this.PatientName_TextBox_ErrorLabel.TabIndex = 2;
            this.PatientName_TextBox_ErrorLabel.Text = "Invalid";
            this.PatientName_TextBox_ErrorLabel.Visible = false;
            // 
            // PatientId_TextBox
            // 
            this.PatientId_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right)));
            this.PatientId_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.PatientId_TextBox.Location = new System.Drawing.Point(89, 31);
            this.PatientId_TextBox.Margin = new System.Windows.Forms.Padding(0);
            this.PatientId_TextBox.Name = "PatientId_TextBox";
            this.PatientId_TextBox.Size = new System.Drawing.Size(189, 22);
            this.PatientId_TextBox.TabIndex = 5;
            // 
            // PatientId_TextBox_ErrorLabel
            // 
            this.PatientId_TextBox_ErrorLabel.Anchor = System.Windows.Forms.AnchorStyles.None;
            this.PatientId_TextBox_ErrorLabel.AutoSize = true;
            this.PatientId_TextBox_ErrorLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.PatientId_TextBox_ErrorLabel.Location = new System.Drawing.Point(287, 36);
            this.PatientId_TextBox_ErrorLabel.Margin = new System.Windows.Forms.Padding(0);
            this.PatientId_TextBox_ErrorLabel.Name = "PatientId_TextBox_ErrorLabel";
            this.PatientId_TextBox_ErrorLabel.Size = new System.Drawing.Size(38, 13);
            this.PatientId_TextBox_ErrorLabel.TabIndex = 4;
            this.PatientId_TextBox_ErrorLabel.Text = "Invalid";
            this.PatientId_TextBox_ErrorLabel.Visible = false;
            // 
            // PatientId_Label
            // 
            this.PatientId_Label.Anchor = System.Windows.Forms.AnchorStyles.Right;
            this.PatientId_Label.AutoSize = true;
            this.PatientId_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.PatientId_Label.Location = new System.Drawing.Point(24, 34);
            this.PatientId_Label.Margin = new System.Windows.Forms.Padding(0);
            this.PatientId_Label.Name = "PatientId_Label";
            this.PatientId_Label.Size = new System.Drawing.Size(65, 16);
            this.PatientId_Label.TabIndex = 3;
            this.PatientId_Label.Text = "Patient ID";
            // 
            // DropDown
            // 
            this.DropDown.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DropDown.Controls.Add(this.DropDown_Label);
            this.DropDown.Controls.Add(this.ComboBox);
            this.DropDown.Controls.Add(this.ComboBox_ErrorLabel);
            this.DropDown.Location = new System.Drawing.Point(0, 0);
            this.DropDown.Name = "DropDown";
            this.DropDown.Size = new System.Drawing.Size(335, 56);
            this.DropDown.TabIndex = 1;
            // 
            // DropDown_Label
            // 
            this.DropDown_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.DropDown_Label.AutoSize = true;
            this.DropDown_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.DropDown_Label.Location = new System.Drawing.Point(37, 33);
            this.DropDown_Label.Name = "DropDown_Label";
            this.DropDown_Label.Size = new System.Drawing.Size(49, 16);
            this.DropDown_Label.TabIndex = 1;
            this.DropDown_Label.Text = "Patient";
            // 
            // ComboBox
            // 
            this.ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.ComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.ComboBox.FormattingEnabled = true;
            this.ComboBox.Location = new System.Drawing.Point(89, 29);
            this.ComboBox.Name = "ComboBox";
            this.ComboBox.Size = new System.Drawing.Size(185, 24);
            this.ComboBox.TabIndex = 0;
            // 
            // ComboBox_ErrorLabel
            // 
            this.ComboBox_ErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.ComboBox_ErrorLabel.AutoSize = true;
            this.ComboBox_ErrorLabel.Location = new System.Drawing.Point(277, 35);
            this.ComboBox_ErrorLabel.Name = "ComboBox_ErrorLabel";
            this.ComboBox_ErrorLabel.Size = new System.Drawing.Size(50, 13);
            this.ComboBox_ErrorLabel.TabIndex = 2;
            this.ComboBox_ErrorLabel.Text = "Required";
            this.ComboBox_ErrorLabel.Visible = false;
            // 
            // PatientNameAndId
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.Base);
            this.Name = "PatientNameAndId";
            this.Size = new System.Drawing.Size(335, 57);
            this.Base.ResumeLayout(false);
            this.FreeText.ResumeLayout(false);
            this.FreeText.PerformLayout();
            this.DropDown.ResumeLayout(false);
            this.DropDown.PerformLayout();
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Panel Base;
        private System.Windows.Forms.Panel DropDown;
        private System.Windows.Forms.ComboBox ComboBox;
        private System.Windows.Forms.Label DropDown_Label;
        private System.Windows.Forms.Label ComboBox_ErrorLabel;
        private System.Windows.Forms.TextBox PatientName_TextBox;
        private System.Windows.Forms.Label PatientName_Label;
        private System.Windows.Forms.Label PatientName_TextBox_ErrorLabel;
        private System.Windows.Forms.Label PatientId_TextBox_ErrorLabel;
        private System.Windows.Forms.TextBox PatientId_TextBox;
        private System.Windows.Forms.Label PatientId_Label;
        private System.Windows.Forms.TableLayoutPanel FreeText;
    }
}
