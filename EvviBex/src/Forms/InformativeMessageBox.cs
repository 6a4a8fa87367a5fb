/*
 * A modeless window that shows a title, a short message and a read-only, non-wrapping rich text
 * block. The static Show builds the window, fills it and returns at once, without waiting for it
 * to close. Clicking the text block attaches a Copy and Select All context menu, and Copy places
 * the selection on the clipboard as RTF.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    public class InformativeMessageBox : Form
    {
        private System.ComponentModel.IContainer components;
        private RichTextBox Information_RichTextBox;
        private Label Message_Label;

        public InformativeMessageBox()
        {
            InitializeComponent();
        }
        private void Copy_Action(object sender, EventArgs e)
        {
            Clipboard.Clear();
            // Only the selected part is copied, and it keeps its rich text formatting because it
            // is taken from SelectedRtf.
            Clipboard.SetData(DataFormats.Rtf, Information_RichTextBox.SelectedRtf);
        }

        private void SelectAll_Action(object sender, EventArgs e)
        {
            Information_RichTextBox.SelectAll();
        }

        /// <summary>
        /// Every click builds a new menu and disposes of the previous one, so the box holds one
        /// menu at a time. The menu exists only after the box has been clicked once.
        /// </summary>
        private void Information_RichTextBox_Click(object sender, EventArgs e)
        {
            ContextMenu copy_ContextMenu = new ContextMenu();

            MenuItem copyMenuItem = new MenuItem("Copy");
            copyMenuItem.Click += new EventHandler(Copy_Action);
            copy_ContextMenu.MenuItems.Add(copyMenuItem);

            MenuItem selectAllMenuItem = new MenuItem("Select All");
            selectAllMenuItem.Click += new EventHandler(SelectAll_Action);
            copy_ContextMenu.MenuItems.Add(selectAllMenuItem);

            // On the first click there is no menu yet, so the null-conditional operator skips the
            // dispose.
            Information_RichTextBox.ContextMenu?.Dispose();
            Information_RichTextBox.ContextMenu = copy_ContextMenu;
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
            this.Information_RichTextBox = new RichTextBox();
            this.Message_Label = new Label();
            this.SuspendLayout();
            // 
            // Information_RichTextBox
            // 
            this.Information_RichTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Information_RichTextBox.Location = new Point(12, 78);
            this.Information_RichTextBox.Name = "Information_RichTextBox";
            this.Information_RichTextBox.ReadOnly = true;
            this.Information_RichTextBox.Size = new Size(613, 354);
            this.Information_RichTextBox.TabIndex = 1;
            this.Information_RichTextBox.Text = "";
            this.Information_RichTextBox.WordWrap = false;
            this.Information_RichTextBox.Click += new EventHandler(this.Information_RichTextBox_Click);
            // 
            // Message_Label
            // 
            this.Message_Label.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.Message_Label.Location = new Point(12, 9);
            this.Message_Label.Name = "Message_Label";
            this.Message_Label.Size = new Size(613, 66);
            this.Message_Label.TabIndex = 0;
            this.Message_Label.Text = "label1";
            // 
            // InformativeMessageBox
            // 
            this.AutoScaleDimensions = new SizeF(9F, 20F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.ClientSize = new Size(637, 444);
            this.Controls.Add(this.Message_Label);
            this.Controls.Add(this.Information_RichTextBox);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new Size(600, 500);
            this.Name = "InformativeMessageBox";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Informative Message Box";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Message_Label and Information_RichTextBox already exist when the initializer runs,
        /// because the constructor creates them. The nested initializers therefore set Text on
        /// those existing controls. Show is used rather than ShowDialog, so the caller keeps
        /// running.
        /// </summary>
        public static void Show(string title, string message, string information)
        {
            new InformativeMessageBox()
            {
                Text = title,
                Message_Label = { Text = message },
                Information_RichTextBox = { Text = information }
            }.Show();
        }
    }
}
