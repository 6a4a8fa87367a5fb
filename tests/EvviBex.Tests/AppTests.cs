/*
 * Drives the program's scanning, anonymizing, page and viewer code from xUnit, reaching private
 * members through reflection and the ViewerTests helpers. Test data are DICOM files that Dicom
 * writes into fresh temp folders. Slice and MakeScanFolder build patients, and Scan runs the
 * private MainForm.Read over a folder. SaveArguments and Run then feed that result to an
 * Anonymizer and block until it finishes. Several tests read or change the static
 * MainForm.anonymizationArguments, which is why the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using EvviBex.Classes;
using EvviBex.Classes.Background_Workers;
using EvviBex.Classes.Forms;
using RENTAREX;
using RENTAREX.DataElements;
using Xunit;
using static EvviBex.Tests.Dicom;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvviBex.Tests
{
    /// <summary>
    /// Each test writes into its own GUID-named temp folders, so files from one test never reach
    /// another; only the program's static state is shared.
    /// </summary>
    public class AppTests
    {
        /// <summary>
        /// Builds one Explicit-VR slice from Image's 4x3 elements, any extra elements, and a DS
        /// (0020,1041) element holding location. Four of Image's defaults are then swapped for the
        /// given patient ID, series UID, a study UID of "9." plus the patient ID, and the modality.
        /// Because the swaps happen in place on Image's tag-sorted list, the file keeps ascending
        /// tag order. Example: Slice("P1", "1.1", "MR", 10) gives study "9.P1" and series "1.1".
        /// </summary>
        internal static byte[] Slice(string patientId, string series, string modality, double location, params byte[][] extra)
        {
            var elements = Image(Explicit, 4, 3, 1, extra.Concat(new[] { Element(Explicit, 0x0020, 0x1041, "DS", Str(location.ToString())) }).ToArray()).Select(e =>
            {
                // The tag bytes are read as little endian, which holds because every element here
                // is written with Explicit.
                ushort group = BitConverter.ToUInt16(e, 0), element = BitConverter.ToUInt16(e, 2);
                if (group == 0x0010 && element == 0x0020) return Element(Explicit, 0x0010, 0x0020, "LO", Str(patientId));
                // For series "1.1" the NUL brings the length to four, so Str adds no padding
                // space.
                if (group == 0x0020 && element == 0x000E) return Element(Explicit, 0x0020, 0x000E, "UI", Str(series + "\0"));
                if (group == 0x0020 && element == 0x000D) return Element(Explicit, 0x0020, 0x000D, "UI", Str("9." + patientId + "\0"));
                if (group == 0x0008 && element == 0x0060) return Element(Explicit, 0x0008, 0x0060, "CS", Str(modality));
                return e;
            });
            return File(Explicit, elements.ToArray());
        }

        /// <summary>Two patients in subfolders: P1 with an MR series of two slices and a CT series, P2 with one MR slice.</summary>
        static string MakeScanFolder()
        {
            string root = TempFolder();
            Write(Path.Combine(root, "visit", "p1"), "a.dcm", Slice("P1", "1.1", "MR", 10));
            Write(Path.Combine(root, "visit", "p1"), "b.dcm", Slice("P1", "1.1", "MR", 20));
            Write(Path.Combine(root, "visit", "p1", "ct"), "c.dcm", Slice("P1", "1.2", "CT", 0));
            Write(Path.Combine(root, "p2"), "d.dcm", Slice("P2", "2.1", "MR", 15));
            // A non-DICOM file in the tree; the grouping test still expects only P1 and P2 to come
            // out of the scan.
            Write(root, "notes.txt", System.Text.Encoding.ASCII.GetBytes("not an image"));
            // P3 sits under a dot-named folder, and the tests below expect no P3 patient and four
            // saved images, so this file is left out.
            Write(Path.Combine(root, ".hidden"), "e.dcm", Slice("P3", "3.1", "MR", 0));
            return root;
        }

        /// <summary>
        /// Calls the private static MainForm.Read through reflection with a fresh token source that
        /// is never cancelled. The first argument slot receives the Patient[] result, so it is read
        /// back from args after the call. A given progress callback is wrapped in
        /// PatientDisplay.ReportProgress, the delegate type Read takes.
        /// </summary>
        internal static Patient[] Scan(string root, Action<int, int, int, int> progress = null)
        {
            MethodInfo read = typeof(MainForm).GetMethod("Read", BindingFlags.NonPublic | BindingFlags.Static);
            object[] args = { null, root, new CancellationTokenSource(), null, progress == null ? null : new Classes.Custom_Controls.PatientDisplay.ReportProgress(progress) };
            // Reflection wraps whatever Read throws in TargetInvocationException; rethrowing the
            // inner exception lets tests assert on the real type, such as the AggregateException
            // below.
            try { read.Invoke(null, args); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return (Patient[])args[0];
        }

        [Fact]
        public void Start_MainWindowShowsTheStartPage()
        {
            using (var form = new MainForm())
            {
                // The form is never shown, so its Load handler is invoked by hand to set up the
                // pages.
                typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                var start = (Panel)typeof(MainForm).GetField("Start_Panel", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);

                // Child index 0 is the top of the z-order, so the start page is the one in front.
                Assert.Equal(0, start.Parent.Controls.GetChildIndex(start));
                Assert.Equal("EvviBex", form.Text);
            }
        }

        [Fact]
        public void BottomPages_FitTheDefaultWindow()
        {
            using (var form = new MainForm())
            {
                typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                var bottom = ViewerTests.Get<Panel>(form, "ScanBottomHalf");
                var select = ViewerTests.Get<Classes.Custom_Controls.Pages.SelectDestination>(form, "SelectDestination");
                var page = ViewerTests.Get<Classes.Custom_Controls.Pages.EnterPatientData>(form, "EnterPatientData");
                Button anonymize = ViewerTests.Get<Button>(page, "Anonymize_Button");

                // At the default window size the destination page must fit the bottom half, and
                // the anonymize button must sit inside its parent, clear of the name field and the
                // birthdate check box.
                Assert.True(select.Height <= bottom.Height);
                Assert.True(anonymize.Bottom <= anonymize.Parent.Height);
                Assert.False(ViewerTests.Get<Control>(page, "PatientNameAndId").Bounds.IntersectsWith(anonymize.Bounds));
                Assert.False(ViewerTests.Get<Control>(page, "PatientNameAndId").Bounds.IntersectsWith(ViewerTests.Get<CheckBox>(page, "AnonymizeBirthdate_CheckBox").Bounds));
            }
        }

        [Fact]
        public void Scan_GroupsSubfolderFilesByPatientStudyAndSeries()
        {
            string root = MakeScanFolder();
            int lastProgress = 0, total = 0;

            // The callback keeps the highest progress value it sees rather than the last one, and
            // records the file total it is given.
            Patient[] patients = Scan(root, (progress, files, found, count) => { lastProgress = Math.Max(lastProgress, progress); total = files; });

            Assert.Equal(new[] { "P1", "P2" }, patients.Select(p => p.ID).OrderBy(id => id));
            // P1's study UID is "9.P1" because Slice derives it from the patient ID.
            Series mr = patients.First(p => p.ID == "P1").GetStudy("9.P1").GetSeries("1.1");
            Assert.Equal(Path.Combine(root, "visit", "p1"), mr.Folder);
            Assert.Equal(new[] { "a.dcm", "b.dcm" }, mr.Files.Select(f => Path.GetFileName(f.FilePath)).OrderBy(n => n));
            // FileName is the path below the series folder, with a leading separator.
            Assert.Equal(Path.DirectorySeparatorChar + "a.dcm", mr.Files.First(f => f.FilePath.EndsWith("a.dcm")).FileName);
            // The birth date comes from Image's default element; Slice does not change it.
            Assert.Equal("19851230", patients[0].DateOfBirth);
            // Five files count toward the total, and progress is expected to reach that same
            // number.
            Assert.Equal(5, total);
            Assert.Equal(5, lastProgress);
        }

        [Fact]
        public void Scan_UnreadableDicomFile_IsReportedAfterTheOthers()
        {
            string root = TempFolder();
            Write(root, "good.dcm", Slice("P1", "1.1", "MR", 0));
            // The second element claims a 200-byte LO value for (0010,0020), but only two bytes
            // follow, so reading it runs past the end of the file.
            byte[] broken = File(Explicit, Element(Explicit, 0x0010, 0x0010, "PN", Str("Broken")), new byte[] { 0x10, 0, 0x20, 0, (byte)'L', (byte)'O', 200, 0, 1, 2 });
            Write(root, "broken.dcm", broken);

            // The failure surfaces as an AggregateException holding exactly one DicomException,
            // the broken file's.
            var error = Assert.Throws<AggregateException>(() => Scan(root));

            Assert.Single(error.InnerExceptions);
            Assert.IsType<DicomException>(error.InnerExceptions[0]);
        }

        /// <summary>
        /// Builds save-only arguments for the "Save" study, with new name "Anon", new ID prefix "A"
        /// and the sequence starting at 1. Tests change the returned object before Run when they
        /// need filters or other options. A fresh Modalities lets all four scanned images of
        /// MakeScanFolder through, CT included.
        /// </summary>
        static Anonymizer.Arguments SaveArguments(Patient[] patients, string originalRoot, string newRoot, Anonymizer.Arguments.FolderStructure structure)
        {
            return new Anonymizer.Arguments
            {
                save = true,
                ActiveStudy = new ServerSide.ActiveStudy(null, null, "Save", "%PatientName%", "%PatientId%", null, true) { AllowMoreOptions = true, CanAddSequenceValue = true, Report = true },
                patients = patients.ToList(),
                allowedModalities = new Modalities(),
                newName = "Anon",
                newId = "A",
                startSequence = 1,
                saveFields = new Anonymizer.Arguments.SaveFields { newRoot = newRoot, originalRoot = originalRoot, folderStructure = structure },
                sendFields = new Anonymizer.Arguments.SendFields(),
            };
        }

        /// <summary>
        /// Asks to cancel as its run starts, so the cancel is pending whatever the scheduling.
        /// </summary>
        class CancelledAnonymizer : Anonymizer
        {
            /// <summary>
            /// The order matters: base.OnDoWork raises DoWork and does the whole run, so a cancel
            /// requested after it would come too late.
            /// </summary>
            protected override void OnDoWork(System.ComponentModel.DoWorkEventArgs e)
            {
                CancelAsync();
                base.OnDoWork(e);
            }
        }

        /// <summary>
        /// Starts the anonymizer on a worker thread and waits in ViewerTests.WaitFor until
        /// RunWorkerCompleted has fired. The handler is attached before RunWorkerAsync so that a
        /// quick run cannot finish unnoticed. Returns the finished anonymizer so tests can read its
        /// counters and report.
        /// </summary>
        internal static Anonymizer Run(Anonymizer.Arguments arguments, bool cancel = false)
        {
            var anonymizer = cancel ? new CancelledAnonymizer() : new Anonymizer();
            var done = false;
            anonymizer.RunWorkerCompleted += (s, e) => done = true;
            anonymizer.RunWorkerAsync(arguments);
            ViewerTests.WaitFor(() => done);
            return anonymizer;
        }

        /// <summary>
        /// Lists every file below folder as a sorted path relative to it; the +1 drops the
        /// separator after folder, so &lt;folder&gt;/x/y.dcm becomes x/y.dcm.
        /// </summary>
        static string[] Files(string folder) => Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Select(f => f.Substring(folder.Length + 1)).OrderBy(f => f).ToArray();

        [Fact]
        public void Save_OriginalStructure_KeepsSubfoldersUnderTheChosenFolder()
        {
            string root = MakeScanFolder(), output = TempFolder();
            var patients = Scan(root);

            Anonymizer anonymizer = Run(SaveArguments(patients, root, output, Anonymizer.Arguments.FolderStructure.Original));

            // The original structure recreates root's own folder name under output, with the tree
            // below it unchanged; notes.txt and the hidden folder do not appear.
            string top = Path.GetFileName(root);
            char s = Path.DirectorySeparatorChar;
            Assert.Equal(new[] { $"{top}{s}p2{s}d.dcm", $"{top}{s}visit{s}p1{s}a.dcm", $"{top}{s}visit{s}p1{s}b.dcm", $"{top}{s}visit{s}p1{s}ct{s}c.dcm" }, Files(output));
            // Four images are saved, since P3 under .hidden is not among the scanned patients.
            Assert.Equal(4, anonymizer.imagesProcessed);
            DICOM_File.Parse(Path.Combine(output, top, "p2", "d.dcm"), out DataSet set, out _);
            string name = (set[Tag.Identifier.PatientsName] as ValueDataElement).GetString();
            Assert.StartsWith("Anon", name);
            // One report entry per patient, P1 and P2, and the report grid shows the same two
            // rows.
            Assert.Equal(2, anonymizer.report.Count);
            using (var report = new Report(anonymizer.report, false))
                Assert.Equal(2, ViewerTests.Get<DataGridView>(report, "Report_DataGridView").Rows.Cast<DataGridViewRow>().Count(r => !r.IsNewRow));
            // Save To File writes each row's ToString; P1's row lists two modalities.
            var rows = new List<string[]>();
            // The report entries' ToString texts are joined and parsed as CSV. TextFieldParser
            // keeps a quoted field whole, so field 4 of P1's row can hold two comma-separated
            // modalities and still count as one of the eight fields.
            using (var csv = new Microsoft.VisualBasic.FileIO.TextFieldParser(new StringReader(string.Concat(anonymizer.report))) { Delimiters = new[] { "," } })
                while (!csv.EndOfData)
                    rows.Add(csv.ReadFields());
            Assert.All(rows, row => Assert.Equal(8, row.Length));
            Assert.Contains(rows, row => row[1] == "P1" && row[4].Split(',').Length == 2);
        }

        [Fact]
        public void Save_PatientStudySeries_WithModalityFilterAndTagOptions()
        {
            string root = MakeScanFolder(), output = TempFolder();
            // Patients are passed in ID order; the expected paths give P1's two MR images to
            // Patient 1.
            var patients = Scan(root).OrderBy(p => p.ID).ToArray();
            var arguments = SaveArguments(patients, root, output, Anonymizer.Arguments.FolderStructure.Patient_Study_Series);
            // Only MRI passes the filter, so the CT slice is not written: three files instead of
            // four.
            arguments.allowedModalities.SelectedModalities = Modalities.Modality.Mri;
            arguments.anonymizeImageDates = true;
            arguments.dateOfBirthAnonymizationType = DICOM_File.BirthdateAnonymization.KeepBirthYear;

            Run(arguments);

            string[] files = Files(output);
            Assert.Equal(new[] { Path.Combine("Anon", "Patient 1", "Study 0001", "Series 0001", "Image 0001.dcm"), Path.Combine("Anon", "Patient 1", "Study 0001", "Series 0001", "Image 0002.dcm"), Path.Combine("Anon", "Patient 2", "Study 0001", "Series 0001", "Image 0001.dcm") }, files);
            DICOM_File.Parse(Path.Combine(output, files[0]), out DataSet set, out _);
            // KeepBirthYear turns Image's 19851230 into 19850101.
            Assert.Equal("19850101", (set[Tag.Identifier.PatientsBirthDate] as ValueDataElement).GetString());
            // The new ID is newId "A" followed by the first sequence number, 1.
            Assert.Equal("A1", (set[Tag.Identifier.PatientID] as ValueDataElement).GetString());
        }

        [Fact]
        public void Save_PatientStudySeries_StudiesSharingADescription_GetTheirOwnFolders()
        {
            string root = TempFolder(), output = TempFolder();
            byte[] knee = Element(Explicit, 0x0008, 0x1030, "LO", Str("Knee"));
            // Latin-1 maps each byte to one char and back, so the file survives the round trip
            // through a string apart from the replacement. The new text has the same length as the
            // old one, so no element length changes.
            var latin1 = System.Text.Encoding.GetEncoding("ISO-8859-1");
            Write(Path.Combine(root, "a"), "1.dcm", Slice("P1", "1.1", "MR", 0, knee));
            // The same patient's second study, under another study UID.
            Write(Path.Combine(root, "b"), "1.dcm", latin1.GetBytes(latin1.GetString(Slice("P1", "2.1", "MR", 0, knee)).Replace("9.P1", "8.P1")));
            var patients = Scan(root);
            // Both slices share patient P1 and the description Knee, but they fall into two
            // studies.
            Assert.Equal(2, patients.Single().Studies.Count);

            Anonymizer anonymizer = Run(SaveArguments(patients, root, output, Anonymizer.Arguments.FolderStructure.Patient_Study_Series));

            Assert.Equal(2, anonymizer.imagesProcessed);
            // Each study gets its own numbered folder even though both carry the same description.
            Assert.Equal(new[] { Path.Combine("Anon", "Patient 1", "Study 0001", "Series 0001", "Image 0001.dcm"), Path.Combine("Anon", "Patient 1", "Study 0002", "Series 0001", "Image 0001.dcm") }, Files(output));
        }

        [Fact]
        public void Save_CancelledRun_StopsAfterTheImageInHand()
        {
            string root = MakeScanFolder(), output = TempFolder();
            var arguments = SaveArguments(Scan(root).OrderBy(p => p.ID).ToArray(), root, output, Anonymizer.Arguments.FolderStructure.Original);

            // With cancel set, the run starts with a cancel request already pending.
            Anonymizer anonymizer = Run(arguments, cancel: true);

            // P1's study holds two checked series; only the first one's first image is saved.
            Assert.Equal(1, anonymizer.imagesProcessed);
            // Only that single image's file is written.
            Assert.Single(Files(output));
        }

        [Fact]
        public void Save_WithoutTimePoints_AfterARunWithThem_NamesCarryNoLetter()
        {
            string root = TempFolder(), withTimePoints = TempFolder(), without = TempFolder();
            Write(root, "a.dcm", Slice("P1", "1.1", "MR", 0));
            var patients = Scan(root);
            var arguments = SaveArguments(patients, root, withTimePoints, Anonymizer.Arguments.FolderStructure.Patient_Study_Series);
            // Only this first run asks for a time point to be appended to the new patient name.
            arguments.appendTimePoint = true;

            Run(arguments);
            // The second run reuses the same Patient objects, so any time-point state the first
            // run left on them would show up here.
            Run(SaveArguments(patients, root, without, Anonymizer.Arguments.FolderStructure.Patient_Study_Series));

            // Reads the patient name from the single .dcm written below folder; Single throws if
            // the run wrote none or more than one.
            string Name(string folder)
            {
                DICOM_File.Parse(Directory.GetFiles(folder, "*.dcm", SearchOption.AllDirectories).Single(), out DataSet set, out _);
                return (set[Tag.Identifier.PatientsName] as ValueDataElement).GetString();
            }
            // The two names must differ by exactly the letter A at the end.
            Assert.Equal(Name(without) + "A", Name(withTimePoints));
        }

        [Fact]
        public void Done_AfterAStudyWithoutMoreOptions_TheNextSaveKeepsEveryModality()
        {
            string root = MakeScanFolder();
            using (var form = new MainForm())
            {
                typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                // This static object is what the form's pages fill in, so the test edits it
                // directly.
                var arguments = (Anonymizer.Arguments)typeof(MainForm).GetField("anonymizationArguments", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                var select = ViewerTests.Get<Classes.Custom_Controls.Pages.SelectDestination>(form, "SelectDestination");
                // Mimics a local save: the button click prepares the shared arguments. The test
                // then sets the study (null keeps the current one), a fresh scan, the names and a
                // new output root, and runs the anonymizer.
                Anonymizer Save(ServerSide.ActiveStudy study)
                {
                    ViewerTests.Call(select, "SaveLocally_Button_Click", null, EventArgs.Empty);
                    arguments.ActiveStudy = study ?? arguments.ActiveStudy;
                    arguments.patients = Scan(root).ToList();
                    arguments.newName = "Anon";
                    arguments.newId = "A";
                    arguments.saveFields.originalRoot = root;
                    arguments.saveFields.newRoot = TempFolder();
                    return Run(arguments);
                }
                ViewerTests.PostToThisThread();

                // The SecondOpinion study is built with false as its last argument, and this run
                // saves three of the four images.
                Assert.Equal(3, Save(new ServerSide.ActiveStudy(null, null, "SecondOpinion", "%PatientName%", "%PatientId%", null, false)).imagesProcessed);
                // Done is pressed as after a finished run; the next save keeps the same study but
                // must now save all four images, CT included.
                ViewerTests.Call(ViewerTests.Get<Classes.Custom_Controls.Pages.AnonymizationProgress>(form, "AnonymizationProgress"), "Done_Button_Click", null, EventArgs.Empty);

                Assert.Equal(4, Save(null).imagesProcessed);
                // Patient order stays unrandomized after the reset.
                Assert.False(arguments.randomizePatientOrder);
            }
        }

        [Fact]
        public void EnterPatientData_StudyWithoutVisits_DropsTheVisitOfAnEarlierUpload()
        {
            // These arguments are static and shared with other tests, so send is switched on and
            // sendFields replaced before the page writes into them.
            var arguments = (Anonymizer.Arguments)typeof(MainForm).GetField("anonymizationArguments", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            arguments.send = true;
            arguments.save = false;
            arguments.sendFields = new Anonymizer.Arguments.SendFields();
            var patient = new ServerSide.PatientInfo("K1", new Dictionary<string, string> { { "%PatientName%", "K1" }, { "%PatientId%", "K1" } }, "101");
            // The knee study maps visit names to indexes: Baseline is 1 and Month 6 is 2.
            var knee = new ServerSide.ActiveStudy(null, null, "Knee", "%PatientName%", "%PatientId%", new Dictionary<string, int> { { "Baseline", 1 }, { "Month 6", 2 } }, false);
            var research = new ServerSide.ActiveStudy(null, null, "Research", "%PatientName%", "%PatientId%", null, false);
            // Anonymize is replaced by a no-op, so the button click runs only the page's own code.
            var page = new Classes.Custom_Controls.Pages.EnterPatientData { Anonymize = () => { } };
            using (var host = new Form())
            {
                host.Controls.Add(page);
                host.Show();

                page.ShowPage(new[] { patient }, knee);
                ViewerTests.Get<ComboBox>(page, "Visit_ComboBox").SelectedItem = "Month 6";
                ViewerTests.Call(page, "Anonymize_Button_Click", page, EventArgs.Empty);
                // Choosing Month 6 stored visit index 2.
                Assert.Equal(2, arguments.sendFields.visitInd);
                page.ShowPage(new[] { patient }, research);
                ViewerTests.Call(page, "Anonymize_Button_Click", page, EventArgs.Empty);

                // A study without visits sets the index to -1 instead of keeping the earlier 2.
                Assert.Equal(-1, arguments.sendFields.visitInd);
            }
        }

        [Fact]
        public void PatientNameAndId_DropDown_FindsTheTypedPatientPastOneWithoutAName()
        {
            // A patient with an empty name is listed first; typing K1 must still match the second
            // entry.
            var unnamed = new ServerSide.PatientInfo("", new Dictionary<string, string>(), "100");
            var patient = new ServerSide.PatientInfo("K1", new Dictionary<string, string>(), "101");
            var knee = new ServerSide.ActiveStudy(null, null, "Knee", "%PatientName%", "%PatientId%", null, false) { NameAndIdStyle = Classes.Custom_Controls.PatientNameAndId.Style.DropDown };
            using (var names = new Classes.Custom_Controls.PatientNameAndId())
            {
                names.Display(new[] { unnamed, patient }, knee);
                ViewerTests.Get<ComboBox>(names, "ComboBox").Text = "K1";

                Assert.True(names.IsValid);
                Assert.Same(patient, names.PatientInfo);
            }
        }

        [Fact]
        public void ShowThumbnails_DisposesTheTilesItReplaces()
        {
            var patients = Scan(MakeScanFolder()).ToList();
            using (var display = new Classes.Custom_Controls.PatientDisplay())
            {
                patients.ForEach(patient => ViewerTests.Call(display, "AddPatientToTable", patient));
                ViewerTests.Call(display, "ShowThumbnails", patients);
                var panel = ViewerTests.Get<Classes.Custom_Controls.ScrollFlowLayoutPanel>(display, "SelectedPatientThumbnails_FlowLayoutPanel");
                // The tiles from the first call are kept so they can be checked after the second
                // call.
                Control[] first = panel.Controls.Cast<Control>().ToArray();

                ViewerTests.Call(display, "ShowThumbnails", patients);

                // MakeScanFolder yields three series in all (P1 MR, P1 CT, P2 MR), hence three
                // tiles before and after.
                Assert.Equal(3, first.Length);
                Assert.All(first, tile => Assert.True(tile.IsDisposed));
                Assert.Equal(3, panel.Controls.Count);
            }
        }

        [Fact]
        public void Log_WhileTheLogFileIsLocked_GivesUp()
        {
            // The locked file is log.log in the parent folder of Application.UserAppDataPath.
            string path = Path.Combine(Directory.GetParent(Application.UserAppDataPath).FullName, "log.log");
            // FileShare.None makes every other attempt to open the file fail while this block
            // runs.
            using (new FileStream(path, FileMode.OpenOrCreate, FileAccess.ReadWrite, FileShare.None))
            {
                // Log runs on a pool thread, so a hang shows up as a failed Wait instead of a
                // stuck test.
                var log = System.Threading.Tasks.Task.Run(() => Logging.Log("written while locked"));

                // Log has ten seconds to give up and return.
                Assert.True(log.Wait(TimeSpan.FromSeconds(10)));
            }
        }

        [Fact]
        public void DataSetViewer_ListsElementsAndIndentsSequenceItems()
        {
            // One sequence item holding a single UI element.
            byte[] item = Element(Explicit, 0x0008, 0x1150, "UI", Str("1.2\0"));
            // A 2x2 image, so pixel data is 2*2 pixels * 2 bytes = 8 bytes.
            string path = Write(TempFolder(), "s.dcm", File(Explicit, Image(Explicit, 2, 2, 1, Element(Explicit, 0x0008, 0x1140, "SQ", Item(item)))));
            using (var viewer = new DataSetViewer(new DICOM_File(path)))
            {
                // The viewer is never shown, so its Shown handler is invoked by hand to fill the
                // grid.
                typeof(DataSetViewer).GetMethod("DataSetViewer_Shown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(viewer, new object[] { viewer, EventArgs.Empty });
                var grid = (DataGridView)typeof(DataSetViewer).GetField("dataGridView", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(viewer);
                // Each row becomes its cell texts in column order: tag, name, VR, length, value.
                var rows = grid.Rows.Cast<DataGridViewRow>().Where(r => !r.IsNewRow).Select(r => r.Cells.Cast<DataGridViewCell>().Select(c => c.Value?.ToString()).ToArray()).ToList();

                Assert.Contains(rows, r => r[0] == "(0010,0010)" && r[1] == "Patients Name" && r[2] == "PN" && r[4] == "Doe^John");
                // The item's element is indented by three spaces, and its value is shown without
                // the trailing NUL.
                Assert.Contains(rows, r => r[0] == "   (0008,1150)" && r[4] == "1.2");
                // Pixel data shows its length, 8, but an empty value.
                Assert.Contains(rows, r => r[0] == "(7FE0,0010)" && r[2] == "OW" && r[3] == "8" && r[4] == "");
            }
        }
    }
}
