namespace EvviBex.Classes.Custom_Controls
{
    partial class Credit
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
            this.Creditor_Label = new System.Windows.Forms.Label();
            this.Website_Link = new System.Windows.Forms.LinkLabel();
            this.License_Link = new System.Windows.Forms.LinkLabel();
            this.SuspendLayout();
            // 
            // Creditor_Label
            // 
            this.Creditor_Label.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Creditor_Label.Location = new System.Drawing.Point(0, 0);
            this.Creditor_Label.Margin = new System.Windows.Forms.Padding(0);
            this.Creditor_Label.Name = "Creditor_Label";
            this.Creditor_Label.Size = new System.Drawing.Size(278, 17);
            this.Creditor_Label.TabIndex = 0;
            this.Creditor_Label.Text = "Creditor";
            // 
            // Website_Link
            // 
            this.Website_Link.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Website_Link.Cursor = System.Windows.Forms.Cursors.Hand;
            this.Website_Link.Location = new System.Drawing.Point(281, 0);
            this.Website_Link.Name = "Website_Link";
            this.Website_Link.Size = new System.Drawing.Size(28, 17);
            this.Website_Link.TabIndex = 1;
            this.Website_Link.TabStop = true;
            this.Website_Link.Text = "Visit";
            this.Website_Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.Website_Link_LinkClicked);
            // 
            // License_Link
            // 
            this.License_Link.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.License_Link.Cursor = System.Windows.Forms.Cursors.Hand;
            this.License_Link.Location = new System.Drawing.Point(312, 0);
            this.License_Link.Margin = new System.Windows.Forms.Padding(0);
            this.License_Link.Name = "License_Link";
            this.License_Link.Size = new System.Drawing.Size(44, 17);
            this.License_Link.TabIndex = 2;
            this.License_Link.TabStop = true;
            this.License_Link.Text = "License";
            this.License_Link.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.License_Link_LinkClicked);
            // 
            // Credit
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.Creditor_Label);
            this.Controls.Add(this.Website_Link);
            this.Controls.Add(this.License_Link);
            this.Name = "Credit";
            this.Size = new System.Drawing.Size(356, 17);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.Label Creditor_Label;
        private System.Windows.Forms.LinkLabel Website_Link;
        private System.Windows.Forms.LinkLabel License_Link;
    }
}
