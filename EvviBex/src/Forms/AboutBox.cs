/*
 * Fills the about dialog's labels from the executing assembly's attributes plus a fixed web link,
 * and opens that link when it is clicked. The constructor reads the assembly accessor properties
 * once, so the labels show whatever the attributes held at load time. When an attribute is
 * missing, each accessor returns an empty string, except the title, which falls back to the
 * assembly's file name.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    internal partial class AboutBox : Form
    {
        public AboutBox()
        {
            // The labels and link label assigned below are created inside InitializeComponent, so
            // it must run first or these assignments would hit null fields.
            this.InitializeComponent();
            this.Text = string.Format("About {0}", AssemblyTitle);
            this.ProductName_Label.Text = AssemblyProduct;
            this.Version_Label.Text = string.Format("Version {0}", AssemblyVersion);
            this.Copyright_Label.Text = AssemblyCopyright;
            this.CompanyName_Label.Text = AssemblyCompany;
            // The address is stored in the link's LinkData because the click handler reads it from
            // there and not from the label's Text, so both lines must change together.
            LinkLabel.Link link = new LinkLabel.Link();
            link.LinkData = "https://www.clinic-website.example/";
            this.Website_LinkLabel.Links.Add(link);
            this.Website_LinkLabel.Text = "https://www.clinic-website.example/";
        }

        #region Assembly Attribute Accessors

        public string AssemblyTitle
        {
            get
            {
                // Passing false looks only at attributes declared on the assembly itself, and just
                // the first match is used.
                var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
                if (attributes.Length > 0)
                {
                    AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
                    // An empty title counts as missing, so the code base's file name is used
                    // instead, e.g. a path ending in Viewer.exe gives "Viewer".
                    if (titleAttribute.Title != "")
                    {
                        return titleAttribute.Title;
                    }
                }
                return System.IO.Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
            }
        }

        public string AssemblyVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version.ToString(); }
        }

        public string AssemblyDescription
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyDescriptionAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyDescriptionAttribute)attributes[0]).Description;
            }
        }

        public string AssemblyProduct
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyProductAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyProductAttribute)attributes[0]).Product;
            }
        }

        public string AssemblyCopyright
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCopyrightAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCopyrightAttribute)attributes[0]).Copyright;
            }
        }

        public string AssemblyCompany
        {
            get
            {
                object[] attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyCompanyAttribute), false);
                if (attributes.Length == 0)
                {
                    return "";
                }
                return ((AssemblyCompanyAttribute)attributes[0]).Company;
            }
        }
        #endregion


        //Event Handlers

        private void okButton_Click(object sender, EventArgs e)
        {
            // The button also carries a Cancel dialog result from the designer; Close ends the
            // form either way.
            this.Close();
        }

        /// <summary>
        /// LinkVisited is set only after Process.Start returns, so the link is not marked visited
        /// if starting the page throws.
        /// </summary>
        private void Website_LinkLabel_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            // Go to the specified page
            System.Diagnostics.Process.Start(e.Link.LinkData as string);

            // Set this so the link shows itself as activated
            (sender as LinkLabel).LinkVisited = true;
        }
    }
}
