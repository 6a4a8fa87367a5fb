/*
 * Shows one credit line with a caption naming the creditor and two links, Visit and License, that
 * open the stored addresses through the shell. The caption text is kept only in the label. The two
 * addresses are kept in fields, which the designer or the caller has to set before either link is
 * clicked.
 */
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public partial class Credit : UserControl
    {
        private string _websiteUrl;
        private string _licenseUrl;

        [System.ComponentModel.Category("Appearance")]
        public string Creditor
        {
            get { return Creditor_Label.Text; }
            set { Creditor_Label.Text = value; }
        }

        [System.ComponentModel.Category("Behavior")]
        public string WebsiteURL
        {
            get { return _websiteUrl; }
            set { _websiteUrl = value; }
        }

        [System.ComponentModel.Category("Behavior")]
        public string LicenseURL
        {
            get { return _licenseUrl; }
            set { _licenseUrl = value; }
        }

        public Credit()
        {
            InitializeComponent();
        }

        private void Website_Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Hands the stored address to the operating system shell to open. The link is then
            // marked visited, which changes its color.
            System.Diagnostics.Process.Start(WebsiteURL);
            (sender as LinkLabel).LinkVisited = true;
        }

        private void License_Link_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            System.Diagnostics.Process.Start(LicenseURL);
            (sender as LinkLabel).LinkVisited = true;
        }
    }
}
