/*
 * Shows one series as a black tile with its thumbnail scaled to fit and a caption at the top-left,
 * for dragging onto a viewer. Pressing the left button starts a drag carrying the Series, which
 * SeriesViewer accepts through its Link effect. A double-click instead hands the series to
 * ThumbnailDoubleClicked. OnPaint loads thumbnails lazily on a worker task, and UseWaitCursor
 * marks a load in progress until the UI-thread callback clears it. Hovering swaps in the
 * transparent thumbnail.
 */
using RENTAREX;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public class ThumbnailBox : UserControl
    {
        /// <summary>
        /// Drag callback signature; it receives the series' normal thumbnail, not the hover one.
        /// </summary>
        public delegate void DragMethod(Image icon);
        public delegate void GiveSeries(Series series);
        public GiveSeries ThumbnailDoubleClicked;
        public DragMethod OnStartDrag;

        public Series Series { get; private set; }

        /// <summary>
        /// Fixed at construction: the description, else the protocol name, else the modality alone.
        /// In the first two cases the modality goes on a second line.
        /// </summary>
        private string _title;

        private IContainer components;
        private ContextMenuStrip contextMenuStrip;
        private ToolStripMenuItem copySeries_ToolStripMenuItem;
        private ToolTip ToolTip;

        private bool transparent = false;
        /// <summary>
        /// Either thumbnail may be null, in which case OnPaint starts a load.
        /// </summary>
        private Image _image
        {
            get
            {
                return transparent ? Series.TransparentThumbnail : Series.Thumbnail;
            }
        }

        public ThumbnailBox(Series series)
        {
            Series = series;
            InitializeComponent();
            DoubleBuffered = true;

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

        protected override void OnDoubleClick(EventArgs e)
        {
            ThumbnailDoubleClicked?.Invoke(Series);
            base.OnDoubleClick(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Reads the current button state rather than e.Button, so a drag starts only while the
            // left button alone is held.
            if (MouseButtons == MouseButtons.Left)
            {
                OnStartDrag?.Invoke(Series.Thumbnail);
                // DoDragDrop blocks until the drop ends, so base.OnMouseDown runs only after it.
                DoDragDrop(Series, DragDropEffects.Copy | DragDropEffects.Link | DragDropEffects.Scroll);
            }
            base.OnMouseDown(e);
        }
        private void copySeries_ToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Series.Copy();
        }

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
            // During a load, only the caption is drawn and no second load is started.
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
                            // Reset on the UI thread, after any failure too, before the repaint;
                            // the next paint draws the thumbnail or retries the load.
                            BeginInvoke(new Action(() => { UseWaitCursor = false; if (_image != null) Invalidate(); }));
                        }
                    });
                }
                else
                {
                    // Scales by the smaller ratio and centres the image. For example, a 300x150
                    // image in a 150x150 tile gives 0.5 and is drawn 150x75 at (0, 37).
                    float ratio = Math.Min((float)Width / _image.Width, (float)Height / _image.Height);
                    int newWidth = (int)(_image.Width * ratio);
                    int newHeight = (int)(_image.Height * ratio);
                    e.Graphics.DrawImage(_image, new Rectangle((Width - newWidth) / 2, (Height - newHeight) / 2, newWidth, newHeight));
                }
            }
            // Default alignment places the caption at the top-left, drawn over the image.
            e.Graphics.DrawString(_title, DefaultFont, Brushes.White, ClientRectangle);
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
            contextMenuStrip = new ContextMenuStrip(components);
            copySeries_ToolStripMenuItem = new ToolStripMenuItem();
            ToolTip = new ToolTip(components);
            contextMenuStrip.SuspendLayout();
            SuspendLayout();

            contextMenuStrip.Items.AddRange(new ToolStripItem[] { copySeries_ToolStripMenuItem });
            contextMenuStrip.Name = "contextMenuStrip";
            contextMenuStrip.Size = new Size(129, 26);

            copySeries_ToolStripMenuItem.Name = "copySeries_ToolStripMenuItem";
            copySeries_ToolStripMenuItem.Size = new Size(128, 22);
            copySeries_ToolStripMenuItem.Text = "Copy Files";
            copySeries_ToolStripMenuItem.Click += copySeries_ToolStripMenuItem_Click;

            ToolTip.ToolTipTitle = "Series Thumbnail";

            AutoScaleMode = AutoScaleMode.Inherit;
            BackColor = Color.Black;
            ContextMenuStrip = contextMenuStrip;
            Cursor = Cursors.Arrow;
            Name = "ThumbnailBox";
            ToolTip.SetToolTip(this, "Drag and Drop onto a viewer to view.");
            contextMenuStrip.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
