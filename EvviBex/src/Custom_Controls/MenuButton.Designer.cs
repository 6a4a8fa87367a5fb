namespace EvviBex.Classes.Custom_Controls
{
    partial class MenuButton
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
            this.Select_CheckBox = new System.Windows.Forms.CheckBox();
            this.Drop_Button = new System.Windows.Forms.Button();
            this.Select_Panel = new System.Windows.Forms.Panel();
            this.Panel = new System.Windows.Forms.Panel();
            this.Select_Panel.SuspendLayout();
            this.Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Select_CheckBox
            // 
            this.Select_CheckBox.Appearance = System.Windows.Forms.Appearance.Button;
            this.Select_CheckBox.AutoSize = true;
            this.Select_CheckBox.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Select_CheckBox.Location = new System.Drawing.Point(0, 0);
            this.Select_CheckBox.Margin = new System.Windows.Forms.Padding(0);
            this.Select_CheckBox.Name = "Select_CheckBox";
            this.Select_CheckBox.Size = new System.Drawing.Size(118, 39);
            this.Select_CheckBox.TabIndex = 3;
            this.Select_CheckBox.Text = "Check Box";
            this.Select_CheckBox.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.Select_CheckBox.TextImageRelation = System.Windows.Forms.TextImageRelation.ImageAboveText;
            this.Select_CheckBox.UseVisualStyleBackColor = true;
            this.Select_CheckBox.Click += new System.EventHandler(this.Select_CheckBox_Click);
            // 
            // Drop_Button
            // 
            this.Drop_Button.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Drop_Button.BackgroundImage = global::EvviBex.Properties.Resources.DownArrow;
            this.Drop_Button.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            this.Drop_Button.Location = new System.Drawing.Point(116, 0);
            this.Drop_Button.Margin = new System.Windows.Forms.Padding(0);
            this.Drop_Button.Name = "Drop_Button";
            this.Drop_Button.Size = new System.Drawing.Size(17, 39);
            this.Drop_Button.TabIndex = 2;
            this.Drop_Button.UseVisualStyleBackColor = true;
            this.Drop_Button.Click += new System.EventHandler(this.Drop_Button_Click);
            // 
            // Select_Panel
            // 
            this.Select_Panel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Select_Panel.Controls.Add(this.Select_CheckBox);
            this.Select_Panel.Location = new System.Drawing.Point(0, 0);
            this.Select_Panel.Margin = new System.Windows.Forms.Padding(0);
            this.Select_Panel.Name = "Select_Panel";
            this.Select_Panel.Size = new System.Drawing.Size(118, 39);
            this.Select_Panel.TabIndex = 3;
            // 
            // Panel
            // 
            this.Panel.Controls.Add(this.Drop_Button);
            this.Panel.Controls.Add(this.Select_Panel);
            this.Panel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Panel.Location = new System.Drawing.Point(0, 0);
            this.Panel.Name = "Panel";
            this.Panel.Size = new System.Drawing.Size(133, 39);
            this.Panel.TabIndex = 4;
            // 
            // MenuButton
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.Panel);
            this.Name = "MenuButton";
            this.Size = new System.Drawing.Size(133, 39);
            this.Select_Panel.ResumeLayout(false);
            this.Select_Panel.PerformLayout();
            this.Panel.ResumeLayout(false);
            this.ResumeLayout(false);

        }

        private System.Windows.Forms.CheckBox Select_CheckBox;
        private System.Windows.Forms.Button Drop_Button;
        private System.Windows.Forms.Panel Select_Panel;
        private System.Windows.Forms.Panel Panel;
    }
}
