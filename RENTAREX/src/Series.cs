/*
 * Models one series of DICOM files within a study: it reads the series attributes from a dataset,
 * holds the file list and loads decoded frames on a background worker. LoadImages starts a single
 * load through the private SeriesLoader, which sorts the files by slice number and hands each
 * frame back. A later caller first gets the frames already loaded replayed to it, then joins the
 * live callbacks if loading is still running. TryDisposeFrames releases the frames, or cancels a
 * running load and finishes the release in its completion callback; framesLock guards the Frames
 * list and the handler fields that these threads share. Series with an equal FrameOfReference
 * scroll together through OnScrollLocation, each mapping the slice location to its nearest frame
 * when the orientations agree, and the class also serves drag-and-drop as an IDataObject.
 */
using RENTAREX;
using RENTAREX.DataElements;
using RENTAREX.Extensions;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace RENTAREX
{
    /// <summary>
    /// Only Files (under the key "Images") and UID are serialized, and the serialization
    /// constructor restores only those, so a deserialized Series has no Study, attributes or
    /// frames.
    /// </summary>
    [Serializable]
    public class Series : IDataObject, ISerializable
    {
        public string Folder { get; private set; }
        public string UID { get; private set; }
        public string Modality { get; private set; }
        public string Date { get; private set; }
        public string Description { get; private set; }
        public string ProtocolName { get; private set; }
        public string PhotometricInterpretation { get; private set; } = "";

        public Study Study { get; private set; }
        public List<DICOM_File> Files { get; private set; }
        public List<DefaultFrameData> Frames { get; set; }

        /// <summary>
        /// Yields false when PhotometricInterpretation is empty, and also when it is null: the
        /// constructor can assign null when the element is not a ValueDataElement, and the
        /// resulting exception from Contains lands in the catch.
        /// </summary>
        public bool InvertedGrayscale
        {
            get
            {
                bool result;
                try
                {
                    result = PhotometricInterpretation.Contains("MONOCHROME1");
                }
                catch (Exception) { result = false; }
                return result;
            }
        }
        public string FrameOfReference { get; private set; }
        public Image Thumbnail { get; private set; }
        public Image TransparentThumbnail { get; private set; }

        private readonly SeriesLoader seriesLoader = new SeriesLoader();
        private bool _isChecked = true;
        /// <summary>
        /// The setter needs Study and Study.Patient to be set, so it cannot be used on objects
        /// built by the parameterless or serialization constructors; the checkbox is only synced
        /// when one has been attached.
        /// </summary>
        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                _isChecked = value;
                if (checkBox != null)
                    checkBox.Checked = value;
                Study.Patient.DetermineCheckedState();
            }
        }

        public CheckBox checkBox;

        #region Thumbnails
        /// <summary>
        /// The opacities 255 and 150 produce an opaque and a translucent copy of the same frame,
        /// and the array order maps index 0 to Thumbnail and index 1 to TransparentThumbnail.
        /// </summary>
        public void LoadThumbnails()
        {
            var thumbnails = CreateThumbnails(new byte[] { 255, 150 });
            Thumbnail = thumbnails[0];
            TransparentThumbnail = thumbnails[1];
        }

        #endregion

        /// <summary>
        /// study must not be null, because its Series collection is enumerated for scroll linking;
        /// this constructor does not add the new series to that collection itself.
        /// </summary>
        public Series(string folder, string UID, Study study, DataSet dataSet)
        {
            Folder = folder;
            this.UID = UID;
            Study = study;
            Files = new List<DICOM_File>();

            //Only parse the series attributes when the media storage class is known and is not a DICOM SR (Structured Report).
            if (dataSet.ContainsKey(Tag.Identifier.MediaStorageSOPClassUID) &&
                (dataSet[Tag.Identifier.MediaStorageSOPClassUID] as ValueDataElement).GetString() != ServiceObjectPair.MediaStorageDirectoryStorage)
            {
                // A SeriesDate that is missing, null or empty is replaced by the AcquisitionDate
                // when that tag is present, so Date stays null only when neither tag gives a
                // value.
                if (dataSet.ContainsKey(Tag.Identifier.SeriesDate))
                    Date = (dataSet[Tag.Identifier.SeriesDate] as ValueDataElement)?.GetString();
                //If we don't have a series date, attempt to fill that void with a value from this series "Acquisition Date" attribute.
                if (Date == null || Date.Length == 0)
                    if (dataSet.ContainsKey(Tag.Identifier.AcquisitionDate))
                        Date = (dataSet[Tag.Identifier.AcquisitionDate] as ValueDataElement)?.GetString();
                if (dataSet.ContainsKey(Tag.Identifier.SeriesDescription))
                    Description = (dataSet[Tag.Identifier.SeriesDescription] as ValueDataElement)?.GetString();
                if (dataSet.ContainsKey(Tag.Identifier.ProtocolName))
                    ProtocolName = (dataSet[Tag.Identifier.ProtocolName] as ValueDataElement)?.GetString();
                if (dataSet.ContainsKey(Tag.Identifier.PhotometricInterpretation))
                    PhotometricInterpretation = (dataSet[Tag.Identifier.PhotometricInterpretation] as ValueDataElement)?.GetString();
                if (dataSet.ContainsKey(Tag.Identifier.FrameOfReferenceUID))
                    FrameOfReference = (dataSet[Tag.Identifier.FrameOfReferenceUID] as ValueDataElement)?.GetString();
                if (dataSet.ContainsKey(Tag.Identifier.Modality))
                    Modality = (dataSet[Tag.Identifier.Modality] as ValueDataElement)?.GetString();
            }
            // Links scrolling both ways with every series in the study that has an equal
            // FrameOfReference. A series without one is linked to none.
            foreach (Series series in Study.Series.Values)
            {
                if (FrameOfReference != null && series.FrameOfReference == FrameOfReference)
                {
                    series.OnScrollLocation += DoScroll;
                    OnScrollLocation += series.DoScroll;
                }
            }
        }
        /// <summary>
        /// A missing or null "Images" value falls back to an empty list so Files is never null;
        /// every other property stays at its default.
        /// </summary>
        public Series(SerializationInfo info, StreamingContext context)
        {
            if (info == null)
                throw new ArgumentNullException("info");
            Files = info.GetValue("Images", typeof(List<DICOM_File>)) as List<DICOM_File>;
            if (Files == null)
                Files = new List<DICOM_File>();
            UID = info.GetString("UID");
        }
        public Series()
        {
            Files = new List<DICOM_File>();
        }

        /// <summary>
        /// Compares only the first frame of each series, with a tolerance of 0.2 per component.
        /// Returns false when either side has no frames or no orientation, or the vectors differ in
        /// length. other must not be null.
        /// </summary>
        public bool CompareOrientation(Series other)
        {
            if (Frames == null || other.Frames == null ||
                Frames.Count < 1 || other.Frames.Count < 1 ||
                Frames[0].Source.Orientation == null || other.Frames[0].Source.Orientation == null ||
                Frames[0].Source.Orientation.Length != other.Frames[0].Source.Orientation.Length)
            {
                return false;
            }
            for (int i = 0; i < Frames[0].Source.Orientation.Length; i++)
            {
                // Tolerance example: components 1.0 and 0.85 differ by 0.15 and still match, while
                // 1.0 and 0.7 differ by 0.3 and make the whole comparison false.
                if (Math.Abs(Frames[0].Source.Orientation[i] - other.Frames[0].Source.Orientation[i]) > 0.2)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// One decoded frame: its size, display window, raw pixel values and the file it came from.
        /// The loader creates these and the Series list owns them until TryDisposeFrames.
        /// </summary>
        public class DefaultFrameData : IDisposable
        {
            public int sliceIndex { get; private set; }
            public DICOM_File Source { get; private set; }
            public Window Window;
            public ushort[] RawPixelData;
            public Size Size { get; private set; }
            public int Width { get { return Size.Width; } }
            public int Height { get { return Size.Height; } }

            public DefaultFrameData(Size size, Window window, ushort[] rawPixelData, DICOM_File source, int multiFrameIndex)
            {
                Size = size;
                // For a multi-frame file the slice index is the 1-based frame position (frame 0
                // gives 1); otherwise it is the file's own SliceNumber.
                sliceIndex = source.MultiFrame ? multiFrameIndex + 1 : source.SliceNumber;
                RawPixelData = rawPixelData;
                Window = window;
                Source = source;
            }

            /// <summary>
            /// Only the pixel array reference is dropped; Source, Window and Size stay readable
            /// after disposal.
            /// </summary>
            public void Dispose()
            {
                RawPixelData = null;
            }
        }
        private Image[] CreateThumbnails(byte[] opacities)
        {
            var fileCount = Files.Count;
            Image[] thumbnails = null;
            //Attempts to build a thumbnail from the very center of the stack of images.
            //If that fails, for continuity sake, use the images in this center-first incrementing order: -1, 1, -2, 2, -3, 3, ...
            for (int i = 0; i < fileCount && thumbnails == null; i++)
            {
                // Example with 5 files: the base is 2 and i = 0..4 gives indices 2, 1, 3, 0, 4;
                // with 4 files it gives 2, 1, 3, 0, so every index stays in range and each file is
                // tried once.
                var fileIndex = fileCount / 2 + ((i % 2 == 1) ? -(i + 1) / 2 : i / 2);
                var file = Files[fileIndex];
                // The middle frame of the chosen file is used; a null result moves on to the next
                // file in the center-out order.
                Tuple<Size, Window, ushort[]> imageData = file.GetImageData(file.NumberOfFrames / 2);
                if (imageData != null)
                {
                    thumbnails = new Bitmap[opacities.Length];
                    // One bitmap is reused: each pass re-applies the window at the next opacity,
                    // and GetThumbnailImage at full size makes a separate copy, so the thumbnails
                    // outlive the disposed bitmap.
                    using (Bitmap bitmap = new Bitmap(imageData.Item1.Width, imageData.Item1.Height, PixelFormat.Format32bppArgb))
                    {
                        for (int j = 0; j < thumbnails.Length; j++)
                        {
                            bitmap.ApplyWindow(imageData.Item2, imageData.Item3, opacities[j]);
                            thumbnails[j] = bitmap.GetThumbnailImage(bitmap.Width, bitmap.Height, null, IntPtr.Zero);
                        }
                    }
                }
            }
            //Failed to make a thumbnail out of all the files (typically due to corruption).
            //Just make a blank thumbnail.
            if (thumbnails == null)
            {
                thumbnails = new Bitmap[opacities.Length];
                for (int i = 0; i < thumbnails.Length; i++)
                {
                    // The fallback is a blank 128x128 one-bit image, with one per requested
                    // opacity so callers can still index the array as usual.
                    thumbnails[i] = new Bitmap(128, 128, PixelFormat.Format1bppIndexed);
                }
            }
            return thumbnails;
        }
        /// <summary>
        /// Returns true only when the user confirms a folder; a cancelled dialog copies nothing.
        /// </summary>
        public bool Copy()
        {
            bool okay;
            using (FolderBrowserDialog folderDialog = new FolderBrowserDialog()
            {
                ShowNewFolderButton = true,
                Description = "Select a destination to copy the files into."
            })
            {
                if (folderDialog.ShowDialog() == DialogResult.OK)
                {
                    Copy(folderDialog.SelectedPath);
                    okay = true;
                }
                else
                {
                    okay = false;
                }
            }
            return okay;
        }

        /// <summary>
        /// A source file that no longer exists is skipped without notice. On a name clash the
        /// smallest free suffix from 1 is appended: if "IMG1" and "IMG1 (1)" exist, the copy
        /// becomes "IMG1 (2)". The target folder is opened through the shell when done.
        /// </summary>
        public void Copy(string targetPath)
        {
            if (!Directory.Exists(targetPath))
                Directory.CreateDirectory(targetPath);
            foreach (var file in Files)
            {
                if (File.Exists(file.FilePath))
                {
                    string path = targetPath + Path.DirectorySeparatorChar + file.FileName;
                    if (File.Exists(path))
                    {
                        int num = 1;
                        while (File.Exists(string.Format("{0} ({1})", path, num)))
                            num++;
                        File.Copy(file.FilePath, string.Format("{0} ({1})", path, num));
                    }
                    else
                    {
                        File.Copy(file.FilePath, path);
                    }
                }
            }
            System.Diagnostics.Process.Start(targetPath);
        }

        public delegate void OnFrameLoaded(DefaultFrameData frame);
        public delegate void OnLoadCompleted(RunWorkerCompletedEventArgs e, int skippedImages);
        /// <summary>
        /// These are public multicast delegate fields: a fresh load replaces them, and late callers
        /// append to them while the loader is still busy.
        /// </summary>
        public OnFrameLoaded FrameLoaded;
        public OnLoadCompleted LoadCompleted;
        /// <summary>
        /// TryDisposeFrames sets this flag when it cancels a running load, so the completion
        /// callback frees the frames instead of reporting completion to viewers.
        /// </summary>
        private bool _disposeFrames = false;
        /// <summary>
        /// Guards adds to and reads from Frames, and the reading and appending of FrameLoaded,
        /// across the loader thread, replay workers and the completion thread.
        /// </summary>
        private readonly object framesLock = new object();

        public Action OnUpdateViewers;

        /// <summary>
        /// A fresh load starts only when the loader is idle and no frames are held; otherwise
        /// existing frames are replayed. If the loader is busy but Frames is already null (released
        /// while a cancelled load unwinds), neither branch runs and the given callbacks are never
        /// called.
        /// </summary>
        public void LoadImages(OnFrameLoaded onFrameLoaded, OnLoadCompleted onLoadCompleted)
        {
            if (!seriesLoader.IsBusy && Frames == null)
            {
                // No load is running, so handlers left by viewers of an earlier, released load
                // are replaced.
                FrameLoaded = onFrameLoaded;
                LoadCompleted = onLoadCompleted;
                _disposeFrames = false;
                Frames = new List<DefaultFrameData>();
                seriesLoader?.LoadSeries(this, (frame) =>
                {
                    // This callback runs inside the loader's DoWork, so FrameLoaded handlers are
                    // called on the background thread, not the UI thread. The null check matters
                    // because frames can be released while loading is still being unwound. The
                    // frame is added, and the handlers read, under the lock a late caller joins by.
                    OnFrameLoaded frameLoaded;
                    lock (framesLock)
                    {
                        Frames?.Add(frame);
                        frameLoaded = FrameLoaded;
                    }
                    frameLoaded?.Invoke(frame);
                },
                (e, skipped) =>
                {
                    //Loading was cancelled in order to dispose the frames - clean up now.
                    if (_disposeFrames)
                    {
                        TryDisposeFrames();
                    }
                    else
                    {
                        // LoadCompleted is read when completion fires, so late callers appended by
                        // a replay worker before that moment also receive it.
                        LoadCompleted?.Invoke(e, skipped);
                    }
                });
            }
            else
            {
                if (Frames != null)
                {
                    // The replay worker hands out the frames already in Frames in order, one at a
                    // time under the lock, so the loader can keep adding meanwhile. It stops once
                    // it has caught up or the frames have been released.
                    BackgroundWorker frameWorker = new BackgroundWorker();
                    int replayed = 0;
                    frameWorker.DoWork += (object sender, DoWorkEventArgs e) =>
                    {
                        while (true)
                        {
                            DefaultFrameData frame;
                            lock (framesLock)
                            {
                                if (Frames == null || replayed >= Frames.Count)
                                    break;
                                // replayed is shared with the completion handler below, which uses
                                // it to find which frames this caller has not yet seen.
                                frame = Frames[replayed++];
                            }
                            onFrameLoaded?.Invoke(frame);
                        }
                    };
                    frameWorker.RunWorkerCompleted += (object sender, RunWorkerCompletedEventArgs e) =>
                    {
                        // Late callers attach to the live events only while the loader is still
                        // running, after the frames it added since the replay. Otherwise they get
                        // an immediate completion that reports zero skipped images.
                        List<DefaultFrameData> missed;
                        bool busy;
                        lock (framesLock)
                        {
                            // The snapshot of the remaining frames and the subscription happen
                            // under the same lock the loader adds by. Frames added before that
                            // point come from missed, and later ones come through FrameLoaded, so
                            // each frame reaches the caller exactly once.
                            missed = Frames?.Skip(replayed).ToList();
                            busy = seriesLoader.IsBusy;
                            if (busy)
                            {
                                FrameLoaded += onFrameLoaded;
                                LoadCompleted += onLoadCompleted;
                            }
                        }
                        // Missed frames are delivered outside the lock, so the handlers cannot
                        // block the loader from adding frames.
                        missed?.ForEach(frame => onFrameLoaded?.Invoke(frame));
                        if (!busy)
                            onLoadCompleted?.Invoke(new RunWorkerCompletedEventArgs(null, null, false), 0);
                    };
                    frameWorker.RunWorkerAsync();
                }
            }
        }

        /// <summary>
        /// Frames are freed only when no viewer listens on OnScrollIndex and frames exist. Returns
        /// false when they are still in use, when nothing is loaded, or when the release is
        /// deferred by cancelling a running load; returns true after freeing.
        /// </summary>
        public bool TryDisposeFrames()
        {
            if (OnScrollIndex == null && Frames != null)
            {
                if (seriesLoader.IsBusy)
                {
                    _disposeFrames = true;
                    seriesLoader.CancelAsync();
                    return false;
                }
                else
                {
                    lock (framesLock)
                    {
                        // Each frame is disposed from the front; setting Frames to null afterwards
                        // lets a later LoadImages start a fresh load, and GC.Collect forces a
                        // collection once the pixel arrays are unreferenced.
                        while (Frames.Count > 0)
                        {
                            Frames[0].Dispose();
                            Frames.RemoveAt(0);
                        }
                        Frames = null;
                    }
                    _disposeFrames = false;
                    GC.Collect();
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// OnScrollIndex subscribers are the viewers of this series: their presence blocks
        /// TryDisposeFrames and is required before linked scroll messages are acted on.
        /// </summary>
        public event EventHandler<int> OnScrollIndex;
        public event EventHandler<double> OnScrollLocation;
        /// <summary>
        /// An index outside the loaded frames is ignored. With sync set, the frame's slice location
        /// goes to the linked series and to the study, which receives scrolledStudies to pass
        /// along.
        /// </summary>
        public void DoScroll(int index, bool sync, List<Study> scrolledStudies)
        {
            if (index > -1 && Frames != null && index < Frames.Count)
            {
                OnScrollIndex?.Invoke(this, index);
                if (sync)
                {
                    OnScrollLocation?.Invoke(this, Frames[index].Source.SliceLocation);
                    Study.DoScroll(Frames[index].Source.SliceLocation, scrolledStudies);
                }
            }
        }
        /// <summary>
        /// Handles OnScrollLocation from a linked series. CompareOrientation returning true also
        /// guarantees that Frames holds at least one frame, which ClosestFrame needs.
        /// </summary>
        public void DoScroll(object sender, double sliceLocation)
        {
            if (OnScrollIndex != null && CompareOrientation(sender as Series))
            {
                OnScrollIndex(this, ClosestFrame(sliceLocation));
            }
        }
        /// <summary>
        /// Linear scan for the smallest distance; with strict less-than a tie keeps the earlier
        /// index. Example: locations 0, 2.5 and 5 with a target of 3.7 give distances 3.7, 1.2 and
        /// 1.3, so the result is 1. Frames must be non-null and non-empty.
        /// </summary>
        public int ClosestFrame(double sliceLocation)
        {
            int closestIndex = 0;
            double d = Math.Abs(Frames[0].Source.SliceLocation - sliceLocation);
            for (int i = 1; i < Frames.Count; i++)
            {
                if (Math.Abs(Frames[i].Source.SliceLocation - sliceLocation) < d)
                {
                    d = Math.Abs(Frames[i].Source.SliceLocation - sliceLocation);
                    closestIndex = i;
                }
            }
            if (closestIndex < 0)
                closestIndex = 0;
            else if (closestIndex >= Frames.Count)
                closestIndex = Frames.Count - 1;
            return closestIndex;
        }

        #region IDataObject Serialization

        /// <summary>
        /// The Serializable format returns the series itself, and FileDrop returns its file paths,
        /// or an empty array when Files is null; any other format gives null, and autoConvert is
        /// ignored.
        /// </summary>
        [System.Security.SecurityCritical]
        public object GetData(string format, bool autoConvert)
        {
            if (format == DataFormats.Serializable)
                return this;
            else if (format == DataFormats.FileDrop)
            {
                var filePaths = new string[0];
                if (Files != null)
                {
                    filePaths = new string[Files.Count];
                    for (int i = 0; i < filePaths.Length; i++)
                    {
                        filePaths[i] = Files[i].FilePath;
                    }
                }
                return filePaths;
            }
            return null;
        }
        [System.Security.SecurityCritical]
        public object GetData(string format) { return GetData(format, false); }
        [System.Security.SecurityCritical]
        public object GetData(Type format) { return GetData(format.ToString()); }
        /// <summary>
        /// The SetData overloads do nothing, so the object only offers data and never accepts any.
        /// </summary>
        [System.Security.SecurityCritical]
        public void SetData(string format, bool autoConvert, object data) { }
        [System.Security.SecurityCritical]
        public void SetData(string format, object data) { }
        [System.Security.SecurityCritical]
        public void SetData(Type format, object data) { }
        [System.Security.SecurityCritical]
        public void SetData(object data) { }
        /// <summary>
        /// Presence is membership in the two formats from GetFormats; autoConvert is ignored.
        /// </summary>
        [System.Security.SecurityCritical]
        public bool GetDataPresent(string format, bool autoConvert)
        {
            return GetFormats().Contains(format);
        }
        [System.Security.SecurityCritical]
        public bool GetDataPresent(string format) { return GetDataPresent(format, false); }
        [System.Security.SecurityCritical]
        public bool GetDataPresent(Type format) { return GetDataPresent(format.ToString()); }
        [System.Security.SecurityCritical]
        public string[] GetFormats() { return new string[] { DataFormats.Serializable, DataFormats.FileDrop }; }
        [System.Security.SecurityCritical]
        public string[] GetFormats(bool autoConvert) { return GetFormats(); }
        /// <summary>
        /// The keys "Images" and "UID" must match those read by the serialization constructor.
        /// </summary>
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Images", Files);
            info.AddValue("UID", UID);
        }

        #endregion


        /// <summary>
        /// Equality rests on UID alone, so two series with the same UID are equal whatever else
        /// differs; the hash agrees, with a null UID hashing to 0.
        /// </summary>
        public override bool Equals(object obj)
        {
            return obj is Series && this == obj as Series;
        }
        public override int GetHashCode()
        {
            return UID == null ? 0 : UID.GetHashCode();
        }
        public static bool operator ==(Series seriesX, Series seriesY)
        {
            // Using "is null" rather than == keeps this operator from calling itself; two non-null
            // series that both have a null UID compare equal.
            return (seriesX is null && seriesY is null) || (!(seriesX is null) && !(seriesY is null) && seriesX.UID == seriesY.UID);
        }

        public static bool operator !=(Series seriesX, Series seriesY)
        {
            return !(seriesX == seriesY);
        }

        /// <summary>
        /// A reusable BackgroundWorker that keeps the callbacks of the current run; LoadSeries on
        /// this class starts each run, and the skipped counter carries over to the completion
        /// callback.
        /// </summary>
        private class SeriesLoader : BackgroundWorker
        {
            private OnLoadCompleted _onCompletion;
            public OnFrameLoaded _onFrameLoaded;
            private int skipped;

            public SeriesLoader()
            {
                DoWork += LoadSeries;
                RunWorkerCompleted += RunCompleted;
            }

            public void LoadSeries(Series series, OnFrameLoaded onFrameLoaded, OnLoadCompleted onCompletion)
            {
                // Cancellation is enabled before each run so CancelAsync from TryDisposeFrames
                // takes effect; RunWorkerAsync must not be called while busy, which LoadImages
                // checks through IsBusy.
                WorkerSupportsCancellation = true;
                _onCompletion = onCompletion;
                _onFrameLoaded = onFrameLoaded;
                RunWorkerAsync(series);
            }

            private void RunCompleted(object sender, RunWorkerCompletedEventArgs e)
            {
                // On a cancelled run, skipped equals the file count, as set in the cancel branch
                // below.
                _onCompletion(e, skipped);
            }

            private void LoadSeries(object sender, DoWorkEventArgs e)
            {
                if (e.Argument is Series series)
                {
                    //First we need to sort out the files and image slices.
                    series.Files.Sort((x, y) => x.SliceNumber.CompareTo(y.SliceNumber));
                    // The sort just above works on the series' own list in place, so Copy and
                    // GetData later see slice order too; skipped is reset because the same loader
                    // instance serves every load.
                    skipped = 0;
                    //Then we read the image data
                    for (int f = 0; f < series.Files.Count; f++)
                    {
                        try
                        {
                            if (series.Files[f].HasPixelData)
                            {
                                Tuple<Size, Window, ushort[]>[] imageDatas = series.Files[f].GetImageData();
                                for (int i = 0; i < imageDatas.Length; i++)
                                {
                                    // Cancellation is checked once per decoded frame, so a file
                                    // without pixel data is finished before the check; on cancel
                                    // the skipped count is set to the total file count.
                                    if (CancellationPending)
                                    {
                                        skipped = series.Files.Count;
                                        e.Cancel = true;
                                        return;
                                    }
                                    if (imageDatas[i] == null)
                                    {
                                        skipped++;
                                    }
                                    else
                                    {
                                        DefaultFrameData frame = new DefaultFrameData(imageDatas[i].Item1, imageDatas[i].Item2, imageDatas[i].Item3, series.Files[f], i);
                                        _onFrameLoaded?.Invoke(frame);
                                    }
                                }
                            }
                            else //No pixel data - Load a blank image representation
                            {
                                // A file without pixel data still yields one 512x512 frame at
                                // index 0, so each such file keeps a place in Frames.
                                DefaultFrameData frame = new DefaultFrameData(new Size(512, 512), new Window(-1, -1, 12, 1, 0, false, false, Window.VOI_LUT.LINEAR), new ushort[512 * 512 * 2], series.Files[f], 0);
                                _onFrameLoaded?.Invoke(frame);
                            }
                        }
                        catch (BadImageFormatException)
                        {
                            // A file whose decoding throws counts as one skip, and the loop moves
                            // on to the next file.
                            skipped++;
                        }
                    }
                }
            }
        }
    }
}
