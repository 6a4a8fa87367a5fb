/*
 * Drives the WinForms viewer end to end on scanned temporary folders, reaching private fields,
 * properties and event handlers by reflection. Each test first rebinds the synchronization
 * context's posting control, then writes slices, scans them into patients through AppTests.Scan,
 * and shows a MultiSeriesViewer or a single control. Frames load in the background and completions
 * are posted, so WaitFor pumps the message loop until a condition holds. Closing a viewer or
 * disposing its picture box must let the series release its frames, which is checked through
 * Frames becoming null or TryDisposeFrames returning true.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using EvviBex.Classes.Custom_Controls;
using EvviBex.Classes.Forms;
using RENTAREX;
using Xunit;
using static EvviBex.Tests.Dicom;

namespace EvviBex.Tests
{
    public class ViewerTests
    {
        /// <summary>
        /// Public and non-public instance members, so private fields and protected handlers can be
        /// reached.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        internal static T Get<T>(object target, string name)
        {
            // Walks up the base types because GetField does not return private members declared on
            // a base class; a field wins over a property of the same name.
            for (Type type = target.GetType(); type != null; type = type.BaseType)
            {
                FieldInfo field = type.GetField(name, Any);
                if (field != null) return (T)field.GetValue(target);
                PropertyInfo property = type.GetProperty(name, Any);
                if (property != null) return (T)property.GetValue(target);
            }
            // Thrown when no type in the chain declares the member.
            throw new MissingMemberException(name);
        }

        /// <summary>
        /// Picks the first method with that name and parameter count, so overloads of equal arity
        /// are not told apart; exceptions from the handler arrive wrapped in
        /// TargetInvocationException.
        /// </summary>
        internal static void Call(object target, string name, params object[] args) =>
            target.GetType().GetMethods(Any).First(m => m.Name == name && m.GetParameters().Length == args.Length).Invoke(target, args);

        internal static void WaitFor(Func<bool> condition)
        {
            var watch = Stopwatch.StartNew();
            // Pumps messages between checks so posted completions can run on this thread, and
            // fails after 30 seconds.
            while (!condition())
            {
                Assert.True(watch.Elapsed < TimeSpan.FromSeconds(30), "timed out");
                Application.DoEvents();
                System.Threading.Thread.Sleep(10);
            }
        }

        /// <summary>
        /// Mono's WindowsFormsSynchronizationContext posts a worker's completion through one static control, made on the
        /// thread that first needed it; xunit may run this test on another thread, so that control is made anew here.
        /// </summary>
        internal static void PostToThisThread()
        {
            var control = new Control();
            // Creating the handle binds the control to this thread; the null-conditional skips the
            // assignment where the field does not exist.
            control.CreateControl();
            typeof(WindowsFormsSynchronizationContext).GetField("invoke_control", BindingFlags.NonPublic | BindingFlags.Static)?.SetValue(null, control);
        }

        /// <summary>
        /// An MR slice at the given location, carrying its instance number in (0020,0013).
        /// </summary>
        static byte[] Slice(string patient, string series, double location, int instance) =>
            AppTests.Slice(patient, series, "MR", location, Element(Explicit, 0x0020, 0x0013, "IS", Str(instance.ToString())));

        /// <summary>
        /// A pane counts as loaded once it shows this series, one frame per file has arrived and
        /// the wait cursor is gone.
        /// </summary>
        static bool Loaded(SeriesViewer pane, Series series) =>
            pane.Series == series && series.Frames != null && series.Frames.Count == series.Files.Count && !pane.DicomPictureBox.UseWaitCursor;

        /// <summary>
        /// Feeds a press, one move and a release to the protected handlers, as a one-step drag.
        /// </summary>
        static void Drag(DicomPictureBox box, MouseButtons button, Point from, Point to)
        {
            Call(box, "OnMouseDown", new MouseEventArgs(button, 1, from.X, from.Y, 0));
            Call(box, "OnMouseMove", new MouseEventArgs(button, 0, to.X, to.Y, 0));
            Call(box, "OnMouseUp", new MouseEventArgs(button, 1, to.X, to.Y, 0));
        }

        [Fact]
        public void Viewer_LoadsScrollsSyncsEditsAndReleasesFrames()
        {
            PostToThisThread();
            string root = TempFolder();
            // Two patients in separate folders, each with one series of two slices.
            Write(root, "a1.dcm", Slice("P1", "1.1", 10, 1));
            Write(root, "a2.dcm", Slice("P1", "1.1", 20, 2));
            Write(Path.Combine(root, "p2"), "b1.dcm", Slice("P2", "2.1", 15, 1));
            Write(Path.Combine(root, "p2"), "b2.dcm", Slice("P2", "2.1", 25, 2));
            // Ordering by ID makes P1 the first patient and P2 the second.
            Patient[] patients = AppTests.Scan(root).OrderBy(p => p.ID).ToArray();
            Series a = patients[0].Studies.Values.Single().Series.Values.Single();
            Series b = patients[1].Studies.Values.Single().Series.Values.Single();

            var viewer = new MultiSeriesViewer(patients.ToList());
            viewer.ShowSeries(new Dictionary<int, Series> { { 0, a } });
            viewer.Show();
            var panes = Get<SeriesViewer[]>(viewer, "viewers");
            WaitFor(() => Loaded(panes[0], a));

            // The strip holds a thumbnail per series; a double-click loads into the selected pane.
            var thumbnails = Get<ScrollFlowLayoutPanel>(viewer, "Thumbnails_Panel").Controls.OfType<ThumbnailBox>().ToList();
            Assert.Equal(new[] { a, b }, thumbnails.Select(t => t.Series));
            // Selecting pane 1 deselects pane 0, so the double-click below loads into pane 1.
            panes[1].Select();
            Assert.True(panes[1].Selected);
            Assert.False(panes[0].Selected);
            thumbnails[1].ThumbnailDoubleClicked(b);
            WaitFor(() => Loaded(panes[1], b));

            // A series dropped onto a pane loads there.
            var drop = new DragEventArgs(new DataObject(DataFormats.Serializable, a), 0, 0, 0, DragDropEffects.Link, DragDropEffects.Link);
            // Pane 2 takes the series straight from the dropped data object.
            Call(panes[2], "OnDragDrop", drop);
            WaitFor(() => Loaded(panes[2], a));

            // With sync on, the wheel in the first pane moves the other study's pane too.
            Get<CheckBox>(viewer, "Sync_CheckBox").Checked = true;
            // One wheel notch of -120 moves the pane to frame 1.
            Call(panes[0], "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 10, 10, -120));
            Assert.Equal(1, panes[0].DicomPictureBox.CurrentFrameIndex);
            // Pane 1 shows the other patient's series and follows anyway.
            Assert.Equal(1, panes[1].DicomPictureBox.CurrentFrameIndex);

            // Zoom (right button by default) and window tools change the view; Reset restores it.
            DicomPictureBox box = panes[0].DicomPictureBox;
            panes[0].Select();
            // A right-button drag 100 pixels upward.
            Drag(box, MouseButtons.Right, new Point(50, 200), new Point(50, 100));
            float zoomed = Get<float>(box, "Zoom");
            Get<MenuButton>(viewer, "Window_MenuButton").Checked = true;
            // Selects the window tool for the left button, as clicking the menu button would.
            Call(viewer, "Tool_LeftButtonClick", Get<MenuButton>(viewer, "Window_MenuButton"), EventArgs.Empty);
            Drag(box, MouseButtons.Left, new Point(50, 50), new Point(90, 50));
            // A 40-pixel drag to the right widens the window from 400 to 440.
            Assert.Equal(440, Get<Window>(box, "adjustedWindow").width);
            Get<Button>(viewer, "Reset_Button").PerformClick();
            Assert.Equal(400, Get<Window>(box, "adjustedWindow").width);
            // Reset also changes the zoom away from the dragged value.
            Assert.NotEqual(zoomed, Get<float>(box, "Zoom"));

            // Blotch on all frames erases on every file of the series; Undo takes it back.
            Call(viewer, "EraseStyle_MenuItem_Click", Get<ToolStripMenuItem>(viewer, "MultiFrame_MenuItem"), EventArgs.Empty);
            // Destination is where the image is drawn; insetting by one pixel keeps the drag
            // inside it.
            Rectangle image = Get<Rectangle>(box, "Destination");
            Drag(box, MouseButtons.Left, new Point(image.Left + 1, image.Top + 1), new Point(image.Right - 1, image.Bottom - 1));
            // Every file of the series gets exactly one area.
            Assert.All(a.Files, f => Assert.Single(f.erasedAreas));
            Assert.Equal(Erase.Style.MultiFrame, a.Files[0].erasedAreas[0].EraseStyle);
            Button undo = Get<Button>(viewer, "Undo_Button");
            Assert.True(undo.Enabled);
            undo.PerformClick();
            Assert.All(a.Files, f => Assert.Empty(f.erasedAreas));

            // Closing releases the frames, so the next viewer loads them again.
            viewer.Close();
            Assert.Null(a.Frames);
            Assert.Null(b.Frames);
        }

        [Fact]
        public void LoadImages_ALateViewerGetsEveryFrame_AndAReleasedLoadLeavesNoViewerAttached()
        {
            PostToThisThread();
            string root = TempFolder();
            for (int n = 1; n <= 3; n++)
                Write(root, n + ".dcm", Slice("P1", "1.1", n, n));
            Series series = AppTests.Scan(root).Single().Studies.Values.Single().Series.Values.Single();

            // The first viewer holds the loader at each frame until it is let go; the late
            // viewer's replay ends after the first frame, and the loader adds the second before
            // the late viewer joins (completions run only while this thread pumps messages).
            var gate = new System.Threading.SemaphoreSlim(0);
            // Each frame delivery to this viewer blocks on the gate, which holds the loader after
            // its first frame.
            series.LoadImages(frame => gate.Wait(), (e, skipped) => { });
            Assert.True(System.Threading.SpinWait.SpinUntil(() => series.Frames.Count == 1, 10000));
            var late = new List<Series.DefaultFrameData>();
            bool lateDone = false;
            // The lock guards the list, which is read here while the callback may still be adding
            // to it.
            series.LoadImages(frame => { lock (late) late.Add(frame); }, (e, skipped) => lateDone = true);
            // The frame already loaded is replayed to the late viewer.
            Assert.True(System.Threading.SpinWait.SpinUntil(() => late.Count == 1, 10000));
            // One permit lets the loader move on to the second frame.
            gate.Release();
            Assert.True(System.Threading.SpinWait.SpinUntil(() => series.Frames.Count == 2, 10000));
            // The second frame reaches the late viewer only through posted completions, so
            // messages must be pumped.
            WaitFor(() => late.Count == 2);
            // More permits than frames remain, so the first viewer never blocks again.
            gate.Release(10);
            WaitFor(() => lateDone);
            // The late viewer received every frame, in the series' order.
            Assert.Equal(series.Frames, late);

            // A load cancelled to release its frames never completes its viewer, and the next load
            // does not deliver to it.
            series.TryDisposeFrames();
            int released = 0;
            bool completed = false, reloaded = false;
            series.LoadImages(frame => released++, (e, skipped) => completed = true);
            // Releasing right after the start cancels the load.
            series.TryDisposeFrames();
            WaitFor(() => series.Frames == null);
            // Counts the frames delivered before the cancel took effect.
            int delivered = released;
            series.LoadImages(frame => { }, (e, skipped) => reloaded = true);
            WaitFor(() => reloaded);
            // The reload delivered nothing to the cancelled viewer, and that viewer's completion
            // never ran.
            Assert.Equal(delivered, released);
            Assert.False(completed);
        }

        [Fact]
        public void DicomPictureBox_DisposedAsAControl_LetsItsSeriesReleaseTheFrames()
        {
            PostToThisThread();
            string root = TempFolder();
            Write(root, "a1.dcm", Slice("P1", "1.1", 10, 1));
            Series series = AppTests.Scan(root).Single().Studies.Values.Single().Series.Values.Single();
            using (var host = new Form())
            {
                var box = new DicomPictureBox();
                host.Controls.Add(box);
                host.Show();
                box.LoadSeries(series);
                // Loading shows the wait cursor until every frame is in.
                WaitFor(() => series.Frames?.Count == 1 && !box.UseWaitCursor);

                ((Control)box).Dispose();

                // Disposing through the Control base must have let go of the series, so the frames
                // can now be freed.
                Assert.True(series.TryDisposeFrames());
            }
        }

        [Fact]
        public void Thumbnails_WhoseFileIsGone_ClearTheLoadingFlag()
        {
            PostToThisThread();
            string root = TempFolder();
            string path = Write(root, "a1.dcm", Slice("P1", "1.1", 10, 1));
            Series series = AppTests.Scan(root).Single().Studies.Values.Single().Series.Values.Single();
            // The file is deleted after the scan, so loading its thumbnail fails.
            System.IO.File.Delete(path);
            using (var host = new Form())
            {
                var display = new PatientDisplay();
                // Adds the series' patient to the display's table through its private method.
                Call(display, "AddPatientToTable", series.Study.Patient);
                var tiles = new Control[] { new ThumbnailBox(series), new CheckedThumbnailBox(series) };
                host.Controls.AddRange(tiles.Append(display).ToArray());
                host.Show();
                foreach (Control tile in tiles)
                {
                    // Painting starts the thumbnail load, shown by the wait cursor, and the failed
                    // load must clear that cursor again.
                    Call(tile, "OnPaint", new PaintEventArgs(host.CreateGraphics(), tile.ClientRectangle));
                    Assert.True(tile.UseWaitCursor);
                    WaitFor(() => !tile.UseWaitCursor);
                }
            }
        }

        [Theory]
        [InlineData(1)]
        [InlineData(2)]
        public void Blotch_OnTheLastFrameOfASeries_IsSavedOnThatFrameOfItsFile(int frames)
        {
            PostToThisThread();
            string root = TempFolder();
            for (int n = 1; n <= 2; n++)
                Write(root, n + ".dcm", File(Explicit, Image(Explicit, 4, 3, frames, Element(Explicit, 0x0020, 0x0013, "IS", Str(n.ToString())), frames == 1 ? Element(Explicit, 0x0028, 0x0008, "IS", Str("1")) : new byte[0])));
            Patient[] patients = AppTests.Scan(root);
            Series series = patients.Single().Studies.Values.Single().Series.Values.Single();
            var viewer = new MultiSeriesViewer(patients.ToList());
            viewer.ShowSeries(new Dictionary<int, Series> { { 0, series } });
            viewer.Show();
            SeriesViewer pane = Get<SeriesViewer[]>(viewer, "viewers")[0];
            // The pane is ready once both files' frames have arrived.
            WaitFor(() => pane.Series == series && series.Frames?.Count == 2 * frames && !pane.DicomPictureBox.UseWaitCursor);
            // A file of one frame is numbered by its instance, a frame of a multi-frame file by its place.
            Assert.Equal(2, series.Frames.Last().sliceIndex);

            // Scrolls to the last frame, which belongs to the second file.
            series.DoScroll(2 * frames - 1, false, new List<Study>());
            Call(viewer, "EraseStyle_MenuItem_Click", Get<ToolStripMenuItem>(viewer, "SingleFrame_MenuItem"), EventArgs.Empty);
            Rectangle image = Get<Rectangle>(pane.DicomPictureBox, "Destination");
            // A single-frame erase over the whole drawn image.
            Drag(pane.DicomPictureBox, MouseButtons.Left, new Point(image.Left + 1, image.Top + 1), new Point(image.Right - 1, image.Bottom - 1));
            DICOM_File last = series.Files[1];
            DICOM_File.Parse(last.FilePath, out DataSet set, out byte[] preamble);
            DICOM_File.Parse(last.Anonymize(preamble, set, null, null, "", false, false, false, false), out DataSet output, out _);
            viewer.Close();

            ushort[] pixels = Enumerable.Range(0, 12 * frames).Select(i => BitConverter.ToUInt16(output[Tag.Identifier.PixelData].Value, i * 2)).ToArray();
            // After the erase, the last frame's first pixel holds 300, the window centre.
            Assert.Equal(300, pixels[12 * (frames - 1)]);
            // Earlier frames of that file keep 100 * frame + pixel, so only the last frame was
            // erased.
            Assert.Equal(Enumerable.Range(0, 12 * (frames - 1)).Select(i => (ushort)(100 * (i / 12) + i % 12)), pixels.Take(12 * (frames - 1)));
        }
    }
}
