/*
 * Lets the user choose a reason for sending images, then checks login credentials and passes the
 * server's patients onward. Show decides whether the reason page can open, based on the fetched
 * study list. The reason page's Continue writes a reason string into MainForm's static
 * anonymization arguments through ShowLoginScreen. The login page's Continue starts a LoginWorker,
 * whose callback LoginResult caches the credentials on success and calls PostLogin. That one
 * sendReason string links the steps: each later step looks the study up by it and uses it as the
 * credential cache key.
 */
using RENTAREX.Extensions;
using static EvviBex.Classes.ServerSide;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using static EvviBex.Classes.Internet;

namespace EvviBex.Classes.Custom_Controls.Pages
{
    /// <summary>
    /// Page with two panels stacked inside Base. Reason_Panel picks why images are sent and
    /// Login_Panel takes the credentials. Switching pages is only a matter of which panel is
    /// brought to the front.
    /// </summary>
    public class LogIn : UserControl
    {
        /// <summary>
        /// Not assigned in this class. The reason page's Back button invokes it directly.
        /// </summary>
        internal System.Action OnBackButtonClicked;
        /// <summary>
        /// Not assigned here. Show reads its count, Continue checks combo text against it, and the
        /// login steps search it by sendReason through FindByDisplayName.
        /// </summary>
        internal List<ActiveStudy> ActiveStudies;
        /// <summary>
        /// Combined with a non-empty ActiveStudies, this decides whether Show prompts for a refetch
        /// and whether the active-study option is enabled.
        /// </summary>
        internal bool ServerStudiesReceived;
        /// <summary>
        /// Used only to save a study list that was fetched again.
        /// </summary>
        internal Classes.Forms.MainForm mainForm;
        /// <summary>
        /// Kept after the run ends, so a later click can test IsBusy and LoginResult can read its
        /// exception.
        /// </summary>
        private LoginWorker loginWorker;
        /// <summary>
        /// Keyed by send reason, which is either a SendType name or a study DisplayName. The value
        /// is the username and password pair. Entries are written only after a successful login and
        /// are removed only by ClearCache.
        /// </summary>
        private Dictionary<string, KeyValuePair<string, string>> cachedProfiles = new Dictionary<string, KeyValuePair<string, string>>();

        /// <summary>
        /// Called only on a Success result, with the server's patients and the study found for the
        /// current reason.
        /// </summary>
        public System.Action<PatientInfo[], ActiveStudy> PostLogin;
        /// <summary>
        /// Written on the UI thread and read inside the dismissal callback's Invoke, so every read
        /// and write happens on the UI thread.
        /// </summary>
        private bool _mouseOverWarning;

        private IContainer components;
        private Panel Reason_Panel;
        private GroupBox Reason_GroupBox;
        private RadioButton ReasonSecondOpinion_RadioButton;
        private RadioButton ReasonActiveStudy_RadioButton;
        private Label ReasonActiveStudyTitle_Label;
        private ComboBox ReasonActiveStudy_ComboBox;
        private RadioButton ReasonResearch_RadioButton;
        private Button ReasonBack_Button;
        private Button ReasonContinue_Button;
        private Panel Login_Panel;
        private RichTextBox LoginInfo_RichTextBox;
        private Label LoginUsername_Label;
        private TextBox LoginUsername_TextBox;
        private Label LoginPassword_Label;
        private TextBox LoginPassword_TextBox;
        private Button LoginBack_Button;
        private Button LoginContinue_Button;
        private LinkLabel ShortWarning_LinkLabel;
        private Label WarningDetails_Label;
        private Panel Base;

        public LogIn() { InitializeComponent(); }

        /// <summary>
        /// Because this is declared with new, it hides Control.Show. A call made through a Control
        /// or UserControl reference runs the base Show and skips this check.
        /// </summary>
        public new void Show() {
            void ShowSendReasonPage() {
                // For example, ServerStudiesReceived true with zero studies leaves the option
                // disabled, even when the user answered No.
                ReasonActiveStudy_RadioButton.Enabled = (ServerStudiesReceived && ActiveStudies.Count > 0);
                // Index 0 is the "-- Select Study --" placeholder, so every time the page opens
                // the choice starts unselected.
                ReasonActiveStudy_ComboBox.SelectedIndex = 0;
                // Puts the reason panel above the login panel inside Base. The next line raises
                // the whole control among its parent's children.
                Reason_Panel.BringToFront();
                BringToFront();
            }

            // On Yes the studies are fetched and saved again, then Show re-enters and checks the
            // list once more. No opens the page with the study option disabled. Cancel leaves the
            // page hidden.
            if (!ServerStudiesReceived || ActiveStudies.Count == 0) {
                switch (MessageBox.Show("No active studies were found on startup.\n\nWould you like to try again?.", "No Active Studies Found", MessageBoxButtons.YesNoCancel)) {
                    case DialogResult.Yes:
                        UseWaitCursor = true;
                        // The fetch is called directly on the UI thread, so nothing further
                        // happens until it returns.
                        string json = GetActiveStudies();
                        UseWaitCursor = false;
                        RequestServerActiveStudies(json);
                        return;
                    case DialogResult.No:
                        ShowSendReasonPage();
                        return;
                    default: return;
                }
            } else {
                ShowSendReasonPage();
            }
        }
        /// <summary>
        /// Re-entering Show means an empty result brings the prompt back, until the user answers No
        /// or Cancel.
        /// </summary>
        private void RequestServerActiveStudies(string activeStudiesJson) {
            // Whatever this save changes is what the re-entered Show checks next.
            mainForm.SaveServerActiveStudies(activeStudiesJson);
            UseWaitCursor = false;
            Show();
        }

        /// <summary>
        /// After this, every reason opens with empty login fields until a new login succeeds.
        /// </summary>
        internal void ClearCache() {
            cachedProfiles.Clear();
        }

        /// <summary>
        /// The placeholder always goes in first, so a study never sits at index 0. A null list
        /// leaves only the placeholder.
        /// </summary>
        internal void AddStudies(List<ActiveStudy> activeStudies) {
            // Clearing first makes a repeated call replace the list rather than append to it.
            ReasonActiveStudy_ComboBox.Items.Clear();
            ReasonActiveStudy_ComboBox.Items.Add("-- Select Study --");
            if (activeStudies != null)
                foreach(var activeStudy in activeStudies)
                    ReasonActiveStudy_ComboBox.Items.Add(activeStudy.DisplayName);
        }

        /// <summary>
        /// CheckedChanged fires both when the button is selected and when it is cleared. The label
        /// and combo therefore follow Checked in both directions.
        /// </summary>
        private void ReasonActiveStudy_RadioButton_CheckedChanged(object sender, System.EventArgs e) {
            var control = sender as RadioButton;
            var enabled = control.Checked;

            ReasonActiveStudyTitle_Label.Enabled = enabled;
            ReasonActiveStudy_ComboBox.Enabled = enabled;
            // A null patient list counts as zero checked patients, which keeps the warning hidden.
            UpdateWarning(Classes.Forms.MainForm.patients == null ? 0 : Classes.Forms.MainForm.patients.PatientsChecked());

        }

        /// <summary>
        /// Wired only to the case-presentation button. Research has no handler of its own, but
        /// choosing it clears one of the other two buttons, and that button's handler recalculates
        /// the warning.
        /// </summary>
        private void DestinationChoice_RadioButton_CheckedChanged(object sender, System.EventArgs e) {
            UpdateWarning(Classes.Forms.MainForm.patients == null ? 0 : Classes.Forms.MainForm.patients.PatientsChecked());
        }

        /// <summary>
        /// The warning shows only for an active study or a case presentation with two or more
        /// checked patients. Research never warns, and one checked patient never warns.
        /// </summary>
        public void UpdateWarning(int patientsChecked) {
            // Example: an active study with 3 checked patients shows the link, Research with 3
            // hides it, and an active study with 1 hides it.
            ShortWarning_LinkLabel.Visible = (
                ( ReasonActiveStudy_RadioButton.Checked || ReasonSecondOpinion_RadioButton.Checked ) && patientsChecked > 1
            );
        }

        /// <summary>
        /// Two reasons pass a SendType name and the active-study reason passes the chosen study's
        /// DisplayName. ShowLoginScreen stores whichever string it receives.
        /// </summary>
        private void ReasonContinue_Button_Click(object sender, EventArgs e) {
            if (ReasonSecondOpinion_RadioButton.Checked) {
                ShowLoginScreen(SendType.SecondOpinion.ToString());
            } else if (ReasonActiveStudy_RadioButton.Checked) {
                // With the DropDownList style, Text is the selected item's text, or empty when
                // nothing is selected.
                var selectedStudy = ReasonActiveStudy_ComboBox.Text;

                var foundActiveStudy = false;
                // The loop stops at the first DisplayName match. The placeholder text is rejected
                // because it is not in ActiveStudies.
                for (int i = 0; i < ActiveStudies.Count && !foundActiveStudy; i++)
                    foundActiveStudy = selectedStudy == ActiveStudies[i].DisplayName;

                if (selectedStudy == "" || !foundActiveStudy) {
                    MessageBox.Show("Please select an active study from the drop down.");
                    return;
                }
                ShowLoginScreen(selectedStudy);
            } else if (ReasonResearch_RadioButton.Checked) {
                ShowLoginScreen(SendType.Research.ToString());
            } else {
                // Reached only when none of the three buttons is checked.
                MessageBox.Show("Invalid Selection");
            }
        }
        private void ReasonBack_Button_Click(object sender, EventArgs e) => OnBackButtonClicked();

        /// <summary>
        /// loginReason is stored in sendFields.sendReason. Later steps read it back to find the
        /// study and to use as the cache key, so the same string must be used everywhere.
        /// </summary>
        private void ShowLoginScreen(string loginReason) {
            // Written first so that the later lookup here, LoginContinue and LoginResult all see
            // this reason.
            Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason = loginReason;

            // For the two non-study reasons, the lookup key is a SendType name rather than a study
            // DisplayName.
            var activeStudy = ActiveStudies.FindByDisplayName(loginReason);

            LoginContinue_Button.Text = activeStudy != null && activeStudy.SkipEdit ? "Anonymize" : "Continue";

            // Reopening the same reason refills the fields from the last successful login for that
            // reason.
            var hasCachedProfile = cachedProfiles.ContainsKey(loginReason);
            // Example: a successful Research login followed by Back and Continue on Research
            // refills both fields. Switching to a study with no cached entry empties them.
            LoginUsername_TextBox.Text = hasCachedProfile ? cachedProfiles[loginReason].Key : "";
            LoginPassword_TextBox.Text = hasCachedProfile ? cachedProfiles[loginReason].Value : "";

            // The switch has no default. A login type outside these three keeps the labels and
            // masking left by the previous reason.
            switch (activeStudy.LoginType) {
                case ActiveStudy.Login_Type.eCRF_UsernameAndPassword:
                    LoginUsername_Label.Text = "eCRF Username";
                    LoginPassword_Label.Text = "eCRF Password";
                    LoginPassword_TextBox.UseSystemPasswordChar = true;
                    LoginInfo_RichTextBox.Text = "Enter your username and password for the " + loginReason + " study eCRF.";
                    break;
                case ActiveStudy.Login_Type.UsernameAndPassword:
                    LoginUsername_Label.Text = "Username";
                    LoginPassword_Label.Text = "Password";
                    LoginPassword_TextBox.UseSystemPasswordChar = true;
                    LoginInfo_RichTextBox.Text = "Enter the username and password supplied to you by Brightfield Imaging Group. If you do not have a username and password, please contact Brightfield Imaging Group.";
                    break;
                case ActiveStudy.Login_Type.EmailAndCase:
                    LoginUsername_Label.Text = "Email Address";
                    LoginPassword_Label.Text = "Case Number";
                    // The case number is shown unmasked, unlike the two password types.
                    LoginPassword_TextBox.UseSystemPasswordChar = false;
                    LoginInfo_RichTextBox.Text = "Enter your email address and the case number supplied to you via email when you submitted your case information. If you do not have a case number, you must first submit information about the case on the Brightfield Imaging Group website (https://www.brightfield.example/).";
                    break;
            }

            // A study with SkipEdit gets a caption built from the anonymize flags. Any other
            // reason gets the plain login caption.
            if (activeStudy.SkipEdit) {
                var send = Classes.Forms.MainForm.anonymizationArguments.send;
                var save = Classes.Forms.MainForm.anonymizationArguments.save;

                // The caption follows the send and save flags. If neither is set, this throws
                // instead of showing the page.
                if (send && save)
                    LoginContinue_Button.Text = "Anonymize, Upload and Save";
                else if (save)
                    LoginContinue_Button.Text = "Anonymize and Save";
                else if (send)
                    LoginContinue_Button.Text = "Anonymize and Upload";
                else
                    throw new Exception("The program was not told to upload or save the anonymized file.");
            } else {
                LoginContinue_Button.Text = "Log In";
            }

            // Only the panel order changes; both panels stay in Base.
            Login_Panel.BringToFront();
        }

        private void LoginContinue_Button_Click(object sender, System.EventArgs e) {
            var username = LoginUsername_TextBox.Text;
            var password = LoginPassword_TextBox.Text;

            // Both fields are required; an empty one stops the login before any worker starts.
            if (username.Length == 0 || password.Length == 0) {
                MessageBox.Show("You must fill in the login fields");
                return;
            }

            // Only one LoginWorker runs at a time. Clicks while it is busy are ignored.
            if (loginWorker == null || !loginWorker.IsBusy) {
                // The wait cursor is turned off again at the end of LoginResult.
                UseWaitCursor = true;

                // Looked up by the stored reason, not by the combo text, so the study matches what
                // ShowLoginScreen set up.
                var activeStudy = ActiveStudies.FindByDisplayName(Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason);

                var loginUrl = activeStudy.LoginUrl;
                // The two flags tell the worker whether the reason is SecondOpinion or Research.
                loginWorker = new LoginWorker(LoginResult, loginUrl, username, password,
                    Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason == SendType.SecondOpinion.ToString(),
                    Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason == SendType.Research.ToString()
                );
                // The worker reports back by calling LoginResult, which it received in its
                // constructor.
                loginWorker.RunWorkerAsync();
            }
        }

        /// <summary>
        /// The result can arrive off the UI thread. In that case it is re-sent through Invoke and
        /// handled on the UI thread.
        /// </summary>
        private void LoginResult(LoginResult loginResult, PatientInfo[] serverPatients, string username, string password) {
            // When this runs on the UI thread, InvokeRequired is false and the result is handled
            // here directly.
            if (!InvokeRequired) {
                switch (loginResult) {
                    case Internet.LoginResult.Success:
                        // The pair is cached under the current reason only on Success, so a
                        // rejected login never replaces a working one.
                        cachedProfiles[ Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason ] = new KeyValuePair<string, string>( username, password );
                        // The same reason-string lookup as in ShowLoginScreen. Its result is
                        // handed to PostLogin.
                        var activeStudy = ActiveStudies.FindByDisplayName(Classes.Forms.MainForm.anonymizationArguments.sendFields.sendReason);
                        if (activeStudy.LoginType == ActiveStudy.Login_Type.EmailAndCase) {
                            foreach (var patient in serverPatients) {
                                // For email-and-case logins the password field holds the case
                                // number, which is attached to every returned patient as
                                // %CaseNumber%.
                                patient.Patterns.Add(WildCards.CaseNumber, password);
                            }
                        }
                        // Runs after case numbers are attached, so the receiver gets patients that
                        // already carry them.
                        PostLogin( serverPatients, activeStudy );
                        break;
                    // None of the failure results cache anything, and the fields keep their text
                    // so the user can correct it.
                    case Internet.LoginResult.NoPatients: MessageBox.Show("There are no patients associated with your credentials."); break;
                    case Internet.LoginResult.NoCase: MessageBox.Show("We could not find a case associated with the credentials provided. If a case has not been created, please go to our website (https://www.brightfield.example/) to setup a case."); break;
                    case Internet.LoginResult.InvalidEmailAddressOrCaseNumber: MessageBox.Show("The Email Address or Case Number is Incorrect"); break;
                    case Internet.LoginResult.InvalidUsernameOrPassword: MessageBox.Show("The Username or Password is Incorrect"); break;
                    case Internet.LoginResult.Exception:
                        // Yes retries with whatever is still in the two fields.
                        if(MessageBox.Show($"{loginWorker.exception?.Message}\n\nTry Again?", "Login Exception", MessageBoxButtons.YesNo) == DialogResult.Yes) {
                            // The click handler ignores both arguments, so passing nulls is enough
                            // to repeat the field checks and the worker start.
                            LoginContinue_Button_Click(null, null);
                        }
                        break;
                    // A result with no matching case throws here, before the wait cursor is reset.
                    default: throw new Exception("Error: Unknown Login Result");
                }
                UseWaitCursor = false;
            } else {
                // Invoke blocks the calling thread until the re-entered call has finished on the
                // UI thread.
                Invoke((MethodInvoker)delegate { LoginResult(loginResult, serverPatients, username, password); });
            }
        }

        /// <summary>
        /// The clicked link text is passed to Process.Start, which opens it with the default
        /// handler.
        /// </summary>
        private void LoginInfo_RichTextBox_LinkClicked(object sender, LinkClickedEventArgs e) => System.Diagnostics.Process.Start(e.LinkText);

        private void LoginBack_Button_Click(object sender, EventArgs e) {
            // Only the panels swap. The fields and the stored sendReason stay as they were until
            // the next Continue.
            Reason_Panel.BringToFront();
        }

        private void EnableDetailedWarning(object sender, LinkLabelLinkClickedEventArgs e) {
            // The link click shares the hover path, so a click and a hover both open the details
            // label.
            ShowDetailedWarning(sender, e);
        }

        /// <summary>
        /// Wired to the link's click and the details label's MouseEnter.
        /// </summary>
        private void ShowDetailedWarning(object sender, EventArgs e) {
            // Set while the pointer is on the details or the link has been clicked. Leaving either
            // control clears it.
            _mouseOverWarning = true;
            WarningDetails_Label.Visible = true;
            WarningDetails_Label.BringToFront();
        }

        /// <summary>
        /// The details label closes only if the pointer has not re-entered within 500 ms. For
        /// example, moving from the link onto the label in under 500 ms keeps it open.
        /// </summary>
        private void DelayDetailedWarningDismissal(object sender, EventArgs e) {
            // The flag is cleared first, so only a re-entry before the delay ends can keep the
            // label open.
            _mouseOverWarning = false;

            //Create a background thread that sleeps for 500ms, then dismisses the details.
            // This allows the user to click on the details window without the window disappearing
            Action worker = new Action(() => System.Threading.Thread.Sleep(500));
            // Each MouseLeave starts its own delay, and each delay checks the flag when it ends.
            // Example: leave the link at 0 ms, enter the label at 200 ms, leave it at 900 ms; the
            // first check at 500 ms keeps the label open and the second at 1400 ms hides it.
            AsyncCallback callback = ar =>
            {
                // The callback runs on a pool thread, so the label is changed through Invoke.
                Invoke((MethodInvoker)delegate{
                    if (!_mouseOverWarning)
                        WarningDetails_Label.Visible = false;
                });
                // EndInvoke completes the asynchronous call started by BeginInvoke below.
                worker.EndInvoke(ar);
            };
            // Delegate BeginInvoke queues the sleep on a thread-pool thread and returns at once,
            // so the UI thread is never blocked.
            worker.BeginInvoke(callback, null);
        }

        /// <summary>
        /// Only components is disposed here. The child controls are disposed through the base
        /// class, as members of Controls.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing && (components != null)) {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds both panels and their child controls inside Base. Reason_Panel is added to Base
        /// first, so it starts on top. The combo gets its placeholder here, so SelectedIndex 0 is
        /// valid in Show even before AddStudies runs. LinkArea(40, 13) makes only the trailing
        /// "(see details)" part of the warning text clickable.
        /// </summary>
        private void InitializeComponent() {
            var resources = new ComponentResourceManager(typeof(LogIn));
            this.Reason_Panel = new Panel();
            this.ShortWarning_LinkLabel = new LinkLabel();
            this.Reason_GroupBox = new GroupBox();
            this.ReasonSecondOpinion_RadioButton = new RadioButton();
            this.ReasonActiveStudy_RadioButton = new RadioButton();
            this.ReasonActiveStudyTitle_Label = new Label();
            this.ReasonActiveStudy_ComboBox = new ComboBox();
            this.ReasonResearch_RadioButton = new RadioButton();
            this.ReasonBack_Button = new Button();
            this.ReasonContinue_Button = new Button();
            this.WarningDetails_Label = new Label();
            this.Login_Panel = new Panel();
            this.LoginInfo_RichTextBox = new RichTextBox();
            this.LoginUsername_Label = new Label();
            this.LoginUsername_TextBox = new TextBox();
            this.LoginPassword_Label = new Label();
            this.LoginPassword_TextBox = new TextBox();
            this.LoginBack_Button = new Button();
            this.LoginContinue_Button = new Button();
            this.Base = new Panel();
            this.Reason_Panel.SuspendLayout();
            this.Reason_GroupBox.SuspendLayout();
            this.Login_Panel.SuspendLayout();
            this.Base.SuspendLayout();
            this.SuspendLayout();
            //
            // Reason_Panel
            //
            this.Reason_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Reason_Panel.Controls.Add(this.ShortWarning_LinkLabel);
            this.Reason_Panel.Controls.Add(this.Reason_GroupBox);
            this.Reason_Panel.Controls.Add(this.ReasonBack_Button);
            this.Reason_Panel.Controls.Add(this.ReasonContinue_Button);
            this.Reason_Panel.Controls.Add(this.WarningDetails_Label);
            this.Reason_Panel.Location = new Point(0, 0);
            this.Reason_Panel.Margin = new Padding(0);
            this.Reason_Panel.Name = "Reason_Panel";
            this.Reason_Panel.Size = new Size(553, 219);
            this.Reason_Panel.TabIndex = 12;
            //
            // ShortWarning_LinkLabel
            //
            this.ShortWarning_LinkLabel.AutoSize = true;
            this.ShortWarning_LinkLabel.Font = new Font("Microsoft Sans Serif", 9.75F);
            this.ShortWarning_LinkLabel.ForeColor = Color.FromArgb(220, 0, 0);
            this.ShortWarning_LinkLabel.LinkArea = new LinkArea(40, 13);
            this.ShortWarning_LinkLabel.LinkColor = Color.Blue;
            this.ShortWarning_LinkLabel.Location = new Point(11, 6);
            this.ShortWarning_LinkLabel.Name = "ShortWarning_LinkLabel";
            this.ShortWarning_LinkLabel.Size = new Size(312, 20);
            this.ShortWarning_LinkLabel.TabIndex = 5;
            this.ShortWarning_LinkLabel.TabStop = true;
            this.ShortWarning_LinkLabel.Text = "Warning: Multiple patients are selected (see details)";
            this.ShortWarning_LinkLabel.UseCompatibleTextRendering = true;
            this.ShortWarning_LinkLabel.LinkClicked += new LinkLabelLinkClickedEventHandler(this.EnableDetailedWarning);
            this.ShortWarning_LinkLabel.MouseLeave += new EventHandler(this.DelayDetailedWarningDismissal);
            //
            // Reason_GroupBox
            //
            this.Reason_GroupBox.Anchor = AnchorStyles.Top;
            this.Reason_GroupBox.Controls.Add(this.ReasonSecondOpinion_RadioButton);
            this.Reason_GroupBox.Controls.Add(this.ReasonActiveStudy_RadioButton);
            this.Reason_GroupBox.Controls.Add(this.ReasonActiveStudyTitle_Label);
            this.Reason_GroupBox.Controls.Add(this.ReasonActiveStudy_ComboBox);
            this.Reason_GroupBox.Controls.Add(this.ReasonResearch_RadioButton);
            this.Reason_GroupBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Reason_GroupBox.Location = new Point(7, 27);
            this.Reason_GroupBox.Margin = new Padding(1);
            this.Reason_GroupBox.Name = "Reason_GroupBox";
            this.Reason_GroupBox.Padding = new Padding(1);
            this.Reason_GroupBox.Size = new Size(536, 155);
            this.Reason_GroupBox.TabIndex = 29;
            this.Reason_GroupBox.TabStop = false;
            this.Reason_GroupBox.Text = "For which reason are you sending images to Brightfield Imaging Group?";
            //
            // ReasonSecondOpinion_RadioButton
            //
            this.ReasonSecondOpinion_RadioButton.Anchor = AnchorStyles.Top;
            this.ReasonSecondOpinion_RadioButton.AutoSize = true;
            this.ReasonSecondOpinion_RadioButton.Checked = true;
            this.ReasonSecondOpinion_RadioButton.Cursor = Cursors.Default;
            this.ReasonSecondOpinion_RadioButton.Location = new Point(49, 27);
            this.ReasonSecondOpinion_RadioButton.Margin = new Padding(1);
            this.ReasonSecondOpinion_RadioButton.Name = "ReasonSecondOpinion_RadioButton";
            this.ReasonSecondOpinion_RadioButton.Size = new Size(485, 24);
            this.ReasonSecondOpinion_RadioButton.TabIndex = 0;
            this.ReasonSecondOpinion_RadioButton.TabStop = true;
            this.ReasonSecondOpinion_RadioButton.Text = "Uploading images for a Feature Case or other Case Presentation";
            this.ReasonSecondOpinion_RadioButton.UseVisualStyleBackColor = true;
            this.ReasonSecondOpinion_RadioButton.CheckedChanged += new EventHandler(this.DestinationChoice_RadioButton_CheckedChanged);
            //
            // ReasonActiveStudy_RadioButton
            //
            this.ReasonActiveStudy_RadioButton.Anchor = AnchorStyles.Top;
            this.ReasonActiveStudy_RadioButton.AutoSize = true;
            this.ReasonActiveStudy_RadioButton.Cursor = Cursors.Default;
            this.ReasonActiveStudy_RadioButton.Location = new Point(49, 53);
            this.ReasonActiveStudy_RadioButton.Margin = new Padding(1);
            this.ReasonActiveStudy_RadioButton.Name = "ReasonActiveStudy_RadioButton";
            this.ReasonActiveStudy_RadioButton.Size = new Size(352, 24);
            this.ReasonActiveStudy_RadioButton.TabIndex = 1;
            this.ReasonActiveStudy_RadioButton.Text = "Uploading images for an active research study";
            this.ReasonActiveStudy_RadioButton.UseVisualStyleBackColor = true;
            this.ReasonActiveStudy_RadioButton.CheckedChanged += new EventHandler(this.ReasonActiveStudy_RadioButton_CheckedChanged);
            //
            // ReasonActiveStudyTitle_Label
            //
            this.ReasonActiveStudyTitle_Label.Anchor = AnchorStyles.Top;
            this.ReasonActiveStudyTitle_Label.AutoSize = true;
            this.ReasonActiveStudyTitle_Label.Enabled = false;
            this.ReasonActiveStudyTitle_Label.Location = new Point(58, 73);
            this.ReasonActiveStudyTitle_Label.Margin = new Padding(1, 0, 1, 0);
            this.ReasonActiveStudyTitle_Label.Name = "ReasonActiveStudyTitle_Label";
            this.ReasonActiveStudyTitle_Label.Size = new Size(324, 20);
            this.ReasonActiveStudyTitle_Label.TabIndex = 4;
            this.ReasonActiveStudyTitle_Label.Text = "Select the research study from the list below:";
            //
            // ReasonActiveStudy_ComboBox
            //
            this.ReasonActiveStudy_ComboBox.Anchor = AnchorStyles.Top;
            this.ReasonActiveStudy_ComboBox.BackColor = SystemColors.ControlLightLight;
            this.ReasonActiveStudy_ComboBox.Cursor = Cursors.Default;
            this.ReasonActiveStudy_ComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
            this.ReasonActiveStudy_ComboBox.Enabled = false;
            this.ReasonActiveStudy_ComboBox.FlatStyle = FlatStyle.Popup;
            this.ReasonActiveStudy_ComboBox.ForeColor = SystemColors.WindowText;
            this.ReasonActiveStudy_ComboBox.FormattingEnabled = true;
            this.ReasonActiveStudy_ComboBox.Items.AddRange(new object[] {
            "-- Select Study --"});
            this.ReasonActiveStudy_ComboBox.Location = new Point(62, 94);
            this.ReasonActiveStudy_ComboBox.Margin = new Padding(1);
            this.ReasonActiveStudy_ComboBox.Name = "ReasonActiveStudy_ComboBox";
            this.ReasonActiveStudy_ComboBox.Size = new Size(320, 28);
            this.ReasonActiveStudy_ComboBox.TabIndex = 3;
            //
            // ReasonResearch_RadioButton
            //
            this.ReasonResearch_RadioButton.Anchor = AnchorStyles.Top;
            this.ReasonResearch_RadioButton.AutoSize = true;
            this.ReasonResearch_RadioButton.Cursor = Cursors.Default;
            this.ReasonResearch_RadioButton.Location = new Point(49, 128);
            this.ReasonResearch_RadioButton.Margin = new Padding(1);
            this.ReasonResearch_RadioButton.Name = "ReasonResearch_RadioButton";
            this.ReasonResearch_RadioButton.Size = new Size(372, 24);
            this.ReasonResearch_RadioButton.TabIndex = 2;
            this.ReasonResearch_RadioButton.Text = "For a research collaboration or a scoring exercise";
            this.ReasonResearch_RadioButton.UseVisualStyleBackColor = true;
            //
            // ReasonBack_Button
            //
            this.ReasonBack_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.ReasonBack_Button.Cursor = Cursors.Default;
            this.ReasonBack_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ReasonBack_Button.Location = new Point(2, 185);
            this.ReasonBack_Button.Margin = new Padding(2);
            this.ReasonBack_Button.Name = "ReasonBack_Button";
            this.ReasonBack_Button.Size = new Size(100, 32);
            this.ReasonBack_Button.TabIndex = 28;
            this.ReasonBack_Button.Text = "Back";
            this.ReasonBack_Button.UseVisualStyleBackColor = true;
            this.ReasonBack_Button.Click += new EventHandler(this.ReasonBack_Button_Click);
            //
            // ReasonContinue_Button
            //
            this.ReasonContinue_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.ReasonContinue_Button.Cursor = Cursors.Default;
            this.ReasonContinue_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.ReasonContinue_Button.Location = new Point(451, 185);
            this.ReasonContinue_Button.Margin = new Padding(2);
            this.ReasonContinue_Button.Name = "ReasonContinue_Button";
            this.ReasonContinue_Button.Size = new Size(100, 32);
            this.ReasonContinue_Button.TabIndex = 19;
            this.ReasonContinue_Button.Text = "Continue";
            this.ReasonContinue_Button.UseVisualStyleBackColor = true;
            this.ReasonContinue_Button.Click += new EventHandler(this.ReasonContinue_Button_Click);
            //
            // WarningDetails_Label
            //
            this.WarningDetails_Label.AutoSize = true;
            this.WarningDetails_Label.BackColor = SystemColors.ControlLightLight;
            this.WarningDetails_Label.BorderStyle = BorderStyle.FixedSingle;
            this.WarningDetails_Label.Font = new Font("Microsoft Sans Serif", 9.75F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.WarningDetails_Label.Location = new Point(69, 30);
            this.WarningDetails_Label.Name = "WarningDetails_Label";
            this.WarningDetails_Label.Padding = new Padding(5);
            this.WarningDetails_Label.Size = new Size(379, 92);
            this.WarningDetails_Label.TabIndex = 5;
            this.WarningDetails_Label.Text = resources.GetString("WarningDetails_Label.Text");
            this.WarningDetails_Label.Visible = false;
            this.WarningDetails_Label.MouseEnter += new EventHandler(this.ShowDetailedWarning);
            this.WarningDetails_Label.MouseLeave += new EventHandler(this.DelayDetailedWarningDismissal);
            //
            // Login_Panel
            //
            this.Login_Panel.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.Login_Panel.Controls.Add(this.LoginInfo_RichTextBox);
            this.Login_Panel.Controls.Add(this.LoginUsername_Label);
            this.Login_Panel.Controls.Add(this.LoginUsername_TextBox);
            this.Login_Panel.Controls.Add(this.LoginPassword_Label);
            this.Login_Panel.Controls.Add(this.LoginPassword_TextBox);
            this.Login_Panel.Controls.Add(this.LoginBack_Button);
            this.Login_Panel.Controls.Add(this.LoginContinue_Button);
            this.Login_Panel.Location = new Point(0, 2);
            this.Login_Panel.Margin = new Padding(0);
            this.Login_Panel.Name = "Login_Panel";
            this.Login_Panel.Size = new Size(553, 215);
            this.Login_Panel.TabIndex = 13;
            //
            // LoginInfo_RichTextBox
            //
            this.LoginInfo_RichTextBox.Anchor = AnchorStyles.Top;
            this.LoginInfo_RichTextBox.BackColor = SystemColors.Control;
            this.LoginInfo_RichTextBox.BorderStyle = BorderStyle.None;
            this.LoginInfo_RichTextBox.Cursor = Cursors.Default;
            this.LoginInfo_RichTextBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginInfo_RichTextBox.Location = new Point(7, 0);
            this.LoginInfo_RichTextBox.Margin = new Padding(2);
            this.LoginInfo_RichTextBox.Name = "LoginInfo_RichTextBox";
            this.LoginInfo_RichTextBox.ReadOnly = true;
            this.LoginInfo_RichTextBox.ScrollBars = RichTextBoxScrollBars.Vertical;
            this.LoginInfo_RichTextBox.Size = new Size(536, 81);
            this.LoginInfo_RichTextBox.TabIndex = 33;
            this.LoginInfo_RichTextBox.Text = resources.GetString("LoginInfo_RichTextBox.Text");
            this.LoginInfo_RichTextBox.LinkClicked += new LinkClickedEventHandler(this.LoginInfo_RichTextBox_LinkClicked);
            //
            // LoginUsername_Label
            //
            this.LoginUsername_Label.Anchor = AnchorStyles.Top;
            this.LoginUsername_Label.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginUsername_Label.Location = new Point(3, 100);
            this.LoginUsername_Label.Margin = new Padding(2, 0, 2, 0);
            this.LoginUsername_Label.Name = "LoginUsername_Label";
            this.LoginUsername_Label.Size = new Size(159, 20);
            this.LoginUsername_Label.TabIndex = 2;
            this.LoginUsername_Label.Text = "eCRF User Name";
            this.LoginUsername_Label.TextAlign = ContentAlignment.MiddleRight;
            //
            // LoginUsername_TextBox
            //
            this.LoginUsername_TextBox.Anchor = AnchorStyles.Top;
            this.LoginUsername_TextBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginUsername_TextBox.Location = new Point(169, 98);
            this.LoginUsername_TextBox.Margin = new Padding(2);
            this.LoginUsername_TextBox.Name = "LoginUsername_TextBox";
            this.LoginUsername_TextBox.Size = new Size(313, 26);
            this.LoginUsername_TextBox.TabIndex = 0;
            //
            // LoginPassword_Label
            //
            this.LoginPassword_Label.Anchor = AnchorStyles.Top;
            this.LoginPassword_Label.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginPassword_Label.Location = new Point(3, 132);
            this.LoginPassword_Label.Margin = new Padding(2, 0, 2, 0);
            this.LoginPassword_Label.Name = "LoginPassword_Label";
            this.LoginPassword_Label.Size = new Size(159, 20);
            this.LoginPassword_Label.TabIndex = 3;
            this.LoginPassword_Label.Text = "eCRF Password";
            this.LoginPassword_Label.TextAlign = ContentAlignment.MiddleRight;
            //
            // LoginPassword_TextBox
            //
            this.LoginPassword_TextBox.Anchor = AnchorStyles.Top;
            this.LoginPassword_TextBox.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginPassword_TextBox.Location = new Point(169, 130);
            this.LoginPassword_TextBox.Margin = new Padding(2);
            this.LoginPassword_TextBox.Name = "LoginPassword_TextBox";
            this.LoginPassword_TextBox.Size = new Size(313, 26);
            this.LoginPassword_TextBox.TabIndex = 1;
            this.LoginPassword_TextBox.UseSystemPasswordChar = true;
            //
            // LoginBack_Button
            //
            this.LoginBack_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.LoginBack_Button.Cursor = Cursors.Hand;
            this.LoginBack_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginBack_Button.Location = new Point(2, 181);
            this.LoginBack_Button.Margin = new Padding(2);
            this.LoginBack_Button.Name = "LoginBack_Button";
            this.LoginBack_Button.Size = new Size(100, 32);
            this.LoginBack_Button.TabIndex = 30;
            this.LoginBack_Button.Text = "Back";
            this.LoginBack_Button.UseVisualStyleBackColor = true;
            this.LoginBack_Button.Click += new EventHandler(this.LoginBack_Button_Click);
            //
            // LoginContinue_Button
            //
            this.LoginContinue_Button.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.LoginContinue_Button.AutoSize = true;
            this.LoginContinue_Button.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.LoginContinue_Button.Cursor = Cursors.Hand;
            this.LoginContinue_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.LoginContinue_Button.Location = new Point(451, 181);
            this.LoginContinue_Button.Margin = new Padding(2);
            this.LoginContinue_Button.MinimumSize = new Size(100, 32);
            this.LoginContinue_Button.Name = "LoginContinue_Button";
            this.LoginContinue_Button.Size = new Size(100, 32);
            this.LoginContinue_Button.TabIndex = 31;
            this.LoginContinue_Button.Text = "Log In";
            this.LoginContinue_Button.UseVisualStyleBackColor = true;
            this.LoginContinue_Button.Click += new EventHandler(this.LoginContinue_Button_Click);
            //
            // Base
            //
            this.Base.Controls.Add(this.Reason_Panel);
            this.Base.Controls.Add(this.Login_Panel);
            this.Base.Dock = DockStyle.Fill;
            this.Base.Location = new Point(0, 0);
            this.Base.Name = "Base";
            this.Base.Size = new Size(553, 219);
            this.Base.TabIndex = 15;
            //
            // LogIn
            //
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.Controls.Add(this.Base);
            this.Name = "LogIn";
            this.Size = new Size(553, 219);
            this.Reason_Panel.ResumeLayout(false);
            this.Reason_Panel.PerformLayout();
            this.Reason_GroupBox.ResumeLayout(false);
            this.Reason_GroupBox.PerformLayout();
            this.Login_Panel.ResumeLayout(false);
            this.Login_Panel.PerformLayout();
            this.Base.ResumeLayout(false);
            this.ResumeLayout(false);
        }
    }
}
