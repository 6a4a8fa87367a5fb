/*
 * A split button. The left half is a button-style check box, and the right half is a narrow arrow
 * button that pops up an assigned context menu. Both halves raise the same LeftButtonClick event,
 * so a subscriber cannot tell which half was pressed. The left half's text, image and checked
 * state read and write the check box directly.
 */
using System;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public partial class MenuButton : UserControl
    {

        [System.ComponentModel.Description("Test text displayed in the textbox")]
        [System.ComponentModel.Category("Left Button")]
        public string LeftButtonText
        {
            get => Select_CheckBox.Text;
            set => Select_CheckBox.Text = value;
        }

        [System.ComponentModel.Description("Test text displayed in the textbox")]
        [System.ComponentModel.Category("Left Button")]
        public System.Drawing.Image LeftButtonImage
        {
            get => Select_CheckBox.Image;
            set => Select_CheckBox.Image = value;
        }

        [System.ComponentModel.Description("Test text displayed in the textbox")]
        [System.ComponentModel.Category("Left Button")]
        public event EventHandler LeftButtonClick;

        [System.ComponentModel.Description("Test text displayed in the textbox")]
        [System.ComponentModel.Category("Left Button")]
        public bool Checked
        {
            get => Select_CheckBox.Checked;
            set => Select_CheckBox.Checked = value;
        }

        /// <summary>
        /// This can stay null. The arrow button then shows no menu but still raises
        /// LeftButtonClick.
        /// </summary>
        [System.ComponentModel.Description("Test text displayed in the textbox")]
        [System.ComponentModel.Category("Right Button")]

        //Menu and linked functions for right button;
        public ContextMenuStrip RightButtonMenu { get; set; }

        public MenuButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the right button drop-down menu when the <see cref="Drop_Button"/> is clicked.
        /// </summary>
        private void Drop_Button_Click(object sender, EventArgs e)
        {
            // Pop-up right button menu
            RightButtonMenu?.Show(this, new System.Drawing.Point(0, this.Size.Height));

            // Raise the left button click as well
            LeftButtonClick?.Invoke(this, null);
        }

        /// <summary>
        /// With the check box's default AutoCheck, Checked has already flipped by the time this
        /// runs. The event is raised with null instead of EventArgs, so handlers must not read e.
        /// </summary>
        private void Select_CheckBox_Click(object sender, EventArgs e)
        {
            LeftButtonClick?.Invoke(this, null);
        }
    }
}
