using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    partial class AboutBox
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel Main_TableLayoutPanel;
        private PictureBox Logo_PictureBox;
        private Label ProductName_Label;
        private Label Version_Label;
        private Label Copyright_Label;
        private Label CompanyName_Label;
        private LinkLabel Website_LinkLabel;
        private Button Ok_Button;
        private Label DisclaimerTitle_Label;
        private Label Disclaimer_Label;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(AboutBox));
            this.Main_TableLayoutPanel = new TableLayoutPanel();
            this.Logo_PictureBox = new PictureBox();
            this.ProductName_Label = new Label();
            this.Version_Label = new Label();
            this.Copyright_Label = new Label();
            this.CompanyName_Label = new Label();
            this.Website_LinkLabel = new LinkLabel();
            this.Ok_Button = new Button();
            this.DisclaimerTitle_Label = new Label();
            this.Disclaimer_Label = new Label();
            this.Main_TableLayoutPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Logo_PictureBox)).BeginInit();
            this.SuspendLayout();
            // 
            // Main_TableLayoutPanel
            // 
            this.Main_TableLayoutPanel.ColumnCount = 2;
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 201F));
            this.Main_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.Main_TableLayoutPanel.Controls.Add(this.Logo_PictureBox, 0, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.ProductName_Label, 0, 5);
            this.Main_TableLayoutPanel.Controls.Add(this.Version_Label, 0, 6);
            this.Main_TableLayoutPanel.Controls.Add(this.Copyright_Label, 0, 7);
            this.Main_TableLayoutPanel.Controls.Add(this.CompanyName_Label, 0, 8);
            this.Main_TableLayoutPanel.Controls.Add(this.Website_LinkLabel, 0, 9);
            this.Main_TableLayoutPanel.Controls.Add(this.Ok_Button, 0, 10);
            this.Main_TableLayoutPanel.Controls.Add(this.DisclaimerTitle_Label, 1, 0);
            this.Main_TableLayoutPanel.Controls.Add(this.Disclaimer_Label, 1, 1);
            this.Main_TableLayoutPanel.Dock = DockStyle.Fill;
            this.Main_TableLayoutPanel.Location = new Point(9, 9);
            this.Main_TableLayoutPanel.Name = "Main_TableLayoutPanel";
            this.Main_TableLayoutPanel.RowCount = 11;
            for (int row = 0; row < 11; row++)
            {
                this.Main_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 9.090908F));
            }
            this.Main_TableLayoutPanel.Size = new Size(410, 216);
            this.Main_TableLayoutPanel.TabIndex = 0;
            // 
            // Logo_PictureBox
            // 
            this.Logo_PictureBox.Dock = DockStyle.Fill;
            this.Logo_PictureBox.Image = global::EvviBex.Properties.Resources.Evrolia_Logo_Final_Blue_Gradient_wbg_sm;
            this.Logo_PictureBox.Location = new Point(3, 3);
            this.Logo_PictureBox.Name = "Logo_PictureBox";
            this.Main_TableLayoutPanel.SetRowSpan(this.Logo_PictureBox, 5);
            this.Logo_PictureBox.Size = new Size(203, 89);
            this.Logo_PictureBox.SizeMode = PictureBoxSizeMode.Zoom;
            this.Logo_PictureBox.TabIndex = 12;
            this.Logo_PictureBox.TabStop = false;
            // 
            // ProductName_Label
            // 
            this.ProductName_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.ProductName_Label.Location = new Point(6, 95);
            this.ProductName_Label.Margin = new Padding(6, 0, 3, 0);
            this.ProductName_Label.MaximumSize = new Size(0, 17);
            this.ProductName_Label.Name = "ProductName_Label";
            this.ProductName_Label.Size = new Size(200, 17);
            this.ProductName_Label.TabIndex = 19;
            this.ProductName_Label.Text = "Product Name";
            this.ProductName_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Version_Label
            // 
            this.Version_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Version_Label.Location = new Point(6, 114);
            this.Version_Label.Margin = new Padding(6, 0, 3, 0);
            this.Version_Label.MaximumSize = new Size(0, 17);
            this.Version_Label.Name = "Version_Label";
            this.Version_Label.Size = new Size(200, 17);
            this.Version_Label.TabIndex = 0;
            this.Version_Label.Text = "Version";
            this.Version_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Copyright_Label
            // 
            this.Copyright_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Copyright_Label.Location = new Point(6, 133);
            this.Copyright_Label.Margin = new Padding(6, 0, 3, 0);
            this.Copyright_Label.MaximumSize = new Size(0, 17);
            this.Copyright_Label.Name = "Copyright_Label";
            this.Copyright_Label.Size = new Size(200, 17);
            this.Copyright_Label.TabIndex = 21;
            this.Copyright_Label.Text = "Copyright";
            this.Copyright_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // CompanyName_Label
            // 
            this.CompanyName_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CompanyName_Label.Location = new Point(6, 152);
            this.CompanyName_Label.Margin = new Padding(6, 0, 3, 0);
            this.CompanyName_Label.MaximumSize = new Size(0, 17);
            this.CompanyName_Label.Name = "CompanyName_Label";
            this.CompanyName_Label.Size = new Size(200, 17);
            this.CompanyName_Label.TabIndex = 22;
            this.CompanyName_Label.Text = "Company Name";
            this.CompanyName_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Website_LinkLabel
            // 
            this.Website_LinkLabel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Website_LinkLabel.Location = new Point(6, 171);
            this.Website_LinkLabel.Margin = new Padding(6, 0, 3, 0);
            this.Website_LinkLabel.MaximumSize = new Size(0, 17);
            this.Website_LinkLabel.Name = "Website_LinkLabel";
            this.Website_LinkLabel.Size = new Size(200, 17);
            this.Website_LinkLabel.TabIndex = 32;
            this.Website_LinkLabel.TabStop = true;
            this.Website_LinkLabel.Text = "Website";
            this.Website_LinkLabel.TextAlign = ContentAlignment.MiddleCenter;
            this.Website_LinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.Website_LinkLabel_LinkClicked);
            // 
            // Ok_Button
            // 
            this.Ok_Button.Anchor = AnchorStyles.None;
            this.Ok_Button.DialogResult = DialogResult.Cancel;
            this.Ok_Button.Location = new Point(67, 194);
            this.Ok_Button.Name = "Ok_Button";
            this.Ok_Button.Size = new Size(75, 18);
            this.Ok_Button.TabIndex = 24;
            this.Ok_Button.Text = "&OK";
            this.Ok_Button.Click += new System.EventHandler(this.okButton_Click);
            // 
            // DisclaimerTitle_Label
            // 
            this.DisclaimerTitle_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.DisclaimerTitle_Label.Font = new Font("Microsoft Sans Serif", 9F, FontStyle.Bold | FontStyle.Underline, GraphicsUnit.Point, 0);
            this.DisclaimerTitle_Label.Location = new Point(212, 0);
            this.DisclaimerTitle_Label.Name = "DisclaimerTitle_Label";
            this.DisclaimerTitle_Label.Size = new Size(195, 19);
            this.DisclaimerTitle_Label.TabIndex = 34;
            this.DisclaimerTitle_Label.Text = "Disclaimer";
            this.DisclaimerTitle_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Disclaimer_Label
            // 
            this.Disclaimer_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Disclaimer_Label.AutoSize = true;
            this.Disclaimer_Label.Location = new Point(212, 19);
            this.Disclaimer_Label.Name = "Disclaimer_Label";
            this.Main_TableLayoutPanel.SetRowSpan(this.Disclaimer_Label, 10);
            this.Disclaimer_Label.Size = new Size(195, 197);
            this.Disclaimer_Label.TabIndex = 33;
            this.Disclaimer_Label.Text = "The image viewer used in this application is a simplified version of digital MRI and X-Ray viewers that you find in hospitals and imaging centres. This tool is not meant for diagnostic use.";
            // 
            // AboutBox
            // 
            this.AcceptButton = this.Ok_Button;
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(428, 234);
            this.Controls.Add(this.Main_TableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(437, 252);
            this.Name = "AboutBox";
            this.Padding = new Padding(9);
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "AboutBox";
            this.Main_TableLayoutPanel.ResumeLayout(false);
            this.Main_TableLayoutPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.Logo_PictureBox)).EndInit();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
