/*
 * Shows library credits that are laid out entirely by InitializeComponent.
 */
using System.Windows.Forms;

namespace EvviBex.Classes.Forms
{
    public partial class Attributions : Form
    {
        public Attributions()
        {
            this.InitializeComponent();
        }
    }
}
