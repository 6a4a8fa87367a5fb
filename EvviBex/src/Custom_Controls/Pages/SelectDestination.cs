/*
 * A page that offers three destinations for the checked patients and a Back button. The three
 * destination buttons start disabled until the owner calls SetSendSaveButtonsEnabledValue. Their
 * clicks are passed to delegates the owner assigns, and Back returns to the start page through
 * mainForm.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls.Pages
{
    public class SelectDestination : UserControl
    {
        public SelectDestination()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The owner must assign all three before enabling the buttons, because each click handler
        /// invokes its delegate with no null check.
        /// </summary>
        internal Action OnSaveLocallyButtonClicked;
        internal Action OnSendToEvroliaButtonClicked;
        internal Action OnSendAndSaveButtonClicked;

        /// <summary>
        /// This must be set before Back is clicked, because Back_Button_Click calls it directly.
        /// </summary>
        internal Forms.MainForm mainForm;

        private System.ComponentModel.IContainer components;
        private Label Title_Label;
        private Button SendToEvrolia_Button;
        private Button SaveLocally_Button;
        private Button SaveAndSend_Button;
        private Button Back_Button;
        private Panel Base;

        private void SendToEvrolia_Button_Click(object sender, EventArgs e)
        {
            OnSendToEvroliaButtonClicked();
        }

        private void SaveLocally_Button_Click(object sender, EventArgs e)
        {
            OnSaveLocallyButtonClicked();
        }

        private void SaveAndSend_Button_Click(object sender, EventArgs e)
        {
            OnSendAndSaveButtonClicked();
        }

        /// <summary>
        /// Any positive count enables all three buttons together, so 3 enables them, while 0 or any
        /// negative value disables them.
        /// </summary>
        internal void SetSendSaveButtonsEnabledValue(int patientsChecked)
        {
            bool value = patientsChecked > 0;
            SendToEvrolia_Button.Enabled = value;
            SaveLocally_Button.Enabled = value;
            SaveAndSend_Button.Enabled = value;
        }

        private void Back_Button_Click(object sender, EventArgs e)
        {
            mainForm.ShowStartPage();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.Title_Label = new Label();
            this.SendToEvrolia_Button = new Button();
            this.SaveLocally_Button = new Button();
            this.SaveAndSend_Button = new Button();
            this.Back_Button = new Button();
            this.Base = new Panel();
            this.Base.SuspendLayout();
            this.SuspendLayout();
            // 
            // Title_Label
            // 
            this.Title_Label.Anchor = AnchorStyles.Top;
            this.Title_Label.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Title_Label.Location = new Point(6, 18);
            this.Title_Label.Margin = new Padding(6, 0, 6, 0);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new Size(1626, 153);
            this.Title_Label.TabIndex = 5;
            this.Title_Label.Text = "Review the name(s) in the box above to ensure that you are anonymizing the correct patient(s). If correct, choose an action.";
            // 
            // SendToEvrolia_Button
            // 
            this.SendToEvrolia_Button.Anchor = AnchorStyles.Top;
            this.SendToEvrolia_Button.Cursor = Cursors.Default;
            this.SendToEvrolia_Button.Enabled = false;
            this.SendToEvrolia_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.SendToEvrolia_Button.Location = new Point(528, 177);
            this.SendToEvrolia_Button.Margin = new Padding(6);
            this.SendToEvrolia_Button.Name = "SendToEvrolia_Button";
            this.SendToEvrolia_Button.Size = new Size(591, 96);
            this.SendToEvrolia_Button.TabIndex = 2;
            this.SendToEvrolia_Button.Text = "Send to Contoso Registry";
            this.SendToEvrolia_Button.UseVisualStyleBackColor = true;
            this.SendToEvrolia_Button.Click += new EventHandler(this.SendToEvrolia_Button_Click);
            // 
            // SaveLocally_Button
            // 
            this.SaveLocally_Button.Anchor = AnchorStyles.Top;
            this.SaveLocally_Button.Cursor = Cursors.Default;
            this.SaveLocally_Button.Enabled = false;
            this.SaveLocally_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.SaveLocally_Button.Location = new Point(528, 285);
            this.SaveLocally_Button.Margin = new Padding(6);
            this.SaveLocally_Button.Name = "SaveLocally_Button";
            this.SaveLocally_Button.Size = new Size(591, 96);
            this.SaveLocally_Button.TabIndex = 6;
            this.SaveLocally_Button.Text = "Save to My Computer";
            this.SaveLocally_Button.UseVisualStyleBackColor = true;
            this.SaveLocally_Button.Click += new EventHandler(this.SaveLocally_Button_Click);
            // 
            // SaveAndSend_Button
            // 
            this.SaveAndSend_Button.Anchor = AnchorStyles.Top;
            this.SaveAndSend_Button.Cursor = Cursors.Default;
            this.SaveAndSend_Button.Enabled = false;
            this.SaveAndSend_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.SaveAndSend_Button.Location = new Point(528, 393);
            this.SaveAndSend_Button.Margin = new Padding(6);
            this.SaveAndSend_Button.Name = "SaveAndSend_Button";
            this.SaveAndSend_Button.Size = new Size(591, 96);
            this.SaveAndSend_Button.TabIndex = 7;
            this.SaveAndSend_Button.Text = "Send and Save";
            this.SaveAndSend_Button.UseVisualStyleBackColor = true;
            this.SaveAndSend_Button.Click += new EventHandler(this.SaveAndSend_Button_Click);
            // 
            // Back_Button
            // 
            this.Back_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.Back_Button.Cursor = Cursors.Default;
            this.Back_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Back_Button.Location = new Point(6, 498);
            this.Back_Button.Margin = new Padding(6);
            this.Back_Button.Name = "Back_Button";
            this.Back_Button.Size = new Size(300, 96);
            this.Back_Button.TabIndex = 3;
            this.Back_Button.Text = "Back";
            this.Back_Button.UseVisualStyleBackColor = true;
            this.Back_Button.Click += new EventHandler(this.Back_Button_Click);
            // 
            // Base
            // 
            this.Base.Controls.Add(this.Title_Label);
            this.Base.Controls.Add(this.SendToEvrolia_Button);
            this.Base.Controls.Add(this.SaveLocally_Button);
            this.Base.Controls.Add(this.SaveAndSend_Button);
            this.Base.Controls.Add(this.Back_Button);
            this.Base.Dock = DockStyle.Fill;
            this.Base.Location = new Point(0, 0);
            this.Base.Margin = new Padding(9);
            this.Base.Name = "Base";
            this.Base.Size = new Size(1638, 600);
            this.Base.TabIndex = 8;
            // 
            // SelectDestination
            // 
            this.AutoScaleDimensions = new SizeF(288F, 288F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.Base);
            this.Margin = new Padding(9);
            this.MinimumSize = new Size(1638, 600);
            this.Name = "SelectDestination";
            this.Size = new Size(1638, 600);
            this.Base.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
