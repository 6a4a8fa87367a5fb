/*
 * Lays out thumbnail and label controls in a flow panel, stretches each to the panel's cross-axis
 * size, and paints a disabled scroll bar strip into the background. Add and OnSizeChanged both
 * send children through SetControlSize, which reads FlowDirection. LeftToRight and RightToLeft
 * leave the TopDown bit clear and are treated as horizontal, while TopDown and BottomUp count as
 * vertical. OnPaintBackground uses the same test to put the strip along the bottom or right edge,
 * and OnResize invalidates the whole panel so the strip is redrawn after a size change.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public class ScrollFlowLayoutPanel : FlowLayoutPanel
    {
        private IContainer components;

        public ScrollFlowLayoutPanel() : base()
        {
            InitializeComponent();
        }

        public void Add(Control control)
        {
            // Sizing happens before the control is parented, so it enters the flow at its final
            // size.
            SetControlSize(control);
            control.Parent = this;
            this.Refresh();
        }

        protected override void OnSizeChanged(EventArgs e)
        {
            // Children are resized before the base handler runs, so every thumbnail and label
            // follows the new panel size.
            foreach (Control control in Controls)
            {
                SetControlSize(control);
            }

            base.OnSizeChanged(e);
        }

        private void SetControlSize(Control control)
        {
            // The exact type comparison means subclasses of these types keep their own size.
            if (control.GetType() == typeof(ThumbnailBox) ||
                control.GetType() == typeof(CheckedThumbnailBox))
            {
                if ((FlowDirection & FlowDirection.TopDown) == 0)
                {
                    // Fills the panel height minus the child's vertical spacing, the panel's
                    // bottom spacing and the scroll bar height. For example, a 150-high panel,
                    // child margins of 3 on each side, a panel bottom margin of 3, no padding and
                    // a 17 px bar give 150 - 6 - 3 - 17 = 124, and the width then becomes 124 too,
                    // keeping the thumbnail square.
                    control.Height = this.Height - 
                                     control.Padding.Vertical - 
                                     control.Margin.Vertical - 
                                     this.Margin.Bottom - 
                                     this.Padding.Bottom - 
                                     SystemInformation.HorizontalScrollBarHeight;
                    control.Width = control.Height;
                    return;
                }
                else
                {
                    // Mirrors the horizontal case: the width fills the panel less the vertical
                    // scroll bar, and the height copies it.
                    control.Width = this.Width - 
                                    control.Padding.Horizontal - 
                                    control.Margin.Horizontal - 
                                    this.Margin.Right - 
                                    this.Padding.Right - 
                                    SystemInformation.VerticalScrollBarWidth;
                    control.Height = control.Width;
                }
            }
            else if (control.GetType() == typeof(Label) && (FlowDirection & FlowDirection.TopDown) == FlowDirection.TopDown)
            {
                // Labels are stretched only in vertical flows; in horizontal flows they keep their
                // size.
                control.Width = this.Width - 
                                control.Padding.Horizontal - 
                                control.Margin.Horizontal - 
                                this.Margin.Right - 
                                this.Padding.Right - 
                                SystemInformation.VerticalScrollBarWidth;
                // Lets the label's height range from one line of its font to four lines.
                control.MinimumSize = new Size(control.Width, control.Font.Height);
                control.MaximumSize = new Size(control.Width, control.Font.Height * 4);
            }
        }

        protected override void OnResize(EventArgs eventargs)
        {
            this.Invalidate();
            base.OnResize(eventargs);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Scroll bars ar enot rendered while in designer Mode. They can always be seen while running the program however,
            // where visual styles are supported (the renderer throws without them, as under Mono).
            if (!ScrollBarRenderer.IsSupported)
                return;
            if ((FlowDirection & FlowDirection.TopDown) == 0)
            {
                // r is the bar strip along the bottom edge, buttonSize is one arrow button, and f
                // is the span between the two arrows where the thumb is drawn. With a 575-wide
                // panel and 17 px arrows, f starts at x 17 and is 541 wide.
                Rectangle r = new Rectangle(0, this.Height - SystemInformation.HorizontalScrollBarHeight, this.Width, SystemInformation.HorizontalScrollBarHeight);
                Size buttonSize = new Size(SystemInformation.HorizontalScrollBarArrowWidth, r.Height);
                Rectangle f = new Rectangle(r.X + buttonSize.Width, r.Y, r.Width - (buttonSize.Width * 2), r.Height);
                ScrollBarRenderer.DrawRightHorizontalTrack(e.Graphics, r, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawHorizontalThumb(e.Graphics, f, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawHorizontalThumbGrip(e.Graphics, f, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawArrowButton(e.Graphics, new Rectangle(new Point(r.X, r.Y), buttonSize), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.LeftDisabled);
                ScrollBarRenderer.DrawArrowButton(e.Graphics, new Rectangle(new Point(r.X + r.Width - buttonSize.Width, r.Y), buttonSize), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.RightDisabled);
            }
            else
            {
                // Same layout turned on its side: the strip runs down the right edge, with arrows
                // at the top and bottom and the thumb between them.
                Rectangle r = new Rectangle(this.Width - SystemInformation.VerticalScrollBarWidth, 0, SystemInformation.VerticalScrollBarWidth, this.Height);
                Size buttonSize = new Size(r.Width, SystemInformation.VerticalScrollBarArrowHeight);
                Rectangle f = new Rectangle(r.X, r.Y + buttonSize.Height, r.Width, r.Height - (buttonSize.Height * 2));
                ScrollBarRenderer.DrawLowerVerticalTrack(e.Graphics, r, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawVerticalThumb(e.Graphics, f, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawVerticalThumbGrip(e.Graphics, f, System.Windows.Forms.VisualStyles.ScrollBarState.Disabled);
                ScrollBarRenderer.DrawArrowButton(e.Graphics, new Rectangle(new Point(r.X, r.Y), buttonSize), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.UpDisabled);
                ScrollBarRenderer.DrawArrowButton(e.Graphics, new Rectangle(new Point(r.X, r.Y + r.Height - buttonSize.Height), buttonSize), System.Windows.Forms.VisualStyles.ScrollBarArrowButtonState.DownDisabled);
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer defaults: a 575 by 150 panel on the ControlDark system colour.
        /// </summary>
        private void InitializeComponent()
        {
            SuspendLayout();
            // 
            // ScrollFlowLayoutPanel
            // 
            BackColor = SystemColors.ControlDark;
            Name = "ScrollFlowLayoutPanel";
            Size = new Size(575, 150);
            ResumeLayout(false);
        }
    }
}
