/*
 * Runs the program's portal code against a PortalServer that each test starts on a free loopback
 * port. That code covers the update check, active studies, logins and uploads. The server serves
 * from portal.json and stores uploads in a temp folder. The constructor points the Website setting
 * at the server, and Dispose stops the server after each test. LogIn wraps LoginWorker and waits
 * for its callback, and AppTests supplies the scan and anonymizer run for the upload test.
 */
using System;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using EvviBex.Classes;
using EvviBex.Classes.Background_Workers;
using EvviBex.Classes.Forms;
using Portal;
using RENTAREX;
using RENTAREX.DataElements;
using Xunit;
using static EvviBex.Classes.Internet;
using static EvviBex.Tests.Dicom;

namespace EvviBex.Tests
{
    /// <summary>
    /// The program's portal jobs against the stand-in in stubs/Portal, on a free port of this machine.
    /// </summary>
    public class PortalTests : IDisposable
    {
        /// <summary>
        /// Path of the knee study on the portal; login/ and upload/ are appended to it.
        /// </summary>
        const string Knee = "mriportal/studies/knee/";
        /// <summary>
        /// Folder where the server stores uploads; the upload test looks for files under it.
        /// </summary>
        readonly string uploads = TempFolder();
        readonly PortalServer portal;

        /// <summary>
        /// Reaches the program's generated settings singleton through reflection; indexing it by
        /// name reads or sets a setting in memory.
        /// </summary>
        static ApplicationSettingsBase Settings => (ApplicationSettingsBase)typeof(MainForm).Assembly.GetType("EvviBex.Properties.Settings").GetProperty("Default").GetValue(null);

        /// <summary>
        /// Binds port 0 so the system picks an unused port, reads that number and releases the
        /// port. The constructor starts the server on it, and the portal-down test uses one as an
        /// address where nothing listens.
        /// </summary>
        static int FreePort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// xUnit creates a new instance for each test, so each test gets its own server and upload
        /// folder.
        /// </summary>
        public PortalTests()
        {
            int port = FreePort();
            portal = new PortalServer(port, uploads, "portal.json");
            portal.Start();
            Settings["Website"] = $"http://127.0.0.1:{port}/";
        }

        public void Dispose() => portal.Dispose();

        static (LoginResult result, ServerSide.PatientInfo[] patients) LogIn(string loginUrl, string username, string password, bool secondOpinion = false, bool research = false)
        {
            LoginResult? result = null;
            ServerSide.PatientInfo[] patients = null;
            // Only the first two callback values, the result and the patients, are kept. The
            // nullable result tells WaitFor when the callback has run.
            new LoginWorker((r, p, u, w) => { result = r; patients = p; }, loginUrl, username, password, secondOpinion, research).RunWorkerAsync();
            ViewerTests.WaitFor(() => result != null);
            return (result.Value, patients);
        }

        [Fact]
        public void Start_UpdateCheckAndActiveStudiesComeFromThePortal()
        {
            using (var form = new MainForm())
            {
                typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });
                // The portal answers the version query with 1.0.0.0.
                Assert.Equal("1.0.0.0", CurrentVersion());
                // The same version as this build: no prompt, so this returns.
                typeof(MainForm).GetMethod("CheckForUpdate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { false });

                // Hands the portal's active studies to the form, as at startup.
                ViewerTests.Call(form, "SaveServerActiveStudies", GetActiveStudies());

                var logIn = (Classes.Custom_Controls.Pages.LogIn)typeof(MainForm).GetField("LogIn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                var studies = ViewerTests.Get<List<ServerSide.ActiveStudy>>(logIn, "ActiveStudies");
                // The three studies in display order, with the knee study first.
                Assert.Equal(new[] { "Knee Cartilage Study", "Research", "SecondOpinion" }, studies.Select(s => s.DisplayName));
                Assert.Contains("Knee Cartilage Study", ViewerTests.Get<System.Windows.Forms.ComboBox>(logIn, "ReasonActiveStudy_ComboBox").Items.Cast<object>());
                ServerSide.ActiveStudy knee = studies[0];
                Assert.Equal(Knee + "upload/", knee.UploadUrl);
                // The portal numbers the knee study's Month 6 visit as 1.
                Assert.Equal(1, knee.Visits["Month 6"]);
                Assert.Equal(Classes.Custom_Controls.PatientNameAndId.Style.DropDown, knee.NameAndIdStyle);
                Assert.True(knee.Report);
            }
        }

        [Fact]
        public void PortalDown_UpdateCheckFails_BuiltInStudiesStillLogInOnceThePortalAnswers()
        {
            // The working address is kept so it can be put back before the login step.
            string website = (string)Settings["Website"];
            // A free port with no server behind it makes every portal request fail.
            Settings["Website"] = $"http://127.0.0.1:{FreePort()}/";
            using (var form = new MainForm())
            {
                typeof(MainForm).GetMethod("MainForm_Load", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { form, EventArgs.Empty });

                // With no answer, the version check returns "fail".
                Assert.Equal("fail", CurrentVersion());
                // Null studies leave the server list marked as not received.
                ViewerTests.Call(form, "SaveServerActiveStudies", new object[] { null });

                var logIn = typeof(MainForm).GetField("LogIn", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form);
                Assert.False(ViewerTests.Get<bool>(logIn, "ServerStudiesReceived"));
                var arguments = (Anonymizer.Arguments)typeof(MainForm).GetField("anonymizationArguments", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                arguments.send = true;
                arguments.ActiveStudy = null;
                // Picks a reason, presses Continue and returns the username label's text, which
                // shows what kind of login the built-in study expects.
                string Continue(string reason)
                {
                    ViewerTests.Get<System.Windows.Forms.RadioButton>(logIn, reason).Checked = true;
                    ViewerTests.Call(logIn, "ReasonContinue_Button_Click", null, EventArgs.Empty);
                    return ViewerTests.Get<System.Windows.Forms.Label>(logIn, "LoginUsername_Label").Text;
                }
                Assert.Equal("Email Address", Continue("ReasonSecondOpinion_RadioButton"));
                Assert.Equal("Username", Continue("ReasonResearch_RadioButton"));

                // Putting the real address back lets the login reach the server again.
                Settings["Website"] = website;
                ViewerTests.PostToThisThread();
                ViewerTests.Get<System.Windows.Forms.TextBox>(logIn, "LoginUsername_TextBox").Text = "researcher";
                ViewerTests.Get<System.Windows.Forms.TextBox>(logIn, "LoginPassword_TextBox").Text = "research-secret";
                ViewerTests.Call(logIn, "LoginContinue_Button_Click", null, EventArgs.Empty);
                // The login runs in the background; the test waits until it sets the active study.
                ViewerTests.WaitFor(() => arguments.ActiveStudy != null);
                Assert.Equal("Research", arguments.ActiveStudy.DisplayName);
            }
        }

        [Fact]
        public void LogIn_AnswersForEachKindOfAccount()
        {
            // Wrong password, an account with no patients, and an unknown second-opinion case each
            // give their own result.
            Assert.Equal(LoginResult.InvalidUsernameOrPassword, LogIn(Knee + "login/", "coordinator", "wrong").result);
            Assert.Equal(LoginResult.NoPatients, LogIn(Knee + "login/", "newcomer", "no-patients").result);
            Assert.Equal(LoginResult.InvalidEmailAddressOrCaseNumber, LogIn(ServerSide.Urls.StaticLogin, "doctor@example.org", "CASE1", secondOpinion: true).result);

            var study = LogIn(Knee + "login/", "coordinator", "knee-secret");
            Assert.Equal(LoginResult.Success, study.result);
            Assert.Equal(new[] { "101", "102" }, study.patients.Select(p => p.Db_Id));
            // ApplyRegex fills %Subject% from the patient's portal data; the second patient's
            // subject is KNEE002.
            Assert.Equal("KNEE002", study.patients[1].ApplyRegex("%Subject%"));

            var research = LogIn(ServerSide.Urls.StaticLogin, "researcher", "research-secret", research: true);
            Assert.Equal(LoginResult.Success, research.result);
            Assert.Equal("RES7", research.patients[0].ApplyRegex("%PatientId%"));
            var arguments = (Anonymizer.Arguments)typeof(MainForm).GetField("anonymizationArguments", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            // After the research login, the shared arguments' sequence starts at 1.
            Assert.Equal(1, arguments.startSequence);
        }

        [Fact]
        public void SendAndSave_UploadsAnonymizedFiles_AndRetriesFailedUploads()
        {
            string root = TempFolder(), output = TempFolder();
            Write(root, "a.dcm", File(Explicit, Image(Explicit, 4, 3)));
            Write(root, "b.dcm", File(Explicit, Image(Explicit, 4, 3)));
            Patient[] patients = AppTests.Scan(root);
            var arguments = new Anonymizer.Arguments
            {
                send = true,
                save = true,
                ActiveStudy = new ServerSide.ActiveStudy(Knee + "login/", Knee + "upload/", "Knee Cartilage Study", "%Subject%", "%SubjectId%", null, false) { Report = true },
                patients = patients.ToList(),
                allowedModalities = new Modalities(),
                newName = "KNEE001",
                newId = "K001",
                sendFields = new Anonymizer.Arguments.SendFields { uploadUrl = Knee + "upload/", Db_Id = "101", visitInd = 1 },
                saveFields = new Anonymizer.Arguments.SaveFields { newRoot = output, originalRoot = root, folderStructure = Anonymizer.Arguments.FolderStructure.Patient_Study_Series },
            };

            // A failed login comes first. The run below must save both files locally yet fail both
            // uploads, leaving no folder 101 under uploads.
            Assert.Equal(LoginResult.InvalidUsernameOrPassword, LogIn(Knee + "login/", "coordinator", "wrong").result);
            Anonymizer anonymizer = AppTests.Run(arguments);
            Assert.Equal(2, anonymizer.skippedImages.Count);
            Assert.Equal(2, anonymizer.report[0].failedUploads);
            Assert.Equal(2, Directory.GetFiles(output, "*.dcm", SearchOption.AllDirectories).Length);
            Assert.False(Directory.Exists(Path.Combine(uploads, "101")));

            Assert.Equal(LoginResult.Success, LogIn(Knee + "login/", "coordinator", "knee-secret").result);
            var done = false;
            anonymizer.RunWorkerCompleted += (s, e) => done = true;
            // Retry resends the skipped images on the same anonymizer; the completion handler is
            // attached first so the end of the retry is seen.
            anonymizer.Retry();
            ViewerTests.WaitFor(() => done);

            Assert.Empty(anonymizer.skippedImages);
            Assert.Equal(0, anonymizer.report[0].failedUploads);
            Assert.Equal(2, anonymizer.report[0].successfullUploads);
            // Uploads are stored by database ID and visit index: folder 101, then visit 1.
            string[] uploaded = Directory.GetFiles(Path.Combine(uploads, "101", "visit 1"));
            Assert.Equal(2, uploaded.Length);
            DICOM_File.Parse(uploaded[0], out DataSet set, out _);
            // The uploaded copy carries the new name and ID given in the arguments.
            Assert.Equal("KNEE001", (set[Tag.Identifier.PatientsName] as ValueDataElement).GetString());
            Assert.Equal("K001", (set[Tag.Identifier.PatientID] as ValueDataElement).GetString());
        }
    }
}
