/*
 * Lets the user edit a proxy address, username and password in a fixed dialog that stays on top.
 * The constructor puts the given values into the text boxes. Submit copies the boxes into the
 * public properties, sets DialogResult to OK and closes. Clear Settings only empties the boxes.
 * Closing the dialog any other way leaves the properties at their empty defaults.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    /// <summary>
    /// Dialog for the proxy address and credentials. Callers should read the three properties only
    /// after DialogResult.OK.
    /// </summary>
    public class ProxySettings : Form
    {
        private System.ComponentModel.IContainer components;
        private Label ProxyAddress_Label;
        private Label ProxyUsername_Label;
        private Label ProxyPassword_Label;
        private TextBox ProxyAddress_Textbox;
        private TextBox ProxyUsername_Textbox;
        private TextBox ProxyPassword_Textbox;
        private Button Submit_Button;
        private Button RemoveProxy_Button;

        /// <summary>
        /// These start as empty strings, so a caller reading them without a Submit gets "" rather
        /// than null.
        /// </summary>
        public string address { get; set; } = "";
        public string username { get; set; } = "";
        public string password { get; set; } = "";

        /// <summary>
        /// The arguments fill only the text boxes. The properties stay empty until Submit.
        /// </summary>
        public ProxySettings(string address, string username, string password)
        {
            InitializeComponent();
            ProxyAddress_Textbox.Text = address;
            ProxyUsername_Textbox.Text = username;
            ProxyPassword_Textbox.Text = password;
        }

        /// <summary>
        /// Empties the boxes without closing. The cleared values take effect only when Submit is
        /// pressed.
        /// </summary>
        private void Clear_Button_Click(object sender, EventArgs e)
        {
            ProxyAddress_Textbox.Text = "";
            ProxyUsername_Textbox.Text = "";
            ProxyPassword_Textbox.Text = "";
        }

        private void Submit_Button_Click(object sender, EventArgs e)
        {
            address = ProxyAddress_Textbox.Text;
            username = ProxyUsername_Textbox.Text;
            password = ProxyPassword_Textbox.Text;
            // DialogResult is set before Close, so a ShowDialog caller sees OK and knows the
            // properties hold the submitted values.
            DialogResult = DialogResult.OK;
            Close();
        }

        /// <summary>
        /// The title-bar help button appears only because both the minimize and maximize boxes are
        /// off. It opens a page in the default browser.
        /// </summary>
        private void ProxySettings_HelpButtonClicked(object sender, System.ComponentModel.CancelEventArgs e)
        {
            Process.Start("https://helpdeskgeek.com/networking/internet-connection-problem-proxy-settings/");
            // Handled here, so the form does not also enter context-help mode.
            e.Cancel = true;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton makes Enter act as Submit. The Clear Settings button is wired to
        /// Clear_Button_Click, the password box masks its input, and the help button event is
        /// hooked up here.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ProxySettings));
            this.ProxyAddress_Label = new Label();
            this.ProxyUsername_Label = new Label();
            this.ProxyPassword_Label = new Label();
            this.ProxyAddress_Textbox = new TextBox();
            this.ProxyUsername_Textbox = new TextBox();
            this.ProxyPassword_Textbox = new TextBox();
            this.Submit_Button = new Button();
            this.RemoveProxy_Button = new Button();
            this.SuspendLayout();
            // 
            // ProxyAddress_Label
            // 
            this.ProxyAddress_Label.AutoSize = true;
            this.ProxyAddress_Label.Location = new Point(90, 44);
            this.ProxyAddress_Label.Name = "ProxyAddress_Label";
            this.ProxyAddress_Label.Size = new Size(110, 20);
            this.ProxyAddress_Label.TabIndex = 0;
            this.ProxyAddress_Label.Text = "Proxy Address";
            // 
            // ProxyUsername_Label
            // 
            this.ProxyUsername_Label.AutoSize = true;
            this.ProxyUsername_Label.Location = new Point(80, 82);
            this.ProxyUsername_Label.Name = "ProxyUsername_Label";
            this.ProxyUsername_Label.Size = new Size(125, 20);
            this.ProxyUsername_Label.TabIndex = 1;
            this.ProxyUsername_Label.Text = "Proxy Username";
            // 
            // ProxyPassword_Label
            // 
            this.ProxyPassword_Label.AutoSize = true;
            this.ProxyPassword_Label.Location = new Point(80, 118);
            this.ProxyPassword_Label.Name = "ProxyPassword_Label";
            this.ProxyPassword_Label.Size = new Size(120, 20);
            this.ProxyPassword_Label.TabIndex = 2;
            this.ProxyPassword_Label.Text = "Proxy Password";
            // 
            // ProxyAddress_Textbox
            // 
            this.ProxyAddress_Textbox.Location = new Point(208, 44);
            this.ProxyAddress_Textbox.Margin = new Padding(3, 4, 3, 4);
            this.ProxyAddress_Textbox.Name = "ProxyAddress_Textbox";
            this.ProxyAddress_Textbox.Size = new Size(336, 26);
            this.ProxyAddress_Textbox.TabIndex = 3;
            // 
            // ProxyUsername_Textbox
            // 
            this.ProxyUsername_Textbox.Location = new Point(208, 79);
            this.ProxyUsername_Textbox.Margin = new Padding(3, 4, 3, 4);
            this.ProxyUsername_Textbox.Name = "ProxyUsername_Textbox";
            this.ProxyUsername_Textbox.Size = new Size(336, 26);
            this.ProxyUsername_Textbox.TabIndex = 4;
            // 
            // ProxyPassword_Textbox
            // 
            this.ProxyPassword_Textbox.Location = new Point(208, 114);
            this.ProxyPassword_Textbox.Margin = new Padding(3, 4, 3, 4);
            this.ProxyPassword_Textbox.Name = "ProxyPassword_Textbox";
            this.ProxyPassword_Textbox.Size = new Size(336, 26);
            this.ProxyPassword_Textbox.TabIndex = 5;
            this.ProxyPassword_Textbox.UseSystemPasswordChar = true;
            // 
            // Submit_Button
            // 
            this.Submit_Button.Location = new Point(94, 213);
            this.Submit_Button.Margin = new Padding(3, 4, 3, 4);
            this.Submit_Button.Name = "Submit_Button";
            this.Submit_Button.Size = new Size(410, 45);
            this.Submit_Button.TabIndex = 6;
            this.Submit_Button.Text = "Submit";
            this.Submit_Button.UseVisualStyleBackColor = true;
            this.Submit_Button.Click += new EventHandler(this.Submit_Button_Click);
            // 
            // RemoveProxy_Button
            // 
            this.RemoveProxy_Button.Location = new Point(95, 159);
            this.RemoveProxy_Button.Name = "RemoveProxy_Button";
            this.RemoveProxy_Button.Size = new Size(410, 45);
            this.RemoveProxy_Button.TabIndex = 7;
            this.RemoveProxy_Button.Text = "Clear Settings";
            this.RemoveProxy_Button.UseVisualStyleBackColor = true;
            this.RemoveProxy_Button.Click += new EventHandler(this.Clear_Button_Click);
            // 
            // ProxySettings
            // 
            this.AcceptButton = this.Submit_Button;
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(592, 271);
            this.Controls.Add(this.RemoveProxy_Button);
            this.Controls.Add(this.Submit_Button);
            this.Controls.Add(this.ProxyPassword_Textbox);
            this.Controls.Add(this.ProxyUsername_Textbox);
            this.Controls.Add(this.ProxyAddress_Textbox);
            this.Controls.Add(this.ProxyPassword_Label);
            this.Controls.Add(this.ProxyUsername_Label);
            this.Controls.Add(this.ProxyAddress_Label);
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.HelpButton = true;
            this.Icon = (Icon)resources.GetObject("$this.Icon");
            this.Margin = new Padding(3, 4, 3, 4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ProxySettings";
            this.ShowInTaskbar = false;
            this.SizeGripStyle = SizeGripStyle.Hide;
            this.Text = "Proxy Settings";
            this.TopMost = true;
            this.HelpButtonClicked += new System.ComponentModel.CancelEventHandler(this.ProxySettings_HelpButtonClicked);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
