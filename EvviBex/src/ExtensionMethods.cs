/*
 * Small helpers for the forms. One marks a control valid or invalid by recoloring it and toggling
 * its error label. One finds an active study by display name. One flags cached picture frames for
 * redrawing.
 */
using EvviBex.Classes.Custom_Controls;
using EvviBex.Classes.Forms;
using static EvviBex.Classes.ServerSide;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes
{
    public static class ControlExtensions
    {
        public static Color invalidColor = Color.Tomato;
        public static Color normalColor = Color.White;

        public static void SetValid(this Control sender, bool valid)
        {
            sender.BackColor = valid ? normalColor : invalidColor;
            // The error label must share the control's parent and be named after the control plus
            // "_ErrorLabel": for a control named Email, Email_ErrorLabel is shown while the value
            // is invalid and hidden once it is valid.
            sender.Parent.Controls[$"{sender.Name}_ErrorLabel"].Visible = !valid;
        }
    }
    public static class ActiveStudyListExtensions
    {
        public static ActiveStudy FindByDisplayName(this List<ActiveStudy> activeStudies, string displayName)
        {
            foreach (var activeStudy in activeStudies)
            {
                // The first study whose display name matches exactly is returned; with no match,
                // or an empty list, the result is null.
                if (activeStudy.DisplayName == displayName) return activeStudy;
            }
            return null;
        }
    }
    public static class CachedFrameDataListExtensions
    {
        public static void Invalidate(this List<DicomPictureBox.CachedFrameData> parent)
        {
            foreach (var item in parent)
            {
                // This only sets the flag on each cached frame, so the frames are rebuilt when the
                // picture box next reads them.
                item.refresh = true;
            }
        }
    }
}
