/*
 * A PictureBox that shows one series frame by frame. LoadSeries gives the series this control's
 * frame and completion callbacks, and OnFrameLoaded wraps each arriving frame in a CachedFrameData
 * (a pre-rendered bitmap plus an optional downscaled copy), fitting the view on the first one.
 * OnPaint draws the current frame into Destination, then the erased areas, the selection box and
 * the text overlays. Position and Zoom together define Destination, and every position change,
 * including the one a zoom change makes, is corrected so the image keeps covering the middle third
 * of the control. Mouse press, hold and release go to the handler that SetLeftClickMode or
 * SetRightClickMode chose for each button. Those handlers read _lastMousePosition before the mouse
 * overrides update it, which gives them per-event deltas, and all frames share one applied window,
 * adjustedWindow.
 */
using RENTAREX;
using RENTAREX.Extensions;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Linq;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public class DicomPictureBox : PictureBox
    {
        /// <summary>
        /// Raised by OnLoadCompleted when loading finishes and the series has no frames.
        /// </summary>
        public Action<Exception> OnLoadFail;
        /// <summary>
        /// Raised by OnLoadCompleted when at least one frame loaded, before the repaint and the
        /// skipped-files message.
        /// </summary>
        public Action OnLoaded;
        /// <summary>
        /// Called after every frame added to the cache, once the view has been fitted if it was the
        /// first.
        /// </summary>
        public Action ShowDICOM;
        /// <summary>
        /// Handler for the left button, chosen by SetLeftClickMode; null disables the button. The
        /// mouse overrides call it with the event location and Press, Hold or Release.
        /// </summary>
        public Action<Point, Clicking.State> LeftClickMode { get; private set; }
        /// <summary>
        /// Handler for the right button, chosen by SetRightClickMode; null disables the button.
        /// </summary>
        public Action<Point, Clicking.State> RightClickMode { get; private set; }
        /// <summary>
        /// Optional; SetCurrentFrame moves it to the current index when that index lies within its
        /// Minimum..Maximum.
        /// </summary>
        public ScrollBar SliceScrollBar { get; set; }

        public Series Series { get; private set; }
        /// <summary>
        /// Shared window applied to every cached frame. It is set through adjustedWindow so the
        /// cache is invalidated, except in AdjustWindow, which edits its fields and invalidates the
        /// cache itself.
        /// </summary>
        private Window _adjustedWindow;
        private System.ComponentModel.IContainer components;
        /// <summary>
        /// Null without a series or cache. Reading it clamps CurrentFrameIndex into 0..Count-1 and
        /// stores the result, so an index left over from a longer series is pulled back onto the
        /// last cached frame.
        /// </summary>
        private CachedFrameData CurrentFrame
        {
            get
            {
                if (Series == null || CachedFrames == null)
                    return null;

                if (CurrentFrameIndex < 0)
                    CurrentFrameIndex = 0;
                else if (CurrentFrameIndex >= CachedFrames.Count)
                    CurrentFrameIndex = CachedFrames.Count - 1;

                return CachedFrames[CurrentFrameIndex];
            }
        }
        /// <summary>
        /// One entry per frame loaded for the current series, in arrival order, and indexed by
        /// CurrentFrameIndex. LoadSeries recreates it and Dispose sets it to null.
        /// </summary>
        private List<CachedFrameData> CachedFrames;
        /// <summary>
        /// Position in CachedFrames, not the file's slice number; SetCurrentFrame and the
        /// CurrentFrame getter keep it in range.
        /// </summary>
        public int CurrentFrameIndex { get; private set; }
        internal Forms.MultiSeriesViewer.ViewerSettings settings { get; set; }
        /// <summary>
        /// Assigning a new window calls the Invalidate extension on the cache list;
        /// CachedFrameData.GetImage re-renders a frame's full-size bitmap only while that frame's
        /// refresh flag is set.
        /// </summary>
        private Window adjustedWindow
        {
            get
            {
                return _adjustedWindow;
            }
            set
            {
                _adjustedWindow = value;
                CachedFrames.Invalidate();
            }
        }
        /// <summary>
        /// Screen rectangle the current frame is drawn into. With frames, its height is Zoom times
        /// the control height, its width follows the frame's aspect ratio, and it is centered on
        /// Position: a 600x400 control, a 512x256 frame, Zoom 0.75 and Position (300, 200) give
        /// 600x300 at (0, 50). Without frames it is Zoom times the control size, with its top-left
        /// corner at Position.
        /// </summary>
        private Rectangle Destination
        {
            get
            {
                if (Series == null || CachedFrames == null || CachedFrames.Count == 0)
                    return new Rectangle(new Point((int)Position.X, (int)Position.Y), new Size((int)(Zoom * Width), (int)(Zoom * Height)));
                else
                {
                    Size ImageSize = new Size((int)((Zoom * ((float)CurrentFrame.Width / CurrentFrame.Height)) * Height), (int)(Zoom * Height));
                    return new Rectangle(new Point((int)Position.X - ImageSize.Width / 2, (int)Position.Y - ImageSize.Height / 2), ImageSize);
                }
            }
        }
        /// <summary>
        /// Center of the drawn image in control pixels; it is written only through the Position
        /// setter, so the visibility rule applies.
        /// </summary>
        private PointF _position;
        private PointF Position
        {
            get
            {
                return _position;
            }
            // After storing the value, each axis is corrected so the image spans the middle third.
            // An image narrower than that third is centered; otherwise a left edge right of the
            // first third, or a right edge left of the second, is pulled back to that line. With
            // width 600 (thirds at 200 and 400), a 300-wide image at X 450 has its left edge at
            // 300, so X becomes 200 + 150 = 350.
            set
            {
                _position = value;

                int ThirdWidth = Width / 3;
                int TwoThirdsWidth = Width - ThirdWidth;

                if (Destination.Left > ThirdWidth && Destination.Right < TwoThirdsWidth)
                    _position.X = (ThirdWidth + TwoThirdsWidth) / 2;
                else if (Destination.Left > ThirdWidth)
                    _position.X = ThirdWidth + Destination.Width / 2;
                else if (Destination.Right < TwoThirdsWidth)
                    _position.X = TwoThirdsWidth - Destination.Width / 2;

                // Same rule on the vertical axis; Destination is recomputed with the corrected X,
                // which leaves its vertical edges unchanged.
                int ThirdHeight = Height / 3;
                int TwoThirdsHeight = Height - ThirdHeight;

                if (Destination.Top > ThirdHeight && Destination.Bottom < TwoThirdsHeight)
                    _position.Y = (ThirdHeight + TwoThirdsHeight) / 2;
                else if (Destination.Top > ThirdHeight)
                    _position.Y = ThirdHeight + Destination.Height / 2;
                else if (Destination.Bottom < TwoThirdsHeight)
                    _position.Y = TwoThirdsHeight - Destination.Height / 2;
            }
        }
        /// <summary>
        /// Offset of the zoom press point from the image center as a fraction of the drawn size,
        /// each axis in -0.5..0.5. AdjustZoom sets it on press, and the Zoom setter uses it to keep
        /// that point still.
        /// </summary>
        private PointF _zoomPosition;
        /// <summary>
        /// Control size at the last OnSizeChanged, used to turn a resize into a position shift.
        /// </summary>
        private Size _lastControlSize;
        /// <summary>
        /// Mouse location after the previous press, move or release. The click handlers run before
        /// it is updated, so it still holds the prior point and gives the drag delta.
        /// </summary>
        private Point _lastMousePosition;
        /// <summary>
        /// Y at which AdjustSlice last stepped a slice, or where the press began.
        /// </summary>
        private int _lastMouseSliceChange;
        private float _zoom = 1f;
        private float Zoom
        {
            get
            {
                return _zoom;
            }
            // Clamps to 1/3..5. When the zoom really changes, Position moves by _zoomPosition
            // times the size change. Pressing 100 px right of center on a 400-wide image gives
            // 0.25; growing the image to 480 moves the center 20 px left, so the pressed point
            // stays 100 px from the old center.
            set
            {
                float minZoom = 1f / 3;
                float maxZoom = 5;
                float oldZoom = _zoom;
                // Must be read before _zoom changes, since Destination depends on it.
                Size oldDestinationSize = Destination.Size;

                _zoom = value;
                if (value > maxZoom)
                    _zoom = maxZoom;
                else if (value < minZoom)
                    _zoom = minZoom;

                if (_zoom != oldZoom)
                {
                    Position = new PointF(
                        (Position.X + (_zoomPosition.X * (oldDestinationSize.Width - Destination.Width))),
                        (Position.Y + (_zoomPosition.Y * (oldDestinationSize.Height - Destination.Height))));
                }
            }
        }

        /// <summary>
        /// Corners of the erase selection in control pixels: A is fixed at press and B follows the
        /// mouse. They are equal or both zero when no drag is in progress, which gives an empty
        /// BlotArea.
        /// </summary>
        private Point BlotPointA;
        private Point BlotPointB;
        /// <summary>
        /// Normalized rectangle between the two corners, whatever the drag direction.
        /// </summary>
        private Rectangle BlotArea
        {
            get
            {
                Point topLeft = new Point(Math.Min(BlotPointA.X, BlotPointB.X), Math.Min(BlotPointA.Y, BlotPointB.Y));
                Size size = new Size(Math.Max(BlotPointA.X, BlotPointB.X) - topLeft.X, Math.Max(BlotPointA.Y, BlotPointB.Y) - topLeft.Y);

                return new Rectangle(topLeft, size);
            }
        }
        /// <summary>
        /// False without a current frame, a file or undo entries.
        /// </summary>
        public bool CanUndo => CurrentFrame != null && CurrentFrame.Source != null && CurrentFrame.Source.undoStack != null && CurrentFrame.Source.undoStack.Count > 0;

        /// <summary>
        /// Double buffering avoids flicker from the repeated Refresh calls during drags. The
        /// starting size is recorded so the first resize shifts the image by half the change.
        /// </summary>
        public DicomPictureBox()
        {
            DoubleBuffered = true;
            _lastControlSize = Size;
        }

        /// <summary>
        /// First detaches this viewer's handlers from the previous series. A non-null series
        /// disposes the old cached bitmaps, starts an empty cache, subscribes to scroll and update
        /// events and starts loading with OnFrameLoaded and OnLoadCompleted as callbacks; the wait
        /// cursor stays until OnLoadCompleted. The index and window are not reset here: the
        /// CurrentFrame getter clamps the index, and the first loaded frame replaces the window.
        /// </summary>
        public void LoadSeries(Series series)
        {
            if (Series != null)
            {
                Series.OnScrollIndex -= SetCurrentFrame;
                Series.OnUpdateViewers -= Refresh;
                Series.FrameLoaded -= OnFrameLoaded;
                Series.LoadCompleted -= OnLoadCompleted;
            }

            if (series != null)
            {
                Series = series;
                if (CachedFrames != null)
                    foreach (CachedFrameData frame in CachedFrames)
                        frame.Dispose();
                CachedFrames = new List<CachedFrameData>();
                Series.OnScrollIndex += SetCurrentFrame;

                UseWaitCursor = true;
                Series.OnUpdateViewers += Refresh;
                Series.LoadImages(OnFrameLoaded, OnLoadCompleted);
            }
            else
            {
                // No series clears the viewer, which then shows its empty-viewer hint.
                Series = null;
                UseWaitCursor = false;
            }
        }
        /// <summary>
        /// Detaches the per-load handlers and clears the wait cursor, which also removes the
        /// loading percentage from the overlay. With frames it reports success and, if files were
        /// skipped, shows loaded over total: 40 frames and 2 skipped give "40/42 files are
        /// viewable."
        /// </summary>
        private void OnLoadCompleted(System.ComponentModel.RunWorkerCompletedEventArgs e, int skipped)
        {
            Series.FrameLoaded -= OnFrameLoaded;
            Series.LoadCompleted -= OnLoadCompleted;
            UseWaitCursor = false;
            if (Series.Frames == null || Series.Frames.Count == 0)
                OnLoadFail?.Invoke(new Exception("No DICOM images found."));
            else
            {
                OnLoaded?.Invoke();
                Refresh();
                if (skipped > 0)
                    _ = MessageBox.Show(this, string.Format("{0}/{1} files are viewable.", Series.Frames.Count, Series.Frames.Count + skipped));
            }
            GC.Collect();
        }
        /// <summary>
        /// Re-enters itself on the UI thread when called from another one, since the control's
        /// members must be used on its own thread. Each frame is wrapped and appended, which
        /// renders its bitmap at once. The first frame sets up the view as Reset does: zoom to fit,
        /// centered, with a copy of the default window.
        /// </summary>
        private void OnFrameLoaded(Series.DefaultFrameData frame)
        {
            if (InvokeRequired)
                Invoke(new Action(() => OnFrameLoaded(frame)));
            else
            {
                CachedFrames.Add(new CachedFrameData(frame, CachedFrames));

                if (CachedFrames.Count == 1)
                {
                    // The fit factor is the control aspect ratio over the image's, capped at 1. A
                    // 400x800 control with a square image gives 0.5, drawing the image 400 px wide
                    // and 400 tall; a wider control gives 1, which means full height.
                    Zoom = Math.Min((float)Width / Height / ((float)CurrentFrame.Width / CurrentFrame.Height), 1);
                    Position = new Point(Width / 2, Height / 2);
                    // A clone, so window edits never change the frame's stored default.
                    adjustedWindow = CurrentFrame.DefaultWindow.Clone() as Window;
                }

                ShowDICOM?.Invoke();

                // Already on the UI thread here, so Invoke runs Refresh synchronously before
                // returning.
                Invoke(new Action(Refresh));
            }
        }

        /// <summary>
        /// Ignored until at least one frame is cached. Only a single pressed button matches a case;
        /// the handler gets the press location, and then that location is stored as the drag
        /// starting point.
        /// </summary>
        protected override void OnMouseDown(MouseEventArgs e)
        {
            if (Series != null && CachedFrames != null && CachedFrames.Count >= 1)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: LeftClickMode?.Invoke(e.Location, Clicking.State.Press); break;
                    case MouseButtons.Right: RightClickMode?.Invoke(e.Location, Clicking.State.Press); break;
                }

                _lastMousePosition = e.Location;
            }
            base.OnMouseDown(e);
        }
        /// <summary>
        /// During a move, e.Button holds every pressed button, so with both held the combined value
        /// matches neither case and nothing is dispatched. Moves with no button only update the
        /// stored location.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e)
        {
            if (Series != null && CachedFrames != null && CachedFrames.Count >= 1)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: LeftClickMode?.Invoke(e.Location, Clicking.State.Hold); break;
                    case MouseButtons.Right: RightClickMode?.Invoke(e.Location, Clicking.State.Hold); break;
                }
                _lastMousePosition = e.Location;
            }
            base.OnMouseMove(e);
        }
        /// <summary>
        /// Release goes to the handler of the button that came up, letting it restore the cursor,
        /// repaint or commit the selection.
        /// </summary>
        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (Series != null && CachedFrames != null && CachedFrames.Count >= 1)
            {
                switch (e.Button)
                {
                    case MouseButtons.Left: LeftClickMode?.Invoke(e.Location, Clicking.State.Release); break;
                    case MouseButtons.Right: RightClickMode?.Invoke(e.Location, Clicking.State.Release); break;
                }
                _lastMousePosition = e.Location;
            }
            base.OnMouseUp(e);
        }
        /// <summary>
        /// Shifts the image by half the size change, keeping its place relative to the control
        /// center: growing from 600 to 800 wide moves it 100 px right. The Position setter then
        /// reapplies the middle-third rule for the new size.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Position = new PointF(
                Position.X + ((Width - _lastControlSize.Width) / 2f),
                Position.Y + ((Height - _lastControlSize.Height) / 2f));

            _lastControlSize = Size;
            Refresh();
            base.OnSizeChanged(e);
        }
        /// <summary>
        /// Draws, in order, the frame, the erased areas, the no-pixel-data notice, the selection
        /// box, the zoom and window text bottom left, the slice counter top right and, with Shift
        /// held, file details above the image. Without a series it shows only the hint; a series
        /// with no frames yet draws nothing of its own.
        /// </summary>
        protected override void OnPaint(PaintEventArgs pe)
        {
            string text;
            // The font grows with the control height: 450 px gives 11 points.
            Font font = new Font(FontFamily.GenericSansSerif, (Height / 75f) + 5f);
            StringFormat stringFormat;

            if (Series != null && CachedFrames != null && CachedFrames.Count != 0)
            {
                bool shift = ModifierKeys == Keys.Shift;

                // Only before any window was set: falls back to the default window of the middle
                // cached frame.
                if (adjustedWindow == null)
                    adjustedWindow = CachedFrames[CachedFrames.Count / 2].DefaultWindow.Clone() as Window;

                // While the left or right button is held, large frames use their downscaled copy,
                // so drags redraw from the smaller bitmap; it is stretched into Destination just
                // the same.
                Image img = CurrentFrame.GetImage(MouseButtons == MouseButtons.Left || MouseButtons == MouseButtons.Right, adjustedWindow);
                pe.Graphics.DrawImage(img, Destination, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel);

                // An erase is shown if it covers the whole file (-1), uses the multi-frame style,
                // or was made on this frame. Each is filled with the gray the applied window gives
                // the default window's center, and is mapped from image pixels to the screen: x
                // 128 in a 512-wide frame drawn 400 wide at X 100 lands at 100 + 100 = 200.
                if (CurrentFrame.Source.erasedAreas != null && CurrentFrame.Source.erasedAreas.Count > 0)
                    foreach (Erase erase in CurrentFrame.Source.erasedAreas)
                        if (erase.multiFrameIndex == -1 || erase.EraseStyle == Erase.Style.MultiFrame || erase.multiFrameIndex == CurrentFrame.SliceIndex - 1)
                        {
                            int color = adjustedWindow.Calculate((ushort)CurrentFrame.DefaultWindow.center, 0, 255);
                            using (SolidBrush brush = new SolidBrush(Color.FromArgb(color, color, color)))
                                pe.Graphics.FillRectangle(brush, new Rectangle((int)((float)erase.area.X / CurrentFrame.Width * Destination.Width) + Destination.X, (int)((float)erase.area.Y / CurrentFrame.Height * Destination.Height) + Destination.Y, (int)((float)erase.area.Width / CurrentFrame.Width * Destination.Width), (int)((float)erase.area.Height / CurrentFrame.Height * Destination.Height)));
                        }

                if (!CurrentFrame.Source.HasPixelData)
                {
                    stringFormat = new StringFormat();
                    stringFormat.Alignment = StringAlignment.Center;
                    stringFormat.LineAlignment = StringAlignment.Center;

                    pe.Graphics.DrawString("No Pixel Data", font, Brushes.Red, new RectangleF(0, 0, Width, Height), stringFormat);
                }

                // Empty except during an erase drag, so nothing shows otherwise.
                pe.Graphics.FillRectangle(Brushes.Red, BlotArea);

                text = "";
                // The wait cursor doubles as the loading flag. Progress is cached frames over
                // series files: 25 of 100 shows 25%.
                if (UseWaitCursor)
                    text += string.Format("Loading: {0}%\n", Math.Round((float)CachedFrames.Count / Series.Files.Count * 100));
                // The zoom percent is drawn height over the frame's pixel height, not the Zoom
                // field: 300 px for a 512-row frame shows 59%.
                text += string.Format("Zoom: {0}% ", Math.Round((float)Destination.Height / CurrentFrame.Height * 100, 0));

                if (shift)
                    text += "\n\nDefault:\n" + CurrentFrame.DefaultWindow.ToString(true) + "\n\nApplied:\n";
                text += adjustedWindow.ToString(shift);
                pe.Graphics.DrawString(text, font, Brushes.White, new PointF(5, Height - pe.Graphics.MeasureString(text, font).Height - 5));

                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Far;
                // Numbers are zero-padded to the digit count of the last cached slice index, so
                // with 120 last the counter reads "007 / 120". While loading, the total is the
                // last frame loaded so far.
                int MinNumberLengthToPrint = CachedFrames.Last().SliceIndex.ToString().Length;
                text = string.Format("Slice: {0} / {1}\n{2}", CurrentFrame.SliceIndex.ToString("D" + MinNumberLengthToPrint), CachedFrames.Last().SliceIndex.ToString("D" + MinNumberLengthToPrint), Series.Modality);
                // Placed 10 px from the right edge, in a box sized from the measured text.
                pe.Graphics.DrawString(text,
                    font,
                    Brushes.White,
                    new Rectangle(new Point(Width - (int)pe.Graphics.MeasureString(text, font).Width - 10, 5), new Size(((int)pe.Graphics.MeasureString(text, font).Width) + 5, (int)pe.Graphics.MeasureString(text, font).Height)),
                    stringFormat);

                // Shift adds identifiers and the file path, drawn in blue just above the image's
                // top-left corner.
                if (shift)
                {
                    text =
                        "Study UID: " + Series.Study.UID + "\n" +
                        "Series UID: " + Series.UID + "\n" +
                        $"Slice Number: {CurrentFrame.Source.SliceNumber}\n" +
                        $"Frame Index: {CurrentFrameIndex} | Number Of Frames: {CurrentFrame.Source.NumberOfFrames}\n" +
                        "File Location: " + CurrentFrame.Source.FilePath;
                    pe.Graphics.DrawString(text, font, Brushes.Blue, new PointF(Destination.X, Destination.Y - (int)pe.Graphics.MeasureString(text, font).Height));
                }
            }


            if (Series == null)
            {
                text = "No Series Loaded.\nDrag and Drop a thumbnail to view it.";
                stringFormat = new StringFormat();
                stringFormat.Alignment = StringAlignment.Center;
                stringFormat.LineAlignment = StringAlignment.Center;

                pe.Graphics.DrawString(text, font, Brushes.White, new Rectangle(0, 0, Width, Height), stringFormat);
            }

            font.Dispose();
            base.OnPaint(pe);
        }

        /// <summary>
        /// Only groups the two enums used by the click-mode methods.
        /// </summary>
        public struct Clicking
        {
            /// <summary>
            /// Each value except Disabled maps to one handler in SetLeftClickMode and
            /// SetRightClickMode; Disabled clears the handler.
            /// </summary>
            public enum Mode
            {
                Disabled,
                Move,
                Zoom,
                AdjustColor,
                Scroll,
                Blotch
            }
            /// <summary>
            /// Phase passed to a handler: Press from OnMouseDown, Hold from OnMouseMove, Release
            /// from OnMouseUp.
            /// </summary>
            public enum State
            {
                Press,
                Hold,
                Release
            }
        }
        /// <summary>
        /// A value outside the named members throws, since only those have cases.
        /// </summary>
        public void SetLeftClickMode(Clicking.Mode mode)
        {
            switch (mode)
            {
                case Clicking.Mode.Move: LeftClickMode = AdjustPosition; break;
                case Clicking.Mode.Zoom: LeftClickMode = AdjustZoom; break;
                case Clicking.Mode.AdjustColor: LeftClickMode = AdjustWindow; break;
                case Clicking.Mode.Scroll: LeftClickMode = AdjustSlice; break;
                case Clicking.Mode.Disabled: LeftClickMode = null; break;
                case Clicking.Mode.Blotch: LeftClickMode = BlotchImage; break;
                default: throw new InvalidOperationException(mode + " is not supported for left click");
            }
        }
        /// <summary>
        /// Same mapping as for the left button, stored for the right.
        /// </summary>
        public void SetRightClickMode(Clicking.Mode mode)
        {
            switch (mode)
            {
                case Clicking.Mode.Move: RightClickMode = AdjustPosition; break;
                case Clicking.Mode.Zoom: RightClickMode = AdjustZoom; break;
                case Clicking.Mode.AdjustColor: RightClickMode = AdjustWindow; break;
                case Clicking.Mode.Scroll: RightClickMode = AdjustSlice; break;
                case Clicking.Mode.Disabled: RightClickMode = null; break;
                case Clicking.Mode.Blotch: RightClickMode = BlotchImage; break;
                default: throw new InvalidOperationException(mode + " is not supported for right click");
            }
        }
        /// <summary>
        /// Subscribed to the series' scroll event and ignored until frames are cached. The index is
        /// clamped to the cache, and the scroll bar follows only when the index is within its
        /// range, since ScrollBar.Value rejects values outside Minimum..Maximum.
        /// </summary>
        internal void SetCurrentFrame(object sender, int frame)
        {
            if (Series != null && CachedFrames != null && CachedFrames.Count >= 1)
            {
                CurrentFrameIndex = frame;

                if (CurrentFrameIndex < 0)
                    CurrentFrameIndex = 0;
                else if (CurrentFrameIndex >= CachedFrames.Count)
                    CurrentFrameIndex = CachedFrames.Count - 1;

                if (SliceScrollBar != null && CurrentFrameIndex >= SliceScrollBar.Minimum && CurrentFrameIndex <= SliceScrollBar.Maximum)
                    SliceScrollBar.Value = CurrentFrameIndex;

                Refresh();
            }
        }
        /// <summary>
        /// Steps one slice per more than 10 px of vertical drag: down for the next slice, up for
        /// the previous. Pressing at Y 100 and moving to 112 steps forward and moves the mark to
        /// 112; moving back to 105 then does nothing. The new index goes to the series with the
        /// sync setting; CurrentFrameIndex is not changed here.
        /// </summary>
        private void AdjustSlice(Point mouseLocation, Clicking.State state)
        {
            switch (state)
            {
                case Clicking.State.Press: _lastMouseSliceChange = mouseLocation.Y; break;
                case Clicking.State.Hold:
                    if (Math.Abs(mouseLocation.Y - _lastMouseSliceChange) > 10)
                    {
                        Series.DoScroll((CurrentFrameIndex + ((mouseLocation.Y - _lastMouseSliceChange) > 0 ? 1 : -1)), settings.sync, new List<Study>());

                        _lastMouseSliceChange = mouseLocation.Y;
                    }
                    break;
            }
        }
        /// <summary>
        /// Moves the image by the mouse travel since the last event; the Position setter may hold
        /// it at the middle-third limits. Release restores the cursor and repaints.
        /// </summary>
        private void AdjustPosition(Point mouseLocation, Clicking.State state)
        {
            switch (state)
            {
                case Clicking.State.Hold:
                    Position = new PointF(
                        Position.X - (_lastMousePosition.X - mouseLocation.X),
                        Position.Y - (_lastMousePosition.Y - mouseLocation.Y));
                    Refresh();
                    break;
                case Clicking.State.Release: Cursor.Current = Cursors.Default; Refresh(); break;
            }
        }
        /// <summary>
        /// Press records which point of the image zooming keeps still, as a fraction of the drawn
        /// size from its middle. It is limited to ±0.5, so a press outside the image acts as its
        /// nearest edge.
        /// </summary>
        private void AdjustZoom(Point mouseLocation, Clicking.State state)
        {
            switch (state)
            {
                case Clicking.State.Press:
                    Cursor.Current = Cursors.SizeNS;
                    _zoomPosition = new PointF(Math.Min(0.5f, Math.Max(-0.5f, ((float)mouseLocation.X - Position.X) / Destination.Width)), Math.Min(0.5f, Math.Max(-0.5f, ((float)mouseLocation.Y - Position.Y) / Destination.Height)));
                    break;
                case Clicking.State.Hold:
                    // Each pixel of upward drag adds 1/50 to the zoom: 25 px up adds 0.5. Downward
                    // drag zooms out.
                    Zoom += (_lastMousePosition.Y - mouseLocation.Y) / 50f;
                    Refresh();
                    break;
                case Clicking.State.Release: Cursor.Current = Cursors.Default; Refresh(); break;
            }
        }
        /// <summary>
        /// Horizontal drag changes the window width and vertical drag its center, scaled by
        /// width/400 kept within 0.5..10. With width 2000 the factor is 5, so 10 px right widens by
        /// 50, and 4 px down raises the center by 20, or lowers it with inverted grayscale. The
        /// fields are edited in place, bypassing the adjustedWindow setter, hence the explicit
        /// Invalidate.
        /// </summary>
        private void AdjustWindow(Point mouseLocation, Clicking.State state)
        {
            switch (state)
            {
                case Clicking.State.Hold:
                    double sensitivity = Math.Max(0.5, Math.Min(10, adjustedWindow.width / 400));

                    adjustedWindow.width -= (_lastMousePosition.X - mouseLocation.X) * sensitivity;
                    if (!Series.InvertedGrayscale)
                        adjustedWindow.center -= (_lastMousePosition.Y - mouseLocation.Y) * sensitivity;
                    else
                        adjustedWindow.center += (_lastMousePosition.Y - mouseLocation.Y) * sensitivity;

                    CachedFrames.Invalidate();
                    Refresh();
                    break;
                case Clicking.State.Release:
                    Cursor.Current = Cursors.Default;
                    Refresh();
                    break;
            }
        }
        /// <summary>
        /// Press anchors both corners and Hold moves the second and repaints the red box. Release
        /// converts the box to frame pixels, clears it and records the erase on the current file.
        /// </summary>
        private void BlotchImage(Point mouseLocation, Clicking.State state)
        {
            switch (state)
            {
                case Clicking.State.Press: { BlotPointA = mouseLocation; BlotPointB = mouseLocation; } break;
                case Clicking.State.Hold: { BlotPointB = mouseLocation; Refresh(); } break;
                case Clicking.State.Release:
                    // Inverse of the mapping in OnPaint: with 512 frame pixels drawn 400 wide at X
                    // 100, a box starting at X 200 and 100 wide becomes x 128, width 128.
                    Rectangle area = new Rectangle(
                        (int)(((float)(BlotArea.X - Destination.X) / Destination.Width) * CurrentFrame.Width),
                        (int)(((float)(BlotArea.Y - Destination.Y) / Destination.Height) * CurrentFrame.Height),
                        (int)(((float)BlotArea.Width / Destination.Width) * CurrentFrame.Width),
                        (int)(((float)BlotArea.Height / Destination.Height) * CurrentFrame.Height)
                        );

                    BlotPointA = new Point();
                    BlotPointB = new Point();

                    // In multi-frame files the erase is bound to the current frame's index inside
                    // its file (SliceIndex counts from 1); otherwise -1 marks it as applying to the
                    // whole file.
                    CurrentFrame.Source.Erase(new Erase(area, CurrentFrame.Source.MultiFrame ? CurrentFrame.SliceIndex - 1 : -1, CurrentFrame.Source, settings.EraseStyle));
                    break;
            }
        }

        /// <summary>
        /// Renders the current frame at full resolution with the applied window and clones it, so
        /// the erase fills below do not mark the cached bitmap. The suggested name joins the
        /// patient name, ID, modality and the slice number padded to two digits (7 becomes "07").
        /// The clone is disposed whether the save is cancelled, fails or succeeds.
        /// </summary>
        internal void Export()
        {
            if (CurrentFrame != null)
            {
                Image image = CurrentFrame.GetImage(false, adjustedWindow);
                if (image != null)
                {
                    image = image.Clone() as Image;
                    Graphics g = Graphics.FromImage(image);

                    // Same selection and gray as OnPaint, but without scaling, since the drawing
                    // is on the image itself.
                    if (CurrentFrame.Source.erasedAreas != null && CurrentFrame.Source.erasedAreas.Count > 0)
                        foreach (Erase erase in CurrentFrame.Source.erasedAreas)
                            if (erase.multiFrameIndex == -1 || erase.EraseStyle == Erase.Style.MultiFrame || erase.multiFrameIndex == CurrentFrame.SliceIndex - 1)
                            {
                                int color = adjustedWindow.Calculate((ushort)CurrentFrame.DefaultWindow.center, 0, 255);
                                using (SolidBrush brush = new SolidBrush(Color.FromArgb(color, color, color)))
                                    g.FillRectangle(brush, new Rectangle(erase.area.X, erase.area.Y, erase.area.Width, erase.area.Height));
                            }
                    g.Dispose();

                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.FileName = Series.Study.Patient.Name + " " + Series.Study.Patient.ID + " - " + Series.Modality + " Slice " + CurrentFrame.SliceIndex.ToString("00") + " JPEG Export";
                    saveFileDialog.AddExtension = true;
                    saveFileDialog.CheckPathExists = true;
                    saveFileDialog.DefaultExt = "jpg";
                    saveFileDialog.Filter = "JPEG|*.jpg|PNG|*.png|Bitmap|*.bmp";
                    if (saveFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        string path = saveFileDialog.FileName;
                        if (path != null && path != "")
                        {
                            try
                            {
                                // A path without an extension is given .jpg. The image is saved in
                                // the format of the extension: .png PNG, .bmp BMP, otherwise JPEG.
                                if (!System.IO.Path.HasExtension(path))
                                    path = System.IO.Path.ChangeExtension(path, ".jpg");
                                // Only rooted paths are accepted; any other path raises an error
                                // that the catch below reports.
                                if (!System.IO.Path.IsPathRooted(path))
                                    throw new System.IO.IOException("An absolute path is required.");

                                string extension = System.IO.Path.GetExtension(path).ToLowerInvariant();
                                image.Save(path, extension == ".png" ? ImageFormat.Png : extension == ".bmp" ? ImageFormat.Bmp : ImageFormat.Jpeg);
                            }
                            catch (Exception e)
                            {
                                // Failures are logged and shown; the dialog is not reopened.
                                Logging.Log(e, false);
                                MessageBox.Show("Save Failed!\n\n" + e.Message);
                            }
                        }
                        else MessageBox.Show("Please enter a valid file location.");
                    }
                    image.Dispose();
                }
            }
        }
        /// <summary>
        /// Requires a current frame, since CurrentFrame is used without a check; the viewer is
        /// modal.
        /// </summary>
        internal void ShowTags()
        {
            Forms.DataSetViewer viewer = new Forms.DataSetViewer(CurrentFrame.Source);
            viewer.ShowDialog();
        }
        /// <summary>
        /// Restores, for the current frame, the fit, centering and default window used when the
        /// first frame arrives. Setting the window through its property invalidates the cache.
        /// </summary>
        internal void Reset()
        {
            if (Series != null && CachedFrames != null && CachedFrames.Count >= 1)
            {
                Zoom = Math.Min((float)Width / Height / ((float)CurrentFrame.Width / CurrentFrame.Height), 1);
                Position = new Point(Width / 2, Height / 2);
                adjustedWindow = CurrentFrame.DefaultWindow.Clone() as Window;

                Refresh();
            }
        }
        /// <summary>
        /// Requires a current frame. It works on that frame's file undo list and does nothing when
        /// the list is missing or empty.
        /// </summary>
        public void Undo()
        {
            if (CurrentFrame.Source.undoStack != null && CurrentFrame.Source.undoStack.Count > 0)
                CurrentFrame.Source.undoStack.Last().Undo();
        }

        /// <summary>
        /// Slice location of the other viewer's frame minus this one's, so it is positive when the
        /// other's is larger. It reads CurrentFrameIndex directly rather than through the clamping
        /// getter, so both viewers need cached frames and in-range indexes.
        /// </summary>
        public double GetOffset(DicomPictureBox other)
        {
            return other.CachedFrames[other.CurrentFrameIndex].Source.SliceLocation - CachedFrames[CurrentFrameIndex].Source.SliceLocation;
        }

        /// <summary>
        /// However the control is disposed, the cached frames are freed and the series handlers
        /// detached.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Clearing the list makes painting and the mouse handlers treat the control as having
            // no frames.
            if (disposing && CachedFrames != null)
            {
                foreach (CachedFrameData frame in CachedFrames)
                    frame.Dispose();
                CachedFrames = null;
            }

            // Detaches the same four handlers LoadSeries removes, so the series no longer calls
            // this viewer through them.
            if (disposing && Series != null)
            {
                Series.OnScrollIndex -= SetCurrentFrame;
                Series.OnUpdateViewers -= Refresh;
                Series.FrameLoaded -= OnFrameLoaded;
                Series.LoadCompleted -= OnLoadCompleted;
            }
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            ((System.ComponentModel.ISupportInitialize)this).BeginInit();
            SuspendLayout();
            Size = new Size(450, 450);
            ((System.ComponentModel.ISupportInitialize)this).EndInit();
            ResumeLayout(false);
        }

        /// <summary>
        /// Per-frame render cache: a full-size 32-bit ARGB bitmap built from the frame's raw pixels
        /// and a window, plus a downscaled copy made on demand for large frames. Images returned by
        /// GetImage stay owned by this object and are freed by Dispose, so callers must not dispose
        /// them.
        /// </summary>
        public class CachedFrameData : IDisposable
        {
            /// <summary>
            /// When set, the next GetImage re-renders the full-size bitmap with the window it is
            /// given, marks the small copy stale and clears the flag.
            /// </summary>
            public bool refresh;

            public List<CachedFrameData> Parent { get; private set; }
            public Series.DefaultFrameData DefaultData { get; private set; }
            public DICOM_File Source { get => DefaultData.Source; }
            public int Width { get => DefaultData.Width; }
            public int Height { get => DefaultData.Height; }
            public int SliceIndex { get => DefaultData.sliceIndex; }
            public Window DefaultWindow { get => DefaultData.Window; }
            public Size Size { get => DefaultData.Size; }
            /// <summary>
            /// Divisor for the low-resolution copy; at 1, GetImage always returns the full-size
            /// bitmap. Changing it marks the copy stale.
            /// </summary>
            internal int downScale {
                get
                {
                    return _downScale;
                }
                set
                {
                    if (_downScale != value)
                    {
                        updateLowResolutionImage = true;
                        _downScale = value;
                    }
                }
            }
            private int _downScale = 1;

            private Image _highResolutionImage;
            private Image _lowResolutionImage;
            private bool updateLowResolutionImage;

            /// <summary>
            /// Renders the bitmap straight away with the frame's default window. Frames whose width
            /// plus height exceeds 2000 get a divisor of 4: a 1024x1024 frame (2048) has a 256x256
            /// preview, while a 512x512 frame keeps divisor 1.
            /// </summary>
            public CachedFrameData(Series.DefaultFrameData frameData, List<CachedFrameData> parent)
            {
                Parent = parent;
                DefaultData = frameData;
                _highResolutionImage = new Bitmap(DefaultData.Width, DefaultData.Height, PixelFormat.Format32bppArgb);
                (_highResolutionImage as Bitmap).ApplyWindow(DefaultWindow, DefaultData.RawPixelData, 255);

                if ((_highResolutionImage.Width + _highResolutionImage.Height) > 2000)
                    downScale = 4;
            }

            /// <summary>
            /// The window argument is used only when refresh is set. The small copy is rebuilt,
            /// after disposing the previous one, only when stale or missing, and is returned only
            /// when requested with a divisor above 1; every other call returns the full-size
            /// bitmap.
            /// </summary>
            public Image GetImage(bool lowResolution, Window window)
            {
                if (refresh)
                {
                    (_highResolutionImage as Bitmap).ApplyWindow(window, DefaultData.RawPixelData, 255);

                    updateLowResolutionImage = true;
                    refresh = false;
                }

                if (lowResolution && downScale > 1)
                {
                    if (updateLowResolutionImage || _lowResolutionImage == null)
                    {
                        _lowResolutionImage?.Dispose();
                        _lowResolutionImage = _highResolutionImage.GetThumbnailImage(_highResolutionImage.Width / downScale, _highResolutionImage.Height / downScale, null, IntPtr.Zero);

                        updateLowResolutionImage = false;
                    }

                    return _lowResolutionImage;
                }
                else return _highResolutionImage;
            }

            /// <summary>
            /// Frees both bitmaps; the frame data it reads from is not disposed.
            /// </summary>
            public void Dispose()
            {
                _highResolutionImage?.Dispose();
                _lowResolutionImage?.Dispose();
            }
        }
    }
}
