/*
 * Shows one series as a black tile with its thumbnail scaled to fit, a caption, and a check box
 * tied to the series' IsChecked flag. The series supplies both images. The tile draws the
 * transparent one while the mouse is over it, and it starts a background thumbnail load the first
 * time the image it needs is null. UseWaitCursor doubles as the "load running" flag that OnPaint
 * and the load's completion callback share. Double-click and the "View Series" menu item both end
 * in DoubleClickAction, while "Toggle" flips the check box, which in turn writes back to the
 * series.
 */
using RENTAREX;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public class CheckedThumbnailBox : UserControl
    {
        /// <summary>
        /// Signature of the callback DoubleClickAction holds; it receives the Series this tile was
        /// built for.
        /// </summary>
        public delegate void SeriesAction(Series series);

        public Series Series { get; private set; }
        
        /// <summary>
        /// Built once in the constructor; the series fields are not read again, so later changes to
        /// them do not reach the caption.
        /// </summary>
        private string _title;

        private IContainer components;
        private CheckBox CheckBox;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem viewSeries_ToolStripMenuItem;
        private ToolStripMenuItem toggle_ToolStripMenuItem;
        private ToolStripMenuItem copySeries_ToolStripMenuItem;

        /// <summary>
        /// Reads and writes the check box itself, so setting it raises CheckedChanged and updates
        /// Series.IsChecked just as a click would.
        /// </summary>
        public bool Checked
        {
            get { return CheckBox.Checked; }
            set { CheckBox.Checked = value; }
        }

        public SeriesAction DoubleClickAction;

        private bool transparent = false;
        /// <summary>
        /// Chooses between the series' two thumbnails by hover state. Either may still be null,
        /// which OnPaint treats as "not loaded yet".
        /// </summary>
        private Image _image
        {
            get
            {
                return transparent ? Series.TransparentThumbnail : Series.Thumbnail;
            }
        }

        public CheckedThumbnailBox(Series series)
        {
            Series = series;
            InitializeComponent();  
            DoubleBuffered = true;

            // Marks the control selectable and a tab stop so it can take focus.
            SetStyle(ControlStyles.Selectable, true);
            TabStop = true;

            // Seeds the box from the series. If the value differs from the default false,
            // CheckedChanged fires here and writes the same value back.
            CheckBox.Checked = series.IsChecked;
            // Gives the series a reference to this control's check box.
            series.checkBox = CheckBox;
            // Caption rule: the description if non-empty, else the protocol name, else the
            // modality alone. The first two put the modality on a second line, e.g. "Axial
            // T1\nMR".
            if (Series.Description != null && Series.Description != "")
            {
                _title = Series.Description + "\n" + Series.Modality;
            }
            else if (Series.ProtocolName != null && Series.ProtocolName != "")
            {
                _title = Series.ProtocolName + "\n" + Series.Modality;
            }
            else
            {
                _title = Series.Modality;
            }
            
        }

        private void CheckBox_CheckedChanged(object sender, EventArgs e)
        {
            Series.IsChecked = (sender as CheckBox).Checked;
        }


        protected override void OnDoubleClick(EventArgs e)
        {
            DoubleClickAction(Series);
        }

        /// <summary>
        /// Routes through OnDoubleClick so the menu item and a double-click share one path.
        /// </summary>
        private void viewSeries_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            OnDoubleClick(e);
        }

        private void toggle_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Checked = !Checked;
        }

        private void copySeries_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Series.Copy();
        }


        /// <summary>
        /// Hovering switches _image to the transparent thumbnail; Invalidate makes the change show
        /// at once.
        /// </summary>
        protected override void OnMouseEnter(EventArgs e)
        {
            transparent = true;
            Invalidate();
            base.OnMouseEnter(e);
        }

        protected override void OnMouseLeave(EventArgs e)
        {
            transparent = false;
            Invalidate();
            base.OnMouseLeave(e);
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            // While a load is running, only the caption is drawn and no second load starts.
            if (!UseWaitCursor)
            {
                if (_image == null)
                {
                    UseWaitCursor = true;
                    Task.Run(() =>
                    {
                        try
                        {
                            Series.LoadThumbnails();
                        }
                        catch (BadImageFormatException ex)
                        {
                            Logging.Log(ex, false);
                        }
                        finally
                        {
                            // The flag is cleared on the UI thread, after any failure too, and only
                            // then is a repaint asked for, so that paint draws the image. If the
                            // thumbnail is still null, the next paint starts another load.
                            BeginInvoke(new Action(() => { UseWaitCursor = false; if (_image != null) Invalidate(); }));
                        }
                    });
                    
                }
                else
                {
                    // Uses a uniform scale that fits both sides, then centres the image. For
                    // example, a 200x200 image in a 100x50 tile gives ratio 0.25 and is drawn
                    // 50x50 at (25, 0).
                    float ratio = Math.Min((float)Width / _image.Width, (float)Height / _image.Height);
                    int newWidth = (int)(_image.Width * ratio);
                    int newHeight = (int)(_image.Height * ratio);
                    e.Graphics.DrawImage(_image, new Rectangle((Width - newWidth) / 2, (Height - newHeight) / 2, newWidth, newHeight));
                }
            }
            // Right-aligned in the client rectangle, while the check box sits at (3, 3) on the
            // left.
            using (StringFormat format = new StringFormat { Alignment = StringAlignment.Far })
            {
                e.Graphics.DrawString(_title, DefaultFont, Brushes.White, ClientRectangle, format);
            }
            base.OnPaint(e);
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
            components = new Container();
            CheckBox = new CheckBox();
            contextMenuStrip = new ContextMenuStrip(components);
            toggle_ToolStripMenuItem = new ToolStripMenuItem();
            viewSeries_ToolStripMenuItem = new ToolStripMenuItem();
            copySeries_ToolStripMenuItem = new ToolStripMenuItem();
            contextMenuStrip.SuspendLayout();
            SuspendLayout();

            CheckBox.AutoSize = true;
            CheckBox.BackColor = Color.Transparent;
            CheckBox.Cursor = Cursors.Arrow;
            CheckBox.Location = new Point(3, 3);
            CheckBox.Name = "CheckBox";
            CheckBox.Size = new Size(15, 14);
            CheckBox.TabIndex = 1;
            CheckBox.UseVisualStyleBackColor = false;
            CheckBox.CheckedChanged += CheckBox_CheckedChanged;

            contextMenuStrip.Items.AddRange(new ToolStripItem[] { toggle_ToolStripMenuItem, viewSeries_ToolStripMenuItem, copySeries_ToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new Size(133, 70);

            toggle_ToolStripMenuItem.Name = "toggle_ToolStripMenuItem";
            toggle_ToolStripMenuItem.ShowShortcutKeys = false;
            toggle_ToolStripMenuItem.Size = new Size(132, 22);
            toggle_ToolStripMenuItem.Text = "Toggle";
            toggle_ToolStripMenuItem.Click += toggle_ToolStripMenuItem_Click;

            viewSeries_ToolStripMenuItem.Name = "viewSeries_ToolStripMenuItem";
            viewSeries_ToolStripMenuItem.Size = new Size(132, 22);
            viewSeries_ToolStripMenuItem.Text = "View Series";
            viewSeries_ToolStripMenuItem.Click += viewSeries_ToolStripMenuItem_Click;

            copySeries_ToolStripMenuItem.Name = "copySeries_ToolStripMenuItem";
            copySeries_ToolStripMenuItem.Size = new Size(132, 22);
            copySeries_ToolStripMenuItem.Text = "Copy Files";
            copySeries_ToolStripMenuItem.Click += copySeries_ToolStripMenuItem_Click;

            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.Black;
            ContextMenuStrip = contextMenuStrip;
            Controls.Add(CheckBox);
            Name = "CheckedThumbnailBox";
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
            PerformLayout();
        }
    }
}
