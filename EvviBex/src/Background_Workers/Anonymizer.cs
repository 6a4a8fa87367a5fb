/*
 * Anonymizes the checked DICOM series of a set of patients on a background thread, then saves each
 * anonymized file under a new folder tree, uploads it, or both. Anonymize, the DoWork handler
 * attached in the constructor, reads an Arguments object and forces fixed options when the study
 * does not allow more. It then builds per-patient names and IDs and walks patient, study, series
 * and file in turn: parse, anonymize, upload, save, then check for cancellation. Uploads that
 * throw a WebException are kept as FailedImage entries with their bytes, and Retry swaps the
 * DoWork handler so a later run re-sends only those. The report, exceptions, skippedImages and
 * counter fields are replaced or reset at the start of a run and filled while it works.
 */
using RENTAREX;
using static EvviBex.Classes.Forms.Report;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Windows.Forms;
using RENTAREX.Extensions;

namespace EvviBex.Classes.Background_Workers
{
    public class Anonymizer : BackgroundWorker
    {
        /// <summary>
        /// Run outcome stored in DoWorkEventArgs.Result: Working while running, Failed on
        /// cancellation or an unknown folder structure, Success when the loops finish without a
        /// pending cancellation.
        /// </summary>
        private enum State
        {
            Working,
            Failed,
            Success
        }

        /// <summary>
        /// Options for one run, passed as the argument of RunWorkerAsync and cast back in
        /// Anonymize. When the active study does not allow more options, Anonymize overwrites
        /// several of these fields on the same object before using them.
        /// </summary>
        public class Arguments
        {
            public bool save;
            public SaveFields saveFields;
            public bool send;
            public SendFields sendFields;
            public ServerSide.ActiveStudy ActiveStudy;
            public List<Patient> patients;
            public Modalities allowedModalities; //The Allowed Modalities to Include in the Anonymization Process
            public bool randomizePatientOrder;
            public bool anonymizeImageDates; //Whether or Not to Anonymize the Image's Dates
            public bool appendTimePoint; //Whether or Not to Put Each Patient's Scans into Append Relative TimePoints.
            public bool removePatientDemographicTags;
            public bool removeInstitutionTags;
            public bool removePrivateTags=true; //Whether or Not to Remove Custom Private Tags from the Scans.
            public DICOM_File.BirthdateAnonymization dateOfBirthAnonymizationType;
            /// <summary>
            /// Added to a per-patient counter to make the number appended to the new name and ID.
            /// It also sets the zero-padding width together with the patient count.
            /// </summary>
            public int startSequence; //Where to Start the Sequence from
            public string newName; //The New Name to Anonymize with
            public bool originalName; //Whether or Not to Keep the Original Name
            public string newId; //The New ID to Anonymize with
            public bool originalId; //Whether or Not to Keep the Original ID

            /// <summary>
            /// Used only when save is true. originalRoot is the source folder whose last segment
            /// becomes the top output folder in the Original layout.
            /// </summary>
            public class SaveFields
            {
                public string newRoot;
                public FolderStructure folderStructure;
                public string originalRoot;

            }

            /// <summary>
            /// Used only when send is true. visitInd is sent as its string form, so the default -1
            /// is sent as "-1".
            /// </summary>
            public class SendFields //All the data needed to send the files
            {
                public string sendReason;
                public string uploadUrl;
                public string Db_Id;
                public int visitInd = -1;
            }

            /// <summary>
            /// Original mirrors the source subfolders below originalRoot. Patient_Study_Series
            /// builds numbered Patient, TimePoint, Study and Series folders.
            /// </summary>
            public enum FolderStructure { Original, Patient_Study_Series }
        }

        /// <summary>
        /// One row per time-point key per patient, added only when the active study has Report set.
        /// </summary>
        public List<EvviBex.Classes.Forms.Report.ReportItem> report;
        /// <summary>
        /// Counts upload failures by WebException message. Each run replaces it, so the counts
        /// cover only the latest run or retry.
        /// </summary>
        public Dictionary<string, int> exceptions;
        /// <summary>
        /// Uploads that failed, with the anonymized bytes kept so a retry does not need to parse
        /// and anonymize the file again.
        /// </summary>
        public List<FailedImage> skippedImages = new List<FailedImage>();

        /// <summary>
        /// Both handlers are kept as fields so the same delegate instances can be detached from
        /// DoWork later.
        /// </summary>
        private readonly DoWorkEventHandler AnonymizeHandler;
        private readonly DoWorkEventHandler RetryAnonymizeHandler;

        /// <summary>
        /// Progress counters. imagesProcessed is reset to zero at the start of each run, and
        /// totalImages is the sum over checked series of allowed modalities.
        /// </summary>
        public int imagesProcessed;
        public int totalImages;

        public Anonymizer()
        {
            // Without this, CancelAsync throws and CancellationPending never becomes true.
            WorkerSupportsCancellation = true;
            AnonymizeHandler = new DoWorkEventHandler(Anonymize);
            RetryAnonymizeHandler = new DoWorkEventHandler(RetryAnonymize);
            DoWork += AnonymizeHandler;
        }

        /// <summary>
        /// Retry all failed uploads - Has to be done this way due to how Backgroundworker needs a new doWork event handler to operate.
        /// </summary>
        public void Retry()
        {
            // Both handlers are removed first so the retry handler ends up attached exactly once,
            // even after several retries. The normal handler is not attached again here, so any
            // later run of this worker executes the retry handler.
            DoWork -= AnonymizeHandler;
            DoWork -= RetryAnonymizeHandler;
            DoWork += RetryAnonymizeHandler;
            // BackgroundWorker throws InvalidOperationException if it is still busy, so this must
            // only be called after the previous run has completed.
            RunWorkerAsync();
        }

        /// <summary>
        /// The Handling Mechanism to re-upload all failed uploads
        /// </summary>
        private void RetryAnonymize(object sender, DoWorkEventArgs e)
        {
            exceptions = new Dictionary<string, int>();
            imagesProcessed = 0;
            Logging.Log("Retry Anonymization", false);
            // The progress total for a retry is the number of failed uploads, not the number of
            // images from the first run.
            totalImages = skippedImages.Count;

            // The list is copied and then cleared, so uploads that fail again are added back into
            // a fresh list while the copy is enumerated.
            var localSkippedImages = skippedImages.ToArray();
            skippedImages.Clear();

            foreach (FailedImage skippedImage in localSkippedImages)
            {
                try
                {
                    // The stored bytes, database ID and visit index are reused exactly as they
                    // were captured in the first attempt.
                    Internet.SendFile(skippedImage.uploadUrl, skippedImage.anonymizedImage, skippedImage.db_id, skippedImage.visitInd);

                    // Moves one count from failed to successful in the first report row whose new
                    // patient ID matches. No row changes if Report was off and report is empty.
                    for(int i = 0; i < report.Count; i++)
                    {
                        if (report[i].newPatientId == skippedImage.newId)
                        {
                            report[i].failedUploads--;
                            report[i].successfullUploads++;
                            break;
                        }
                    }
                }
                catch (WebException ex)
                {
                    if (exceptions.ContainsKey(ex.Message))
                    {
                        exceptions[ex.Message]++;
                    }
                    else //Add a new exception
                    {
                        exceptions.Add(ex.Message, 1);
                    }

                    // Only WebException is caught. Any other exception ends DoWork, and
                    // BackgroundWorker passes it to RunWorkerCompleted as Error. No Result is set
                    // in this handler.
                    skippedImages.Add(skippedImage);
                }
                imagesProcessed++;
            }
            Logging.Log(string.Format("Anonymization Finished - {0} / {1} Skipped", skippedImages.Count, imagesProcessed), false);
        }

        /// <summary>
        /// The Handling Mechanism to initate anonymization
        /// </summary>
        private void Anonymize(object sender, DoWorkEventArgs e) //Perform Anonymization on Each Visit Included
        {
            Logging.Log("Start Anonymization", false);
            // Result stays Working only if the handler returns before reaching any of the later
            // assignments.
            e.Result = State.Working;

            exceptions = new Dictionary<string, int>();
            imagesProcessed = 0;
            report = new List<EvviBex.Classes.Forms.Report.ReportItem>();
            // Per-run outputs are replaced, which also discards any failed uploads left over from
            // an earlier run.
            skippedImages = new List<FailedImage>();

            Arguments arguments = (Arguments)e.Argument;

            //Override the Anonymization Arguments if this study doesnt allow for more options
            if (!arguments.ActiveStudy.AllowMoreOptions)
            {
                arguments.appendTimePoint = false;
                arguments.allowedModalities.SelectedModalities = Modalities.Modality.Mri;
                arguments.anonymizeImageDates = false;
                arguments.randomizePatientOrder = true;
                arguments.removePatientDemographicTags = false;
                arguments.removeInstitutionTags = false;
                arguments.removePrivateTags = true;
            }

            if (arguments.randomizePatientOrder) //Shuffle the List to Randomize the Order of the Patients for the Sequence
            {
                // Patients are reordered before numbering, so the sequence values assigned below
                // follow the shuffled order.
                arguments.patients.Shuffle();
            }

            string newPath = null;

            int offset = -1;
            int newRootLength = -1;
            // Works out the top output folder once per run. For Original, offset and newRootLength
            // record how many leading characters of each source path to strip later.
            if (arguments.save)
            {
                newPath = arguments.saveFields.newRoot;
                string orgStudyDirName = null;
                switch (arguments.saveFields.folderStructure)
                {
                    case Arguments.FolderStructure.Original:
                        string root = arguments.saveFields.originalRoot;
                        // Example: originalRoot "C:\Scans\MRI\" becomes "C:\Scans\MRI". The last
                        // separator is at index 8, so offset is 9 and orgStudyDirName is "MRI".
                        // With the leading separator it becomes "\MRI", so newRootLength is 4.
                        if (root.EndsWith(Path.DirectorySeparatorChar.ToString())) root = root.Remove(root.Length - 1);
                        if (root.Contains(Path.DirectorySeparatorChar))
                        {
                            offset = root.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                        }
                        else
                        {
                            offset = 0;
                        }

                        orgStudyDirName = root.Substring(offset, root.Length - offset);
                        // Characters that are invalid in file names are removed. If nothing
                        // remains, a fixed "DICOM Folder" name is used instead.
                        orgStudyDirName = string.Join("", orgStudyDirName.Split(Path.GetInvalidFileNameChars()));
                        if (orgStudyDirName.Length == 0) orgStudyDirName = Path.DirectorySeparatorChar + "DICOM Folder";
                        if (!orgStudyDirName.StartsWith(Path.DirectorySeparatorChar.ToString())) orgStudyDirName = orgStudyDirName.Insert(0, Path.DirectorySeparatorChar.ToString());
                        newRootLength = orgStudyDirName.Length;
                        break;
                    case Arguments.FolderStructure.Patient_Study_Series:
                        orgStudyDirName = Path.DirectorySeparatorChar + arguments.newName;
                        break;
                    default:
                        MessageBox.Show(new Exception("Unknown Folder Structure: " + arguments.saveFields.folderStructure.ToString()).Message);
                        break;
                }
                // Example: newRoot "D:\Out" with "\MRI" gives "D:\Out\MRI". If that folder and
                // "D:\Out\MRI (1)" exist, newPath is "D:\Out\MRI (2)\" with a trailing separator.
                newPath = GenerateUniqueFolderName(newPath + orgStudyDirName) + Path.DirectorySeparatorChar;
            }

            // The padding width is the digit count of the largest sequence value. Example: 12
            // patients starting at 1 gives 12, which has two digits, so the format is "D2" and
            // value 5 prints as "05".
            var id_format = "D" + (arguments.patients.Count - 1 + arguments.startSequence).ToString().Length.ToString();
            foreach (var patient in arguments.patients) //Calculate the Total Images to Process
            {
                foreach (var study in patient.Studies.Values)
                {
                    foreach (var series in study.Series.Values)
                    {
                        if (arguments.allowedModalities.Contains(series.Modality))
                        {
                            if (series.IsChecked)
                                totalImages += series.Files.Count;
                        }
                    }
                }
            }

            int patientCounter = 0;
            foreach (var patient in arguments.patients)
            {
                int patientErrorCounter = 0;
                int failedUploadCounter = 0;
                int successfullUploadCounter = 0;
                List<Study> studies = patient.Studies.Values.ToList();

                // Maps a time-point key to the modalities seen under it and the letter assigned to
                // it. It is created only when time points or the report are needed.
                Dictionary<string, Tuple<List<string>, char>> usedTimePoints = null;
                char[] alphabet = null;

                if (arguments.appendTimePoint || arguments.ActiveStudy.Report)
                {
                    // The shuffled study order decides which study receives which letter.
                    if (arguments.appendTimePoint) studies.Shuffle();

                    usedTimePoints = new Dictionary<string, Tuple<List<string>, char>>();
                    alphabet = new char[26];
                    for (int i = 0; i < 26; i++)
                        alphabet[i] = (char)(i + 65);
                }

                int patSequenceValue = 0;
                string newId = arguments.newId;
                string name = arguments.newName;
                // The birthdate is computed once per patient and shared by all of that patient's
                // files.
                string anonymizedBirthdate = patient.GetAnonymizedBirthdate(arguments.dateOfBirthAnonymizationType);

                // A sequence number is appended only if the study permits it and there is more
                // than one patient or a nonzero start value.
                bool isSequencing = arguments.ActiveStudy.CanAddSequenceValue && (arguments.patients.Count > 1 || arguments.startSequence > 0);
                if (isSequencing)
                {
                    if (!arguments.originalName || !arguments.originalId)
                    {
                        // This reads as (send for Research) or (save without send). Those cases
                        // number patients start, start+1, and so on. A SecondOpinion send gives
                        // every patient the start value, and any other send reason leaves the
                        // value at 0.
                        if (arguments.send && arguments.sendFields.sendReason == ServerSide.SendType.Research.ToString() || (arguments.save && !arguments.send))
                        {
                            patSequenceValue = arguments.startSequence + patientCounter++;
                        }
                        else if (arguments.send)
                        {
                            if (arguments.sendFields.sendReason == ServerSide.SendType.SecondOpinion.ToString())
                            {
                                patSequenceValue = arguments.startSequence;
                            }
                        }

                        // Example: newId "ANON" with value 3 and format "D2" becomes "ANON03". A
                        // kept original ID or name is left unchanged.
                        if (!arguments.originalId) newId += patSequenceValue.ToString(id_format);
                        if (!arguments.originalName) name += patSequenceValue.ToString(id_format);
                    }
                }

                int studyCounter = 0;
                foreach (var study in studies) //Cycle Though Studies
                {
                    studyCounter++;
                    int seriesCounter = 0;
                    foreach (var series in study.Series.Values) //Cycle Though Series
                    {
                        if (arguments.allowedModalities.Contains(series.Modality))
                        {
                            if (series.IsChecked)
                            {
                                if (arguments.appendTimePoint)
                                {
                                    // Keyed by study UID, so every series of a study shares one
                                    // letter. It is stored on the study for the file name and the
                                    // folder path.
                                    study.timepoint = GenerateAssociatedTimePoint(ref usedTimePoints, alphabet, series.Modality, study.UID).ToString();
                                }
                                else if (arguments.ActiveStudy.Report)
                                {
                                    // With Report on but no time points, the key is the new name
                                    // plus ID. All series of the patient then fall under one key,
                                    // and the report gets one row listing every modality.
                                    GenerateAssociatedTimePoint(ref usedTimePoints, alphabet, series.Modality, name + newId);
                                }
                                seriesCounter++;

                                int imgCounter = 0;
                                foreach (var file in series.Files)
                                {
                                    bool anonymizeFile = true;
                                    byte[] preamble = null;
                                    DataSet dataset = null;
                                    try
                                    {
                                        DICOM_File.Parse(file.FilePath, out dataset, out preamble); //Load the File into a DataSet
                                    }
                                    catch (DicomException ex)
                                    {
                                        Logging.Log(ex, false);
                                        // dataset is read here after a parse failure; the user
                                        // decides whether a file with missing tags is still
                                        // anonymized. Other parse exceptions are reported as an
                                        // error of this file, which is skipped.
                                        if (dataset.MissingTags.Length > 0)
                                            anonymizeFile = MessageBox.Show(ex.Message + " Are you sure you want to anonymize this file?\n\nMissing Tags: [" + string.Join(", ", dataset.MissingTags) + "]\nFile Path:" + file.FilePath, "DICOM Exception", MessageBoxButtons.YesNo) == DialogResult.Yes;
                                    }
                                    catch (Exception ex)
                                    {
                                        Logging.Log(ex, false);
                                        MessageBox.Show(ex.Message, "Anonymization Error");
                                        patientErrorCounter++;
                                        anonymizeFile = false;
                                    }

                                    if (anonymizeFile)
                                    {
                                        try
                                        {
                                            // Null tells Anonymize to keep the patient's original
                                            // ID.
                                            string anonId = arguments.originalId ? null : newId;

                                            // The new name is null when the original is kept.
                                            // Otherwise it carries the time-point letter when time
                                            // points are appended, for example "ANON03" becomes
                                            // "ANON03B".
                                            byte[] newFile = file.Anonymize(preamble,
                                                dataset,
                                                arguments.originalName ? null : name + (arguments.appendTimePoint ? study.timepoint : ""),
                                                anonId,
                                                anonymizedBirthdate,
                                                arguments.anonymizeImageDates,
                                                arguments.removePatientDemographicTags,
                                                arguments.removeInstitutionTags,
                                                arguments.removePrivateTags);//Anonymize the File

                                            if (arguments.send) //Send the Anonymized Scan to the Web Server
                                            {
                                                // Uploads go to the configured database ID, or to
                                                // the new patient ID when none is given.
                                                string db_id = arguments.sendFields.Db_Id ?? newId;
                                                try
                                                {
                                                    Internet.SendFile(arguments.sendFields.uploadUrl, newFile, db_id, arguments.sendFields.visitInd.ToString());
                                                    successfullUploadCounter++;
                                                }
                                                catch (WebException ex)
                                                {
                                                    if (exceptions.ContainsKey(ex.Message))
                                                    {
                                                        exceptions[ex.Message]++;
                                                    }
                                                    else //Add a new exception
                                                    {
                                                        exceptions.Add(ex.Message, 1);
                                                    }
                                                    failedUploadCounter++;
                                                    // The failed file is still saved below if saving is
                                                    // on, and it counts toward imagesProcessed, since
                                                    // this catch does not rethrow.
                                                    skippedImages.Add(new FailedImage(arguments.sendFields.uploadUrl, newFile, newId, db_id, arguments.sendFields.visitInd.ToString()));
                                                }
                                            }

                                            if (arguments.save) //Save the Anonymized Scan to a Local Folder
                                            {
                                                // imgCounter counts only files that reach the save
                                                // step. In the Patient_Study_Series layout it names
                                                // the files, so files skipped by errors leave no
                                                // gap.
                                                imgCounter++;
                                                switch (arguments.saveFields.folderStructure)
                                                {
                                                    case Arguments.FolderStructure.Original:
                                                        int index = file.FilePath.LastIndexOf(Path.DirectorySeparatorChar) + 1;
                                                        string fileName = file.FilePath.Remove(0, index);
                                                        string folderPath = file.FilePath.Remove(index, file.FilePath.Length - index);
                                                        // Continuing the earlier example, source
                                                        // "C:\Scans\MRI\P1\a.dcm" gives folder
                                                        // "C:\Scans\MRI\P1\". Removing the first 9+4
                                                        // characters leaves "P1\", so the file goes to
                                                        // "D:\Out\MRI (2)\P1\a.dcm".
                                                        folderPath = newPath + folderPath.Remove(0, offset + newRootLength);
                                                        if (newFile != null)
                                                        {
                                                            DirectoryInfo dir = Directory.CreateDirectory(folderPath);
                                                            if (!File.Exists(Path.Combine(dir.FullName, fileName)))
                                                            {
                                                                File.WriteAllBytes(Path.Combine(dir.FullName, fileName), newFile);
                                                            }
                                                            else
                                                            {
                                                                // The exception is caught just below and counted as
                                                                // a patient error, so an existing file is never
                                                                // replaced and the image is not counted as
                                                                // processed. Any upload for this file has already
                                                                // happened.
                                                                throw new Exception("Avoided over-writting an exiting file.");
                                                            }
                                                        }
                                                        break;
                                                    case Arguments.FolderStructure.Patient_Study_Series:
                                                        // Example: newPath "D:\Out\Anon\", value 3 with
                                                        // "D2", time point "A", first study without a
                                                        // description and second series gives
                                                        // "D:\Out\Anon\Patient 03\TimePoint A\Study
                                                        // 0001\Series 0002".
                                                        folderPath = string.Format("{0}{1}{2}{5}{3}{5}Series {4:D4}", newPath, isSequencing ? "Patient " + patSequenceValue.ToString(id_format) + Path.DirectorySeparatorChar : "", arguments.appendTimePoint ? "TimePoint " + study.timepoint : "", StudyFolderName(studyCounter, study), seriesCounter, Path.DirectorySeparatorChar);
                                                        fileName = string.Format("Image {0:D4}.dcm", imgCounter);
                                                        if (newFile != null)
                                                        {
                                                            DirectoryInfo dir = Directory.CreateDirectory(folderPath);
                                                            if (!File.Exists(Path.Combine(dir.FullName, fileName)))
                                                            {
                                                                File.WriteAllBytes(Path.Combine(dir.FullName, fileName), newFile);
                                                            }
                                                            else
                                                            {
                                                                throw new Exception("Avoided over-writting an exiting file.");
                                                            }
                                                        }
                                                        break;
                                                    default:
                                                        MessageBox.Show(new Exception("Unknown Folder Structure Style: " + arguments.saveFields.folderStructure.ToString()).Message);
                                                        e.Result = State.Failed;
                                                        // Returns from the whole handler, so no further
                                                        // patients are processed and no report rows are
                                                        // added for the current one.
                                                        return;
                                                }
                                            }

                                            imagesProcessed++;
                                        }
                                        catch (Exception ex)
                                        {
                                            Logging.Log(ex, false);
                                            MessageBox.Show(ex.Message, "Anonymization Error");
                                            patientErrorCounter++;
                                        }
                                    }

                                    // Cancellation is checked after every file. The series, study
                                    // and patient checks below then carry the stop outward one
                                    // loop at a time.
                                    if (CancellationPending)
                                    {
                                        e.Result = State.Failed;
                                        break;
                                    }
                                }
                                // Checked series skip the series-level cancellation check below,
                                // unless the image loop stopped for a cancellation.
                                if (!CancellationPending) continue;
                            }
                        }

                        if (CancellationPending)
                        {
                            e.Result = State.Failed;
                            break;
                        }
                    }

                    if (CancellationPending)
                    {
                        e.Result = State.Failed;
                        break;
                    }
                }

                // Each row for a patient repeats the same error and upload counters, because those
                // counters are kept per patient and not per time point.
                if (arguments.ActiveStudy.Report)
                {
                    foreach(var elem in usedTimePoints)
                    {
                        report.Add(new ReportItem(patient.Name, patient.ID,  name + (arguments.appendTimePoint ? elem.Value.Item2.ToString() : ""),
                            newId, elem.Value.Item1.Aggregate((a, b) => a + ", " + b), patientErrorCounter, failedUploadCounter, successfullUploadCounter));
                    }
                }

                if (CancellationPending)
                {
                    e.Result = State.Failed;
                    break;
                }
            }

            // A run stopped by cancellation keeps Failed. An unknown folder structure returns
            // earlier with Failed.
            if (!CancellationPending) e.Result = State.Success;
            Logging.Log("Anonymization Finished" + (arguments.send ? string.Format("{0}   {1} Skipped Uploads{0}   {2} Images Processed", Environment.NewLine, skippedImages.Count, imagesProcessed) : ""), false);
        }

        /// <summary>
        /// Tries path, then "path (1)", "path (2)" and so on, and returns the first name with no
        /// existing directory. The directory itself is not created here.
        /// </summary>
        private string GenerateUniqueFolderName(string path)
        {
            int i = 0;

            while (Directory.Exists(CreateFolderName(path, i)))
                i++;

            return CreateFolderName(path, i);
        }

        private string CreateFolderName(string path, int id)
        {
            // Index 0 returns the path unchanged, so a free base name gets no suffix.
            return path + (id > 0 ? string.Format(" ({0})", id) : "");
        }

        /// <summary>
        /// lastStudyNumber is the study's one-based position in the patient's study order. The
        /// numbered fallback uses it with four digits, for example "Study 0003".
        /// </summary>
        private string StudyFolderName(int lastStudyNumber, Study study)
        {
            // Studies of one patient that share a description are numbered, so each keeps its own
            // folder.
            if (study.Description == null || study.Description == "" || study.Patient.Studies.Values.Count(other => other.Description == study.Description) > 1)
            {
                return string.Format("Study {0:D4}", lastStudyNumber);
            }
            else
            {
                // The description is used as the folder name after removing invalid file-name
                // characters. A result made only of dots and spaces falls back to the numbered
                // name.
                string description = string.Join("", study.Description.Split(Path.GetInvalidFileNameChars()));
                if (description.Trim('.', ' ').Length == 0)
                    return string.Format("Study {0:D4}", lastStudyNumber);
                return description;
            }
        }

        /// <summary>
        /// Returns the letter for the key, assigning the next unused letter on first sight.
        /// Example: keys X, Y, X give 'A', 'B', 'A'. The modality is added to the key's list only
        /// if it is not already there.
        /// </summary>
        private char GenerateAssociatedTimePoint(ref Dictionary<string, Tuple<List<string>, char>> usedTimePoints, char[] alphabet, string modality, string key)
        {
            if (!usedTimePoints.ContainsKey(key))
                usedTimePoints.Add(key,
                    new Tuple<List<string>, char>(new List<string> { modality }, alphabet[usedTimePoints.Count]));
            else if (!usedTimePoints[key].Item1.Contains(modality))
                usedTimePoints[key].Item1.Add(modality);

            return usedTimePoints[key].Item2;
        }

        /// <summary>
        /// Holds everything needed to repeat one upload. newId links the retry result back to the
        /// report row for that patient.
        /// </summary>
        public class FailedImage
        {
            public string uploadUrl;
            public byte[] anonymizedImage;
            public string newId;
            public string db_id;
            public string visitInd;

            public FailedImage(string uploadUrl, byte[] anonymizedImage, string newId, string db_id, string visitInd)
            {
                this.uploadUrl = uploadUrl;
                this.anonymizedImage = anonymizedImage;
                this.newId = newId;
                this.db_id = db_id;
                this.visitInd = visitInd;
            }
        }
    }
}
