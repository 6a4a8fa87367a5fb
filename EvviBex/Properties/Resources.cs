/*
 * Looks up two images by name through one ResourceManager tied to this assembly; each read of
 * either property calls GetObject again and casts what it returns to Bitmap.
 */
using System.Drawing;
using System.Resources;

namespace EvviBex.Properties
{
    /// <summary>
    /// The program's images, read from Resources.resx (blank placeholders).
    /// </summary>
    internal static class Resources
    {
        private static readonly ResourceManager resourceManager = new ResourceManager("EvviBex.Properties.Resources", typeof(Resources).Assembly);

        internal static Bitmap Evrolia_Logo_Final_Blue_Gradient_wbg_sm => (Bitmap)resourceManager.GetObject("Evrolia_Logo_Final_Blue_Gradient_wbg_sm");
        internal static Bitmap DownArrow => (Bitmap)resourceManager.GetObject("DownArrow");
    }
}
