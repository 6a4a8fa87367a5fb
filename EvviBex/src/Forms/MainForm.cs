/*
 * Drives the whole scan-and-anonymize workflow around the designer-built panels. MainForm_Load
 * wires the page controls' callbacks so the user moves from SelectDestination to LogIn and/or
 * EnterPatientData, and each path ends in StartAnonymization. A folder pick or a detected disc
 * goes through ReadDevice, which runs Read on a worker task: Read parses every file in parallel
 * into a Patient → Study → Series → file tree stored in the static patients array. The static
 * anonymizationArguments is filled step by step by the page callbacks before a
 * BackgroundWorker-based Anonymizer consumes it. OnFormClosing and the finish paths of the scan
 * and the anonymizer share closePending, so a close requested mid-run is completed later.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using RENTAREX;
using RENTAREX.DataElements;
using RENTAREX.Extensions;
using EvviBex.Classes.Background_Workers;
using EvviBex.Classes.Custom_Controls;
using EvviBex.Classes.Custom_Controls.Pages;
using EvviBex.Properties;
using Newtonsoft.Json;
using static EvviBex.Classes.ServerSide;

namespace EvviBex.Classes.Forms
{
	public partial class MainForm : Form
	{
		#region Variables

		/// <summary>
		/// Shared by every page and filled in stages by the callbacks in MainForm_Load and by the
		/// pages themselves; ResetFields replaces its send/save sub-objects but leaves the
		/// save/send flags and ActiveStudy as they were.
		/// </summary>
		static internal Anonymizer.Arguments anonymizationArguments = new Anonymizer.Arguments();

		/// <summary>
		/// Set when a close was postponed; the scan's finally block and OnAnonymizationCompleted
		/// clear it and call Close.
		/// </summary>
		private bool closePending = false;
		private Anonymizer anonymizer = null;
		/// <summary>
		/// Points at the running scan's token source, or null once that scan has finished;
		/// ShowStartPage and OnFormClosing cancel through it.
		/// </summary>
		private CancellationTokenSource cancellationTokenSource = null;

		private DriveWatcher driveWatcher = null;

		/// <summary>
		/// Result of the latest scan; null while a new scan starts, and null afterwards only if
		/// Read threw before filling it.
		/// </summary>
		static internal Patient[] patients;

		/// <summary>
		/// Keeps the launch-time check and a menu-triggered check from running CheckForUpdate's
		/// body at the same time.
		/// </summary>
		bool checkingForUpdates = false;
		#endregion Variables

		#region Properties

		public string AssemblyVersion => Assembly.GetExecutingAssembly().GetName().Version.ToString();
		public string AssemblyTitle
		{
			get
			{
				var attributes = Assembly.GetExecutingAssembly().GetCustomAttributes(typeof(AssemblyTitleAttribute), false);
				if (attributes.Length > 0)
				{
					AssemblyTitleAttribute titleAttribute = (AssemblyTitleAttribute)attributes[0];
					// When the title attribute is missing or empty, the assembly file name without
					// extension is used instead.
					if (titleAttribute.Title != "")
					{
						return titleAttribute.Title;
					}
				}
				return Path.GetFileNameWithoutExtension(Assembly.GetExecutingAssembly().CodeBase);
			}
		}
		public int PatientsSelected
		{
			get
			{
				// Before any scan has produced a result, no patients count as selected.
				if (patients != null)
					return patients.PatientsChecked();
				else
					return 0;
			}
		}
		#endregion Properties

		#region Constructors
		public MainForm()
		{
			InitializeComponent();
			// Mono never scales a MinimumSize, so the page's is scaled here from the 144 DPI of the design.
			if (Type.GetType("Mono.Runtime") != null)
				SelectDestination.MinimumSize = new System.Drawing.Size((int)(SelectDestination.MinimumSize.Width * CurrentAutoScaleDimensions.Width / 144), (int)(SelectDestination.MinimumSize.Height * CurrentAutoScaleDimensions.Height / 144));
			// Restores the size recorded by OnResizeEnd and persisted by Settings.Default.Save in
			// OnFormClosing.
			this.Size = Settings.Default.FormSize;
			this.Text = AssemblyTitle;
		}
		#endregion Constructors

		#region Methods

		#region Private Methods

		private void MainForm_Load(object sender, EventArgs e)
		{
			// DriveWatcher calls GetFromCDorDVD with the detected drive; that method marshals
			// itself to the UI thread.
			driveWatcher = new DriveWatcher(GetFromCDorDVD);

			SelectDestination.mainForm = this;
			// Saving only: a local "Save" study with free-text name and ID is built here, because
			// no login supplies a study in this path.
			SelectDestination.OnSaveLocallyButtonClicked = () =>
			{
				anonymizationArguments.save = true;
				anonymizationArguments.send = false;

				// A named study is used when saving without going through the login page.
				anonymizationArguments.ActiveStudy = new ActiveStudy(null, null, "Save", WildCards.PatientName, WildCards.PatientId, null, true)
					{ NameAndIdStyle = PatientNameAndId.Style.FreeText, AllowMoreOptions = true, CanAddSequenceValue = true, SequenceLabel = "Start Sequence", Report = true };

				EnterPatientData.ShowPage(null, anonymizationArguments.ActiveStudy);
			};
			// Both send paths go to the login page first; its PostLogin callback supplies the
			// ActiveStudy.
			SelectDestination.OnSendToEvroliaButtonClicked = () =>
			{
				anonymizationArguments.save = false;
				anonymizationArguments.send = true;
				LogIn.Show();
			};
			SelectDestination.OnSendAndSaveButtonClicked = () =>
			{
				anonymizationArguments.save = true;
				anonymizationArguments.send = true;
				LogIn.Show();
			};

			// Both subscribers receive the new checked-patient count, so the send/save buttons and
			// the login warning follow every checkbox change.
			PatientDisplay.OnPatientsCheckedChanged += SelectDestination.SetSendSaveButtonsEnabledValue;
			PatientDisplay.OnPatientsCheckedChanged += LogIn.UpdateWarning;


			LogIn.mainForm = this;
			LogIn.OnBackButtonClicked = () => SelectDestination.BringToFront();
			// With SkipEdit the edit page is bypassed: the new name and ID come from the first
			// returned patient run through the study's patterns, and anonymization starts at once;
			// otherwise the user edits the fields first.
			LogIn.PostLogin = (PatientInfo[] patients, ActiveStudy activeStudy) =>
			{
				anonymizationArguments.ActiveStudy = activeStudy;

				if (activeStudy.SkipEdit)
				{
					if (patients.Length > 0)
					{
						anonymizationArguments.newName = patients[0].ApplyRegex(activeStudy.NewNamePattern);
						anonymizationArguments.newId = patients[0].ApplyRegex(activeStudy.NewIdPattern);
						if (anonymizationArguments.send)
							anonymizationArguments.sendFields.Db_Id = patients[0].Db_Id;
						StartAnonymization();
					}
					else
						MessageBox.Show("There are no patients associated with your account.");
				}
				else
					EnterPatientData.ShowPage(patients, activeStudy);
			};

			EnterPatientData.Anonymize = () => StartAnonymization();
			EnterPatientData.GoBack = () => SelectDestination.BringToFront();
			AnonymizationProgress.mainForm = this;

			// Fields must be reset before the start page shows, so the first run begins from the
			// same defaults as a later reset.
			ResetFields();

			ShowStartPage();
		}

		private void MainForm_Shown(object sender, EventArgs e)
		{
			// Runs off the UI thread so network calls don't block the first paint; studies are
			// fetched only after the update check returns.
			Task.Run(() =>
			{
				CheckForUpdate();
				
				string activeStudiesJSON = Internet.GetActiveStudies();
				SaveServerActiveStudies(activeStudiesJSON);
			});
		}

		protected void ReadDevice(string root)
		{
			// Stops a disc inserted mid-scan from starting a second scan; ShowStartPage enables it
			// again.
			this.driveWatcher.Enabled = false;
			anonymizationArguments.saveFields.originalRoot = root;

			// The scan keeps its own token source, so a later scan's is never released by this one.
			CancellationTokenSource tokenSource = cancellationTokenSource = new CancellationTokenSource();

			Task.Run(() =>
			{
			try
			{
				try
				{
						// Results and progress are pushed to PatientDisplay as they are found,
						// from the parallel workers.
						Read(out MainForm.patients, root, tokenSource, PatientDisplay.AddPatientToTable, PatientDisplay.OnScanProgress);
				}
				catch (AggregateException e)
				{
					// Handle swallows the cancellations and rethrows a new AggregateException
					// holding only the other exceptions, which the outer catch below reports.
					e.Handle(x =>
					{
						if (x is OperationCanceledException)
							return true;
						else
							return false;
					});
				}
			}
			catch (AggregateException e)
			{
				string information = Logging.Log(e);
				// Read fills patients before throwing its own AggregateException, so "Failed" only
				// appears when the scan broke before finishing.
				if (MainForm.patients == null)
					this.PatientDisplay.SetText("Failed");

				// For example, three files whose DICOM parse failed without a valid data set give
				// "3 file(s) were read unsuccessfully.".
				string message = e.InnerExceptions.Count + " file(s) were read unsuccessfully.";

				if (this.InvokeRequired)
					this.Invoke((MethodInvoker)delegate
					{
						InformativeMessageBox.Show("Completed with Exceptions", message, information);
					});
				else
					InformativeMessageBox.Show("Completed with Exceptions", message, information);
			}
			finally
			{
				PatientDisplay.FinishedScan();
				// Clears the shared field only if it still holds this scan's source, so a newer
				// scan's source is left in place before this one is disposed.
				Interlocked.CompareExchange(ref cancellationTokenSource, null, tokenSource);
				tokenSource.Dispose();
				// Completes a close that OnFormClosing postponed, on the UI thread.
				if (closePending)
				{
					closePending = false;
					Invoke((MethodInvoker)Close);
				}
			}
			});
		}
		private static void Read(out Patient[] patients, string root, CancellationTokenSource cancellationTokenSource, PatientDisplay.NewPatientFound newPatientFound = null, PatientDisplay.ReportProgress reportProgress = null)
		{
			root.TrimEnd('/');
			// Guarantees a trailing separator, e.g. "D:" becomes "D:\" on Windows.
			if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()))
				root += Path.DirectorySeparatorChar;

			patients = null;
			if (Directory.Exists(root))
			{
				List<Patient> patient_list = new List<Patient>();
				int progress = 0,
					dicomFound = 0,
					patientCount = 0;

				// Drops any path with a dot-prefixed file or folder name, e.g. "E:\.Trash\img.dcm"
				// or "E:\a\.DS_Store".
				string[] filePaths = Directory.GetFiles(root, "*", SearchOption.AllDirectories).Where(name => !name.Contains(Path.DirectorySeparatorChar + ".")).ToArray();

				ParallelOptions options = new ParallelOptions();
				options.CancellationToken = cancellationTokenSource.Token;

				ConcurrentQueue<Exception> exceptions = new ConcurrentQueue<Exception>();

				// Each file is handled independently; shared lists are guarded by one lock per
				// tree level (patient list, a patient's studies, a study's series, a series'
				// files) and the counters use Interlocked.
				Parallel.For(0, filePaths.Length, (int file_index) =>
				{
					byte[] preamble;

					cancellationTokenSource.Token.ThrowIfCancellationRequested();
					DataSet dataSet = null;
					try
					{
						DICOM_File.Parse(filePaths[file_index], out dataSet, out preamble);
					}
					catch (DicomException e)
					{
						if (dataSet != null && dataSet.IsValid)
							Logging.Log(e);
						else
							exceptions.Enqueue(e);
					}
					catch (Exception)
					{
					}

					// Files that are not valid DICOM still count toward progress below but add
					// nothing to the tree.
					if (dataSet != null && dataSet.IsValid)
					{
						Interlocked.Increment(ref dicomFound);

						string patient_ID = null;
						if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.PatientID))
						{
							patient_ID = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.PatientID])).GetString();
						}
						string patient_Name = null;
						if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.PatientsName))
						{
							patient_Name = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.PatientsName])).GetString();
						}

						Patient patient;
						string study_UID;
						Study study;
						string series_UID;
						Series series;

						lock (patient_list)
						{
							// Lookup and insertion share the lock, so two files for the same name
							// and ID never create two patients.
							patient = patient_list.Find(patient_Name, patient_ID);
							if (patient == null)
							{
								patient = new Patient(patient_Name, patient_ID);
								patient_list.Add(patient);
								patientCount++;

								if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.PatientsBirthDate))
								{
									patient.DateOfBirth = ((((ValueDataElement)dataSet[RENTAREX.Tag.Identifier.PatientsBirthDate])?.GetString()));
								}

								cancellationTokenSource.Token.ThrowIfCancellationRequested();
								// patientCount was incremented under the same lock, so this index
								// is the patient just added.
								newPatientFound?.Invoke(patient_list[patientCount - 1]);
							}
						}

						study_UID = null;
						if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.StudyInstanceUID))
						{
							study_UID = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.StudyInstanceUID])).GetString();
						}
						lock (patient.Studies)
						{
							study = patient.GetStudy(study_UID);
							if (study == null)
							{
								string description = null;
								if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.StudyDescription))
									description = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.StudyDescription]))?.GetString();

								string date = null;
								if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.StudyDate))
									date = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.StudyDate]))?.GetString();
								// Study date and description are read only from the first file
								// seen for that study UID.
								study = new Study(study_UID, description, patient) { date = date };

								patient.Studies.Add(study.UID, study);
							}
						}

						series_UID = null;
						if (dataSet.ContainsKey(RENTAREX.Tag.Identifier.SeriesInstanceUID))
						{
							series_UID = ((ValueDataElement)(dataSet[RENTAREX.Tag.Identifier.SeriesInstanceUID]))?.GetString();
						}

						lock (study.Series)
						{
							series = study.GetSeries(series_UID);
							if (series == null)
							{
								// The series folder is the file's directory, e.g.
								// "E:\DICOM\S1\IM0001" gives "E:\DICOM\S1".
								series = new Series(filePaths[file_index].Remove(filePaths[file_index].LastIndexOf(Path.DirectorySeparatorChar)),
													series_UID,
													study,
													dataSet);
								study.Series.Add(series.UID, series);
							}
						}

						lock (series.Files)
						{
							series.Files.Add(new DICOM_File(filePaths[file_index], dataSet, series));
						}
					}

					cancellationTokenSource.Token.ThrowIfCancellationRequested();
					Interlocked.Increment(ref progress);
					// Reported after every file, valid or not, e.g. (250, 1000, 180, 2) after 250
					// of 1000 files with 180 DICOM files from 2 patients.
					reportProgress?.Invoke(progress, filePaths.Length, dicomFound, patientCount);
				});

				// Assigned before the exception below, so partial results stay usable when some
				// files failed.
				patients = patient_list.ToArray();

				if (exceptions.Count > 0)
					throw new AggregateException(exceptions);
			}
		}
		private void ShowScanPage()
		{
			if (this.InvokeRequired)
			{
				this.Invoke((Action)ShowScanPage);
				return;
			}

			this.Scan_Panel.BringToFront();
			// Buttons are enabled from the current checked count, which is 0 when no scan result
			// exists yet.
			SelectDestination.SetSendSaveButtonsEnabledValue(patients == null ? 0 : patients.PatientsChecked());
			SelectDestination.BringToFront();
		}
		internal void ShowStartPage()
		{
			// Going back to the start page aborts any scan still running.
			this.cancellationTokenSource?.Cancel();

			this.Start_Panel.BringToFront();
			this.driveWatcher.Enabled = true;
		}
		public void ResetFields()
		{
			anonymizationArguments.sendFields = new Anonymizer.Arguments.SendFields();
			// Saving keeps the original folder layout unless a page changes it.
			anonymizationArguments.saveFields = new Anonymizer.Arguments.SaveFields() { folderStructure = Anonymizer.Arguments.FolderStructure.Original };

			anonymizationArguments.appendTimePoint = false;
			anonymizationArguments.allowedModalities = new Modalities();
			anonymizationArguments.randomizePatientOrder = false;
			anonymizationArguments.anonymizeImageDates = false;

			EnterPatientData.ResetText();

			LogIn.ClearCache();
		}

		private void GetFromSystem_Button_Click(object sender, EventArgs e)
		{
			FolderBrowserDialog folder = new FolderBrowserDialog
			{
				Description = "Select your root folder.",
				ShowNewFolderButton = false
			};
			if (folder.ShowDialog() == DialogResult.OK)
			{
				patients = null;
				this.PatientDisplay.Reset();
				this.PatientDisplay.SetText("Loading: Please Wait");
				ShowScanPage();
				ReadDevice(folder.SelectedPath);
			}
		}
		private void GetFromCDorDVD_Button_Click(object sender, EventArgs e)
		{
			// Only optical drives with media loaded are offered.
			DriveInfo[] browserDrives = DriveInfo.GetDrives().Where(d => (d.DriveType == DriveType.CDRom && d.IsReady)).ToArray();
			if (browserDrives.Length > 0)
			{
				// Asks about each drive in turn; the first Yes scans that drive and stops asking,
				// and answering No to all does nothing.
				for (int i = 0; i < browserDrives.Length; i++)
				{
					if (MessageBox.Show("Would you like to read all of the DICOM files on drive " + browserDrives[i].Name + "?", "Disc Drive Detected", MessageBoxButtons.YesNo) == DialogResult.Yes)
					{
						GetFromCDorDVD(browserDrives[i]);
						break;
					}
				}
			}
			else
				MessageBox.Show("No optical discs were detected.");
		}
		private void GetFromCDorDVD(DriveInfo drive)
		{
			if (this.InvokeRequired)
			{
				this.Invoke((Action<DriveInfo>)GetFromCDorDVD, new object[] { drive });
				return;
			}

			patients = null;
			this.PatientDisplay.Reset();
			this.PatientDisplay.SetText("Loading: Please Wait");
			ShowScanPage();
			ReadDevice(drive.RootDirectory.FullName);
		}
		internal void SaveServerActiveStudies(string activeStudiesJSON)
		{
			if (this.InvokeRequired)
			{
				this.Invoke((Action<string>)SaveServerActiveStudies, new object[] { activeStudiesJSON });
				return;
			}

			List<ActiveStudy> activeStudies = new List<ActiveStudy>();
			// AddStudies is called before the built-in studies are appended. Without an answer from
			// the server only the built-in studies are stored, so the login page asks again.
			if (activeStudiesJSON != null)
				activeStudies.Add(JsonConvert.DeserializeObject<ActiveStudy[]>(activeStudiesJSON));
			// Receives only the server studies, or an empty list when the server gave no answer.
			this.LogIn.AddStudies(activeStudies);

			// Custom studies.
			activeStudies.Add(new ActiveStudy(Urls.StaticLogin, Urls.StaticUpload, "Research", WildCards.PatientName, WildCards.PatientId, null, false)
			{ NameAndIdStyle = PatientNameAndId.Style.FreeText, AllowMoreOptions = true, CanAddSequenceValue = true, StartSequenceChoice = true, SequenceLabel = "Start Sequence", LoginType = ActiveStudy.Login_Type.UsernameAndPassword, Report = true });
			activeStudies.Add(new ActiveStudy(Urls.StaticLogin, Urls.StaticUpload, "SecondOpinion", WildCards.PatientName + WildCards.CaseNumber, WildCards.PatientId + WildCards.CaseNumber, null, false)
				{ SkipEdit = true, LoginType = ActiveStudy.Login_Type.EmailAndCase });

			LogIn.ActiveStudies = activeStudies;
			LogIn.ServerStudiesReceived = activeStudiesJSON != null;
		}

		internal void StartAnonymization()
		{
			anonymizer = new Anonymizer() { WorkerSupportsCancellation = true };
			anonymizer.RunWorkerCompleted += OnAnonymizationCompleted;

			List<Patient> checkedPatients = new List<Patient>();
			// Only patients the user ticked are anonymized.
			foreach (var patient in patients)
				if (patient.IsChecked)
					checkedPatients.Add(patient);

			anonymizationArguments.patients = checkedPatients;

			// Prepare Send and Save arguments.
			if (anonymizationArguments.send || anonymizationArguments.save)
			{
				if (anonymizationArguments.send)
				{
					// The upload URL is that of the study whose display name equals the chosen
					// send reason.
					anonymizationArguments.sendFields.uploadUrl = LogIn.ActiveStudies.FindByDisplayName(anonymizationArguments.sendFields.sendReason).UploadUrl;
				}
				if (anonymizationArguments.save)
				{
					anonymizationArguments.saveFields.newRoot = RequestSaveRoot();

					// Cancelling the folder dialog returns before the worker runs, so the user
					// stays on the current page.
					if (anonymizationArguments.saveFields.newRoot == null)
						return;
				}
			}
			else
				throw new Exception("Neither send or save are selected.");

			// The worker is started before the progress page attaches to it.
			anonymizer.RunWorkerAsync(anonymizationArguments);
			AnonymizationProgress.Start(anonymizer);
			AnonymizationProgress.Show();
		}

		private void OnAnonymizationCompleted(object sender, RunWorkerCompletedEventArgs args)
		{
			if (this.InvokeRequired)
			{
				this.Invoke((Action<object, RunWorkerCompletedEventArgs>)OnAnonymizationCompleted, new object[] { sender, args });
				return;
			}

			AnonymizationProgress.Stop();
			// For example, 4 skipped images and exceptions {"Timeout": 3, "IO error": 1} give "4
			// images Skipped." followed by "(x3) Timeout" and "(x1) IO error" lines.
			string message = anonymizer.skippedImages.Count + " images Skipped.\n";
			foreach (var exception in anonymizer.exceptions)
			{
				message += $"\n(x{exception.Value}) {exception.Key}";
			}
			message += "\n\nWould you like to retry them?";

			// The retry prompt appears only when images were skipped; otherwise the report and
			// cleanup run directly.
			if (anonymizer.skippedImages.Count > 0 &&
				MessageBox.Show(message, "Errors Encountered", MessageBoxButtons.YesNo) == DialogResult.Yes)
			{
				// Retry reuses the same anonymizer and arguments, so the progress page is attached
				// to it again.
				anonymizer.Retry();
				AnonymizationProgress.Start(anonymizer);
			}
			else
			{
				if (anonymizer.report != null && anonymizer.report.Count > 0)
				{
					// The report form gets the save folder only when saving was part of the run.
					Report reportForm = new Report(anonymizer.report, anonymizationArguments.send);
					if (anonymizationArguments.save)
						reportForm.saveFolder = anonymizationArguments.saveFields.newRoot;
					reportForm.Show();
				}

				anonymizer.Dispose();
				// Completes a close that OnFormClosing postponed while this run was busy.
				if (closePending)
				{
					closePending = false;
					Close();
				}
			}
		}
		internal static string RequestSaveRoot()
		{
			FolderBrowserDialog folderBrowserDialog = new FolderBrowserDialog
			{
				ShowNewFolderButton = true,
				Description = "Select a folder to save the anonymized images in."
			};
			if (folderBrowserDialog.ShowDialog() == DialogResult.OK)
			{
				// Returns null when the dialog is cancelled or the chosen path no longer exists;
				// StartAnonymization treats null as an abort.
				if (Directory.Exists(folderBrowserDialog.SelectedPath))
					return folderBrowserDialog.SelectedPath;
				else
					MessageBox.Show("The folder you selected does not exist");
			}
			return null;
		}

		protected override void OnFormClosing(FormClosingEventArgs e)
		{
			this.cancellationTokenSource?.Cancel();

			// A busy anonymizer blocks the close: the form is disabled, cancellation is requested,
			// and OnAnonymizationCompleted closes the form once the worker stops.
			if (this.anonymizer != null && this.anonymizer.IsBusy)
			{
				this.closePending = true;
				e.Cancel = true;

				this.anonymizer.CancelAsync();
				this.Enabled = false;
			}
			else
			{
				// Network resources are released and settings, including the form size, are
				// written only on a close that goes through.
				Internet.Dispose();
				Settings.Default.Save();
			}
			base.OnFormClosing(e);
		}
		#endregion Private Methods

		#region Event Handlers

		private void AboutToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new AboutBox().ShowDialog();
		}
		private void AttributionsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			new Attributions().ShowDialog();
		}
		private void CloseToolStripMenuItem_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		protected override void OnResizeEnd(EventArgs e)
		{
			base.OnResizeEnd(e);
			// Only updates the in-memory setting; it is written to disk in OnFormClosing.
			Settings.Default.FormSize = this.Size;
		}
		private void CheckForUpdatesToolStripMenuItem_Click(object sender, EventArgs e)
		{
			// Runs off the UI thread; true makes an up-to-date result show a message too.
			Task.Run(() =>
			{
				CheckForUpdate(true);
			});
		}

		private void CheckForUpdate(bool notifyIsCurrent = false)
		{
			if (!checkingForUpdates)
			{
				checkingForUpdates = true;
				string version = Internet.CurrentVersion();
				var currentVersion = version?.Split('.');

				// A null reply, or a first part of "fail", is treated as the server being
				// unreachable.
				if (currentVersion == null || currentVersion[0] == "fail")
				{
					MessageBox.Show("Failed to contact the Server.");
				}
				else
				{
					bool update = false;
					var thisVersion = AssemblyVersion.Split('.');
					for (int i = 0; i < currentVersion.Length; i++)
					{
						if (int.Parse(currentVersion[i]) < int.Parse(thisVersion[i]))
						{
							update = false;
							break;
						}
						else if (int.Parse(currentVersion[i]) > int.Parse(thisVersion[i]))
						{
							update = true;
							break;
						}
					}

					if (update)
					{
						Logging.Log($"Update Avaliable\n" +
									$"Server Version: ({string.Join(".", currentVersion)})\n" +
									$"Installed Version: ({string.Join(".", thisVersion)})");

						if (MessageBox.Show("A new version of the EVROLIA DICOM Anonymizer is avaliable." +
									Environment.NewLine +
									"Would you like to download it?", "Update Avaliable",
									MessageBoxButtons.YesNo) == DialogResult.Yes)
						{
							Process.Start(Settings.Default.Website + Urls.AnonymizerDownload);
							// Closes through Invoke because this runs on a worker thread.
							this.Invoke((MethodInvoker)this.Close);
						}
					}
					else if (notifyIsCurrent)
						MessageBox.Show("You are already up to date.");
				}
				// Reset so a later check from the menu can run.
				checkingForUpdates = false;
			}
		}

		private void OpenLogsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Logging.OpenLogFolder();
		}
		private void proxySettingsToolStripMenuItem_Click(object sender, EventArgs e)
		{
			Internet.SetWebProxy();
		}
		#endregion Event Handlers

		#endregion Methods
	}
}
