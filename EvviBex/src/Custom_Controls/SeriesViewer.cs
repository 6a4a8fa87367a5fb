/*
 * Hosts one DicomPictureBox with a vertical frame scroll bar and a loading spinner, and reports
 * selection to its owner. A series arrives through LoadSeries or when a dragged Series is dropped
 * on the control. The spinner stays in front until the picture box calls back through ShowDICOM,
 * OnLoaded or OnLoadFail, which may run off the UI thread and so go through ShowLoadingScreen's
 * marshalling. Scrolling by bar or wheel is passed to Series.DoScroll with the viewer's sync
 * setting instead of setting the frame directly. The selected state is drawn as a red frame in the
 * 2-pixel padding around the content.
 */
using RENTAREX;
using EvviBex.Classes.Forms;
using MRG.Controls.UI;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using static EvviBex.Classes.Custom_Controls.DicomPictureBox.Clicking;

namespace EvviBex.Classes.Custom_Controls
{
    public class SeriesViewer : UserControl, IDisposable
    {
        /// <summary>
        /// Callback signature for selection and synchronization; it receives this viewer.
        /// </summary>
        public delegate void GainedFocus(SeriesViewer control);

        public Series Series { get { return _dicomPictureBox.Series; } }
        public DicomPictureBox DicomPictureBox { get { return _dicomPictureBox; } }

        public bool CanUndo { get { return DicomPictureBox != null && DicomPictureBox.CanUndo; } }

        /// <summary>
        /// Raised by Select and by a mouse down on the viewer or its picture box. This class never
        /// sets Selected itself, so whoever handles this decides which viewer is marked.
        /// </summary>
        public GainedFocus OnViewerSelected;
        /// <summary>
        /// Raised after each successful load, once the scroll bar reflects the new series.
        /// </summary>
        public GainedFocus InitiateSynchronization;
        private bool _selected = false;
        public bool Selected
        {
            get { return _selected; }
            // Repaints only on a real change, redrawing the red frame from OnPaintBackground.
            set { if (_selected != value) { _selected = value; Refresh(); } }
        }

        private IContainer components;
        private VScrollBar vScrollBar;
        private Panel Image_Panel;
        private LoadingCircle loadingCircle;
        private DicomPictureBox _dicomPictureBox;
        private Panel Base;

        public SeriesViewer(MultiSeriesViewer.ViewerSettings settings)
        {
            InitializeComponent();
            // Lays the bar along the right edge at the system scroll bar width and gives the image
            // panel the rest. With a 496-pixel Base and a 17-pixel bar, the bar sits at x 479 and
            // the panel is 479 wide.
            vScrollBar.Bounds = new Rectangle(Base.Width - SystemInformation.VerticalScrollBarWidth, 0, SystemInformation.VerticalScrollBarWidth, Base.Height);
            Image_Panel.Bounds = new Rectangle(0, 0, Base.Width - SystemInformation.VerticalScrollBarWidth, Base.Height);
            // Its sync value is read on every scroll below.
            DicomPictureBox.settings = settings;

            AllowDrop = true;

            DicomPictureBox.BringToFront();

            // Syncs the scroll bar to the series: Maximum becomes the frame count and the value
            // the current frame. The bar, disabled in the designer, is enabled here only for more
            // than one frame. With LargeChange 2, the highest value a user can drag to is Maximum
            // - 1, e.g. 9 for 10 frames.
            DicomPictureBox.ShowDICOM = () => 
            {
                if(vScrollBar != null)
                {
                    int i = Series.Frames.Count;
                    vScrollBar.Maximum = i;
                    vScrollBar.Value = _dicomPictureBox.CurrentFrameIndex;
                    if (i > 1)
                    {
                        vScrollBar.Enabled = true;
                    }
                }

                ShowLoadingScreen(false);
            };

            // Hides the spinner, makes the same scroll bar update as ShowDICOM, then raises
            // InitiateSynchronization.
            DicomPictureBox.OnLoaded = () =>
            {
                ShowLoadingScreen(false);
                if(vScrollBar != null)
                {
                    int i = Series.Frames.Count;
                    vScrollBar.Maximum = i;
                    vScrollBar.Value = _dicomPictureBox.CurrentFrameIndex;
                    if (i > 1)
                    {
                        vScrollBar.Enabled = true;
                    }
                }

                InitiateSynchronization?.Invoke(this);
            };

            // A failed load removes the spinner and shows only the exception message.
            DicomPictureBox.OnLoadFail = (Exception e) =>
            {
                ShowLoadingScreen(false);
                MessageBox.Show(e.Message);
            };

            MouseDown += SelectViewer;

            DicomPictureBox.MouseDown += SelectViewer;
        }

        public void LoadSeries(Series series)
        {
            // Loading the series already shown does not reload it; the picture box view is reset
            // instead.
            if (series == Series)
            {
                Reset();
                return;
            }

            // Selects first, so the owner hears of the selection before the load starts.
            Select();

            ShowLoadingScreen(true);

            DicomPictureBox.LoadSeries(series);
        }

        private void ShowLoadingScreen(bool loading)
        {
            // Callers may be on a worker thread; Invoke blocks until the UI thread has run this
            // same method.
            if (InvokeRequired)
            {
                Invoke(new Action<bool>(ShowLoadingScreen), loading);
                return;
            }

            // Both controls share Image_Panel, so z-order decides which one is visible. The
            // spinner is also stopped when hidden.
            if (loading)
            {
                loadingCircle.BringToFront();
            }
            else
            {
                _dicomPictureBox.BringToFront();
            }

            loadingCircle.Active = loading;
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Select();
            if (Series != null)
                Series.DoScroll(_dicomPictureBox.CurrentFrameIndex + (e.Delta < 0 ? 1 : -1), _dicomPictureBox.settings.sync, new List<Study>());

            base.OnMouseWheel(e);
        }

        /// <summary>
        /// Hides Control.Select so that selecting by code also raises OnViewerSelected, but only
        /// when not already selected, which avoids repeat notifications.
        /// </summary>
        public new void Select()
        {
            if (!_selected)
            {
                OnViewerSelected?.Invoke(this);
            }
            base.Select();
        }

        /// <summary>
        /// Raised on every mouse down, whether or not the viewer is already selected.
        /// </summary>
        private void SelectViewer(object sender, EventArgs e)
        {
            OnViewerSelected?.Invoke(this);
        }

        public void SetLeftClickMode(DicomPictureBox.Clicking.Mode mode)
        {
            _dicomPictureBox.SetLeftClickMode(mode);
        }
        public void SetRightClickMode(DicomPictureBox.Clicking.Mode mode)
        {
            _dicomPictureBox.SetRightClickMode(mode);
        }

        private void vScrollBar_Scroll(object sender, ScrollEventArgs e)
        {
            Series.DoScroll(e.NewValue, _dicomPictureBox.settings.sync, new List<Study>());
        }

        public void Undo()
        {
            DicomPictureBox.Undo();
        }

        protected override void OnDragEnter(DragEventArgs drgevent)
        {
            // Accepts a drop only if the source allows Link and the data yields a Series in the
            // serializable format; ThumbnailBox includes Link among its drag effects.
            if ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
            {
                var filePaths = drgevent.Data.GetData(DataFormats.Serializable) as Series;
                if (filePaths != null)
                {
                    drgevent.Effect = DragDropEffects.Link;
                }
            }
            base.OnDragEnter(drgevent);
        }

        protected override void OnDragDrop(DragEventArgs drgevent)
        {
            if ((drgevent.AllowedEffect & DragDropEffects.Link) == DragDropEffects.Link)
            {
                // Repeats OnDragEnter's checks, then loads through LoadSeries, so dropping the
                // series already shown resets it.
                var series = drgevent.Data.GetData(DataFormats.Serializable) as Series;
                if (series != null)
                {
                    LoadSeries(series);
                }
            }
            base.OnDragDrop(drgevent);
        }

        public void ShowTags()
        {
            // Nothing happens when no series is loaded.
            if (Series != null)
            {
                DicomPictureBox.ShowTags();
            }
        }

        public void Reset()
        {
            _dicomPictureBox.Reset();
        }

        protected override void OnResize(EventArgs e)
        {
            Invalidate();
            base.OnResize(e);
        }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);

            // Filled across the whole control, but Base covers everything except the 2-pixel
            // padding, so only a red frame shows.
            if (Selected)
            {
                using (SolidBrush brush = new SolidBrush(Color.Red))
                {
                    e.Graphics.FillRectangle(brush, 0, 0, Width, Height);
                }
            }
        }

        /// <summary>
        /// Disposes the picture box before the control itself.
        /// </summary>
        public void Dispose()
        {
            _dicomPictureBox.Dispose();
            base.Dispose();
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
            vScrollBar = new VScrollBar();
            Image_Panel = new Panel();
            loadingCircle = new LoadingCircle();
            Base = new Panel();
            _dicomPictureBox = new DicomPictureBox();
            Image_Panel.SuspendLayout();
            Base.SuspendLayout();
            ((ISupportInitialize)_dicomPictureBox).BeginInit();
            SuspendLayout();

            vScrollBar.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
            vScrollBar.Cursor = Cursors.Arrow;
            vScrollBar.Enabled = false;
            vScrollBar.LargeChange = 2;
            vScrollBar.Location = new Point(476, 0);
            vScrollBar.Margin = new Padding(0, 2, 2, 2);
            vScrollBar.Maximum = 1;
            vScrollBar.Name = "vScrollBar";
            vScrollBar.Size = new Size(20, 496);
            vScrollBar.TabIndex = 7;
            vScrollBar.Scroll += vScrollBar_Scroll;

            Image_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Image_Panel.BackColor = Color.Black;
            Image_Panel.Controls.Add(loadingCircle);
            Image_Panel.Controls.Add(_dicomPictureBox);
            Image_Panel.Location = new Point(0, 0);
            Image_Panel.Margin = new Padding(2, 2, 0, 2);
            Image_Panel.Name = "Image_Panel";
            Image_Panel.Size = new Size(476, 496);
            Image_Panel.TabIndex = 8;

            loadingCircle.Active = true;
            loadingCircle.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            loadingCircle.BackColor = Color.Transparent;
            loadingCircle.Color = Color.DarkGray;
            loadingCircle.Cursor = Cursors.Arrow;
            loadingCircle.InnerCircleRadius = 8;
            loadingCircle.Location = new Point(0, 0);
            loadingCircle.Margin = new Padding(0);
            loadingCircle.Name = "loadingCircle";
            loadingCircle.NumberSpoke = 24;
            loadingCircle.OuterCircleRadius = 9;
            loadingCircle.RotationSpeed = 100;
            loadingCircle.Size = new Size(477, 496);
            loadingCircle.SpokeThickness = 4;
            loadingCircle.StylePreset = LoadingCircle.StylePresets.IE7;
            loadingCircle.TabIndex = 5;
            loadingCircle.Text = "loadingCircle";

            Base.Controls.Add(Image_Panel);
            Base.Controls.Add(vScrollBar);
            Base.Dock = DockStyle.Fill;
            Base.Location = new Point(2, 2);
            Base.Margin = new Padding(0);
            Base.Name = "Base";
            Base.Size = new Size(496, 496);
            Base.TabIndex = 9;

            _dicomPictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            _dicomPictureBox.BackColor = Color.Transparent;
            _dicomPictureBox.Location = new Point(0, 0);
            _dicomPictureBox.Margin = new Padding(0);
            _dicomPictureBox.Name = "_dicomPictureBox";
            _dicomPictureBox.Size = new Size(476, 496);
            _dicomPictureBox.SliceScrollBar = vScrollBar;
            _dicomPictureBox.TabIndex = 0;
            _dicomPictureBox.TabStop = false;

            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            BackColor = Color.Transparent;
            Controls.Add(Base);
            Margin = new Padding(0);
            Name = "SeriesViewer";
            Padding = new Padding(2);
            Size = new Size(500, 500);
            Image_Panel.ResumeLayout(false);
            Base.ResumeLayout(false);
            ((ISupportInitialize)_dicomPictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
