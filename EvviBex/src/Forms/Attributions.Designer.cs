using System.Drawing;
using System.Windows.Forms;
using EvviBex.Classes.Custom_Controls;

namespace EvviBex.Classes.Forms
{
    partial class Attributions
    {
        private System.ComponentModel.IContainer components = null;
        private TableLayoutPanel Credits_TableLayoutPanel;
        private Label CreditsTitle_Label;
        private Credit credit1;
        private Credit credit2;
        private Credit credit3;
        private Credit credit4;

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
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Attributions));
            this.Credits_TableLayoutPanel = new TableLayoutPanel();
            this.CreditsTitle_Label = new Label();
            this.credit1 = new Credit();
            this.credit2 = new Credit();
            this.credit3 = new Credit();
            this.credit4 = new Credit();
            this.Credits_TableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Credits_TableLayoutPanel
            // 
            this.Credits_TableLayoutPanel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Credits_TableLayoutPanel.ColumnCount = 1;
            this.Credits_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));
            this.Credits_TableLayoutPanel.ColumnStyles.Add(new ColumnStyle(SizeType.Absolute, 20F));
            this.Credits_TableLayoutPanel.Controls.Add(this.CreditsTitle_Label, 0, 0);
            this.Credits_TableLayoutPanel.Controls.Add(this.credit1, 0, 1);
            this.Credits_TableLayoutPanel.Controls.Add(this.credit2, 0, 2);
            this.Credits_TableLayoutPanel.Controls.Add(this.credit3, 0, 3);
            this.Credits_TableLayoutPanel.Controls.Add(this.credit4, 0, 4);
            this.Credits_TableLayoutPanel.Location = new Point(12, 12);
            this.Credits_TableLayoutPanel.Name = "Credits_TableLayoutPanel";
            this.Credits_TableLayoutPanel.RowCount = 5;
            for (int row = 0; row < 5; row++)
            {
                this.Credits_TableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 20F));
            }
            this.Credits_TableLayoutPanel.Size = new Size(236, 141);
            this.Credits_TableLayoutPanel.TabIndex = 31;
            // 
            // CreditsTitle_Label
            // 
            this.CreditsTitle_Label.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.CreditsTitle_Label.Location = new Point(3, 0);
            this.CreditsTitle_Label.Name = "CreditsTitle_Label";
            this.CreditsTitle_Label.Size = new Size(230, 28);
            this.CreditsTitle_Label.TabIndex = 27;
            this.CreditsTitle_Label.Text = "Credits:";
            this.CreditsTitle_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // credit1
            // 
            this.credit1.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.credit1.Creditor = "Loading Circle - Sam Ortley";
            this.credit1.LicenseURL = "https://www.codeproject.com/info/cpol10.aspx";
            this.credit1.Location = new Point(3, 31);
            this.credit1.Name = "credit1";
            this.credit1.Size = new Size(230, 22);
            this.credit1.TabIndex = 25;
            this.credit1.WebsiteURL = "https://www.codeproject.com/articles/14841/webcontrols/www.agloco.com/r/WebControls/?fid=324060&df=90&mpp=25&sort=Position&view=Normal&spc=Relaxed&fr=146&prof=True";
            // 
            // credit2
            // 
            this.credit2.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.credit2.Creditor = "IKVM";
            this.credit2.LicenseURL = "https://sourceforge.net/p/ikvm/wiki/License/";
            this.credit2.Location = new Point(3, 59);
            this.credit2.Name = "credit2";
            this.credit2.Size = new Size(230, 22);
            this.credit2.TabIndex = 26;
            this.credit2.WebsiteURL = "https://www.ikvm.net/";
            // 
            // credit3
            // 
            this.credit3.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.credit3.Creditor = "JPEG Lossless Decoder";
            this.credit3.LicenseURL = "https://github.com/rii-mango/JPEGLosslessDecoder/blob/master/LICENSE";
            this.credit3.Location = new Point(3, 87);
            this.credit3.Name = "credit3";
            this.credit3.Size = new Size(230, 22);
            this.credit3.TabIndex = 28;
            this.credit3.WebsiteURL = "https://github.com/rii-mango/JPEGLosslessDecoder";
            // 
            // credit4
            // 
            this.credit4.Creditor = "NewtonSoft";
            this.credit4.LicenseURL = "https://github.com/JamesNK/Newtonsoft.Json/blob/master/LICENSE.md";
            this.credit4.Location = new Point(3, 115);
            this.credit4.Name = "credit4";
            this.credit4.Size = new Size(230, 17);
            this.credit4.TabIndex = 29;
            this.credit4.WebsiteURL = "https://www.newtonsoft.com/json";
            // 
            // Attributions
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(260, 165);
            this.Controls.Add(this.Credits_TableLayoutPanel);
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.Icon = ((Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Attributions";
            this.ShowIcon = false;
            this.Text = "Attributions";
            this.Credits_TableLayoutPanel.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        #endregion
    }
}
