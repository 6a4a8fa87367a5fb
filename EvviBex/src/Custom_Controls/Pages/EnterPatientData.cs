/*
 * Collects the replacement patient name and ID, visit, starting sequence and birth-date handling
 * for one study, and writes them into the shared MainForm.anonymizationArguments object. The host
 * must call ShowPage first: it stores the study, builds the info text, fills the visit list and
 * starting number, and labels the Anonymize button from the send and save flags.
 * Anonymize_Button_Click checks each input, builds the visit and repeat placeholders, and applies
 * the study's name and ID patterns to the chosen patient. It then picks the birth-date mode and
 * invokes the Anonymize callback only if no check failed. The More Options dialog returns its
 * choices through OptionsClosed, and Back invokes GoBack.
 */
using static EvviBex.Classes.Background_Workers.Anonymizer.Arguments;
using EvviBex.Classes.Forms;
using static EvviBex.Classes.ServerSide;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using RENTAREX;
using EvviBex.Classes.Custom_Controls;

namespace EvviBex.Classes.Custom_Controls.Pages
{

/// <summary>
/// Page where the user sets the replacement patient name and ID, visit, starting sequence and birth
/// date handling before anonymizing. Results are written into MainForm.anonymizationArguments.
/// </summary>
public class EnterPatientData : UserControl
    {
        #region Private data
        /// <summary>
        /// Set by ShowPage. The click handlers read it, so ShowPage must run before the user can
        /// press Anonymize.
        /// </summary>
        private ActiveStudy Study;
        /// <summary>
        /// Both callbacks must be assigned by the host before the buttons are used. Invoking an
        /// unassigned one throws a NullReferenceException.
        /// </summary>
        public Action Anonymize;
        public Action GoBack;
        #endregion

        #region designer stuff

        private IContainer components;
        private Panel Visit_Panel;
        private Label Visit_ComboBox_ErrorLabel;
        private Label Visit_Label;
        private ComboBox Visit_ComboBox;
        private Panel Base;
        private Label Info_Label;
        private Panel StartingSequence_Panel;
        private Label StartingSequence_Label;
        private TextBox StartingSequence_TextBox;
        private Label StartingSequence_TextBox_ErrorLabel;
        private CheckBox AnonymizeBirthdate_CheckBox;
        private CheckBox KeepBirthYear_CheckBox;
        private Button MoreOptions_Button;
        private Button Anonymize_Button;
        private Button Back_Button;
        private PatientNameAndId PatientNameAndId;
        /// <summary>
        /// Disposes the designer container only on an explicit Dispose, where disposing is true,
        /// then lets the base class release the child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }


        /// <summary>
        /// Layout is designed at 288 DPI, and AutoScaleMode.Dpi rescales it at runtime. The preset
        /// visit names are placeholders: ShowPage replaces them whenever the study has visits. Keep
        /// Birth Year starts disabled until Anonymize Birth Date is ticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.Visit_Panel = new System.Windows.Forms.Panel();
            this.Visit_ComboBox_ErrorLabel = new System.Windows.Forms.Label();
            this.Visit_Label = new System.Windows.Forms.Label();
            this.Visit_ComboBox = new System.Windows.Forms.ComboBox();
            this.Base = new System.Windows.Forms.Panel();
            this.Info_Label = new System.Windows.Forms.Label();
            this.StartingSequence_Panel = new System.Windows.Forms.Panel();
            this.StartingSequence_Label = new System.Windows.Forms.Label();
            this.StartingSequence_TextBox = new System.Windows.Forms.TextBox();
            this.StartingSequence_TextBox_ErrorLabel = new System.Windows.Forms.Label();
            this.AnonymizeBirthdate_CheckBox = new System.Windows.Forms.CheckBox();
            this.KeepBirthYear_CheckBox = new System.Windows.Forms.CheckBox();
            this.MoreOptions_Button = new System.Windows.Forms.Button();
            this.Anonymize_Button = new System.Windows.Forms.Button();
            this.Back_Button = new System.Windows.Forms.Button();
            this.PatientNameAndId = new EvviBex.Classes.Custom_Controls.PatientNameAndId();
            this.Visit_Panel.SuspendLayout();
            this.Base.SuspendLayout();
            this.StartingSequence_Panel.SuspendLayout();
            this.SuspendLayout();
            // 
            // Visit_Panel
            // 
            this.Visit_Panel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.Visit_Panel.Controls.Add(this.Visit_ComboBox_ErrorLabel);
            this.Visit_Panel.Controls.Add(this.Visit_Label);
            this.Visit_Panel.Controls.Add(this.Visit_ComboBox);
            this.Visit_Panel.Location = new System.Drawing.Point(171, 369);
            this.Visit_Panel.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Visit_Panel.Name = "Visit_Panel";
            this.Visit_Panel.Size = new System.Drawing.Size(927, 90);
            this.Visit_Panel.TabIndex = 19;
            // 
            // Visit_ComboBox_ErrorLabel
            // 
            this.Visit_ComboBox_ErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.Visit_ComboBox_ErrorLabel.AutoSize = true;
            this.Visit_ComboBox_ErrorLabel.Location = new System.Drawing.Point(621, 27);
            this.Visit_ComboBox_ErrorLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Visit_ComboBox_ErrorLabel.Name = "Visit_ComboBox_ErrorLabel";
            this.Visit_ComboBox_ErrorLabel.Size = new System.Drawing.Size(294, 37);
            this.Visit_ComboBox_ErrorLabel.TabIndex = 17;
            this.Visit_ComboBox_ErrorLabel.Text = "Must be a valid visit";
            this.Visit_ComboBox_ErrorLabel.Visible = false;
            // 
            // Visit_Label
            // 
            this.Visit_Label.AutoSize = true;
            this.Visit_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Visit_Label.Location = new System.Drawing.Point(33, 21);
            this.Visit_Label.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Visit_Label.Name = "Visit_Label";
            this.Visit_Label.Size = new System.Drawing.Size(95, 44);
            this.Visit_Label.TabIndex = 15;
            this.Visit_Label.Text = "Visit";
            this.Visit_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // Visit_ComboBox
            // 
            this.Visit_ComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Visit_ComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.Visit_ComboBox.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
            this.Visit_ComboBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F);
            this.Visit_ComboBox.FormattingEnabled = true;
            this.Visit_ComboBox.Items.AddRange(new object[] {
            "Baseline",
            "6 Months",
            "12 Months",
            "18 Months",
            "24 Months"});
            this.Visit_ComboBox.Location = new System.Drawing.Point(144, 12);
            this.Visit_ComboBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Visit_ComboBox.Name = "Visit_ComboBox";
            this.Visit_ComboBox.Size = new System.Drawing.Size(457, 52);
            this.Visit_ComboBox.TabIndex = 16;
            // 
            // Base
            // 
            this.Base.Controls.Add(this.PatientNameAndId);
            this.Base.Controls.Add(this.Info_Label);
            this.Base.Controls.Add(this.Visit_Panel);
            this.Base.Controls.Add(this.StartingSequence_Panel);
            this.Base.Controls.Add(this.AnonymizeBirthdate_CheckBox);
            this.Base.Controls.Add(this.KeepBirthYear_CheckBox);
            this.Base.Controls.Add(this.MoreOptions_Button);
            this.Base.Controls.Add(this.Anonymize_Button);
            this.Base.Controls.Add(this.Back_Button);
            this.Base.Dock = System.Windows.Forms.DockStyle.Fill;
            this.Base.Location = new System.Drawing.Point(0, 0);
            this.Base.Margin = new System.Windows.Forms.Padding(9, 9, 9, 9);
            this.Base.Name = "Base";
            this.Base.Size = new System.Drawing.Size(1659, 657);
            this.Base.TabIndex = 33;
            // 
            // Info_Label
            // 
            this.Info_Label.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.Info_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Info_Label.Location = new System.Drawing.Point(0, 0);
            this.Info_Label.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.Info_Label.Name = "Info_Label";
            this.Info_Label.Padding = new System.Windows.Forms.Padding(9, 9, 9, 9);
            this.Info_Label.Size = new System.Drawing.Size(1653, 210);
            this.Info_Label.TabIndex = 17;
            this.Info_Label.Text = "Enter a new patient name and ID for the anonymized images. If multiple patients a" +
    "re being anonymized, a sequence number will be appended to the name and ID. Spec" +
    "ify the starting number.";
            this.Info_Label.TextAlign = System.Drawing.ContentAlignment.BottomLeft;
            // 
            // StartingSequence_Panel
            // 
            this.StartingSequence_Panel.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.StartingSequence_Panel.Controls.Add(this.StartingSequence_Label);
            this.StartingSequence_Panel.Controls.Add(this.StartingSequence_TextBox);
            this.StartingSequence_Panel.Controls.Add(this.StartingSequence_TextBox_ErrorLabel);
            this.StartingSequence_Panel.Location = new System.Drawing.Point(0, 462);
            this.StartingSequence_Panel.Margin = new System.Windows.Forms.Padding(9, 9, 9, 9);
            this.StartingSequence_Panel.Name = "StartingSequence_Panel";
            this.StartingSequence_Panel.Size = new System.Drawing.Size(1098, 78);
            this.StartingSequence_Panel.TabIndex = 32;
            // 
            // StartingSequence_Label
            // 
            this.StartingSequence_Label.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StartingSequence_Label.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartingSequence_Label.Location = new System.Drawing.Point(-3, 15);
            this.StartingSequence_Label.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.StartingSequence_Label.Name = "StartingSequence_Label";
            this.StartingSequence_Label.Size = new System.Drawing.Size(303, 48);
            this.StartingSequence_Label.TabIndex = 24;
            this.StartingSequence_Label.Text = "Start Sequence";
            this.StartingSequence_Label.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
            // 
            // StartingSequence_TextBox
            // 
            this.StartingSequence_TextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.StartingSequence_TextBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.StartingSequence_TextBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.StartingSequence_TextBox.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.StartingSequence_TextBox.Location = new System.Drawing.Point(315, 6);
            this.StartingSequence_TextBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.StartingSequence_TextBox.Name = "StartingSequence_TextBox";
            this.StartingSequence_TextBox.Size = new System.Drawing.Size(364, 52);
            this.StartingSequence_TextBox.TabIndex = 25;
            // 
            // StartingSequence_TextBox_ErrorLabel
            // 
            this.StartingSequence_TextBox_ErrorLabel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.StartingSequence_TextBox_ErrorLabel.AutoSize = true;
            this.StartingSequence_TextBox_ErrorLabel.Location = new System.Drawing.Point(699, 21);
            this.StartingSequence_TextBox_ErrorLabel.Margin = new System.Windows.Forms.Padding(6, 0, 6, 0);
            this.StartingSequence_TextBox_ErrorLabel.Name = "StartingSequence_TextBox_ErrorLabel";
            this.StartingSequence_TextBox_ErrorLabel.Size = new System.Drawing.Size(391, 37);
            this.StartingSequence_TextBox_ErrorLabel.TabIndex = 31;
            this.StartingSequence_TextBox_ErrorLabel.Text = "Must be a positive number";
            this.StartingSequence_TextBox_ErrorLabel.Visible = false;
            // 
            // AnonymizeBirthdate_CheckBox
            // 
            this.AnonymizeBirthdate_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.AnonymizeBirthdate_CheckBox.AutoSize = true;
            this.AnonymizeBirthdate_CheckBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.AnonymizeBirthdate_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.AnonymizeBirthdate_CheckBox.Location = new System.Drawing.Point(1170, 216);
            this.AnonymizeBirthdate_CheckBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.AnonymizeBirthdate_CheckBox.Name = "AnonymizeBirthdate_CheckBox";
            this.AnonymizeBirthdate_CheckBox.Size = new System.Drawing.Size(446, 48);
            this.AnonymizeBirthdate_CheckBox.TabIndex = 26;
            this.AnonymizeBirthdate_CheckBox.Text = "Anonymize Birth Date";
            this.AnonymizeBirthdate_CheckBox.UseVisualStyleBackColor = true;
            this.AnonymizeBirthdate_CheckBox.CheckedChanged += new System.EventHandler(this.AnonymizeBirthdate_CheckBox_CheckedChanged);
            // 
            // KeepBirthYear_CheckBox
            // 
            this.KeepBirthYear_CheckBox.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.KeepBirthYear_CheckBox.AutoSize = true;
            this.KeepBirthYear_CheckBox.Cursor = System.Windows.Forms.Cursors.Default;
            this.KeepBirthYear_CheckBox.Enabled = false;
            this.KeepBirthYear_CheckBox.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.KeepBirthYear_CheckBox.Location = new System.Drawing.Point(1236, 282);
            this.KeepBirthYear_CheckBox.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.KeepBirthYear_CheckBox.Name = "KeepBirthYear_CheckBox";
            this.KeepBirthYear_CheckBox.Size = new System.Drawing.Size(342, 48);
            this.KeepBirthYear_CheckBox.TabIndex = 27;
            this.KeepBirthYear_CheckBox.Text = "Keep Birth Year";
            this.KeepBirthYear_CheckBox.UseVisualStyleBackColor = true;
            // 
            // MoreOptions_Button
            // 
            this.MoreOptions_Button.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.MoreOptions_Button.Cursor = System.Windows.Forms.Cursors.Default;
            this.MoreOptions_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MoreOptions_Button.Location = new System.Drawing.Point(1110, 342);
            this.MoreOptions_Button.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.MoreOptions_Button.Name = "MoreOptions_Button";
            this.MoreOptions_Button.Size = new System.Drawing.Size(546, 84);
            this.MoreOptions_Button.TabIndex = 18;
            this.MoreOptions_Button.Text = "More output options...";
            this.MoreOptions_Button.UseVisualStyleBackColor = true;
            this.MoreOptions_Button.Click += new System.EventHandler(this.MoreOptions_Button_Click);
            // 
            // Anonymize_Button
            // 
            this.Anonymize_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.Anonymize_Button.Cursor = System.Windows.Forms.Cursors.Default;
            this.Anonymize_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Anonymize_Button.Location = new System.Drawing.Point(471, 555);
            this.Anonymize_Button.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Anonymize_Button.MinimumSize = new System.Drawing.Size(300, 96);
            this.Anonymize_Button.Name = "Anonymize_Button";
            this.Anonymize_Button.Size = new System.Drawing.Size(1182, 96);
            this.Anonymize_Button.TabIndex = 19;
            this.Anonymize_Button.Text = "Anonymize and Save ";
            this.Anonymize_Button.UseVisualStyleBackColor = true;
            this.Anonymize_Button.Click += new System.EventHandler(this.Anonymize_Button_Click);
            // 
            // Back_Button
            // 
            this.Back_Button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Back_Button.Cursor = System.Windows.Forms.Cursors.Default;
            this.Back_Button.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Back_Button.Location = new System.Drawing.Point(6, 555);
            this.Back_Button.Margin = new System.Windows.Forms.Padding(6, 6, 6, 6);
            this.Back_Button.Name = "Back_Button";
            this.Back_Button.Size = new System.Drawing.Size(300, 96);
            this.Back_Button.TabIndex = 28;
            this.Back_Button.Text = "Back";
            this.Back_Button.UseVisualStyleBackColor = true;
            this.Back_Button.Click += new System.EventHandler(this.Back_Button_Click);
            // 
            // PatientNameAndId
            // 
            this.PatientNameAndId.Anchor = System.Windows.Forms.AnchorStyles.Top;
            this.PatientNameAndId.Location = new System.Drawing.Point(48, 207);
            this.PatientNameAndId.Margin = new System.Windows.Forms.Padding(27);
            this.PatientNameAndId.Name = "PatientNameAndId";
            this.PatientNameAndId.Size = new System.Drawing.Size(1047, 171);
            this.PatientNameAndId.TabIndex = 33;
            this.PatientNameAndId.Type = EvviBex.Classes.Custom_Controls.PatientNameAndId.Style.DropDown;
            // 
            // EnterPatientData
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(288F, 288F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.Controls.Add(this.Base);
            this.Margin = new System.Windows.Forms.Padding(9, 9, 9, 9);
            this.Name = "EnterPatientData";
            this.Size = new System.Drawing.Size(1659, 657);
            this.Visit_Panel.ResumeLayout(false);
            this.Visit_Panel.PerformLayout();
            this.Base.ResumeLayout(false);
            this.Base.PerformLayout();
            this.StartingSequence_Panel.ResumeLayout(false);
            this.StartingSequence_Panel.PerformLayout();
            this.ResumeLayout(false);

        }

        #endregion
        #region Constructor

        public EnterPatientData()
        {
            InitializeComponent();
            // Mono scales the nested PatientNameAndId's location but not its size, and never a
            // MinimumSize, so both are scaled here from the 288 DPI of the design.
            if (Type.GetType("Mono.Runtime") != null)
            {
                // The scale is the runtime DPI over 288. At 96 DPI it is 96/288 ≈ 0.333, so
                // PatientNameAndId goes from 1047x171 to 349x57 and the button height from 96 to
                // 32.
                float scale = CurrentAutoScaleDimensions.Height / 288;
                PatientNameAndId.Size = new System.Drawing.Size((int)(PatientNameAndId.Width * scale), (int)(PatientNameAndId.Height * scale));
                // The 300x96 minimum is cleared first, otherwise it would push the scaled height
                // of 32 back up to 96.
                Anonymize_Button.MinimumSize = System.Drawing.Size.Empty;
                Anonymize_Button.Height = (int)(96 * scale);
            }
        }
        #endregion

        #region Functionality

        /// <summary>
        /// Rebuilds the page for one study. Info_Label text is built in steps: the style sentence,
        /// then the sequence sentence, then the starting-number sentence only when that panel
        /// shows.
        /// </summary>
        public  void ShowPage(PatientInfo[] serverPatients, ActiveStudy activeStudy)
        {
            // The wait cursor stays on if either exception below is thrown, because the reset at
            // the end is then never reached.
            UseWaitCursor = true;

            // Later checks compare Study with null, but the switch right below already reads
            // Study.NameAndIdStyle.
            Study = activeStudy;

            switch(Study.NameAndIdStyle)
            {
                case PatientNameAndId.Style.DropDown:
                    Info_Label.Text = "Select the patient from the drop down.";
                    break;
                case PatientNameAndId.Style.FreeText:
                    Info_Label.Text = "Enter a new patient name and ID for the anonymized images.";
                    break;
                default:
                    // Only DropDown and FreeText styles are supported. Any other style stops the
                    // page from showing.
                    throw new Exception("Unknown Name and ID Style");
            }
            // The text is built by appending, so the style sentence set by the switch must come
            // first.
            Info_Label.Text += " If multiple patients are being anonymized, a sequence number will be appended to the name and ID.";
            PatientNameAndId.Display(serverPatients, Study);


            if(Study != null && Study.Visits != null && Study.Visits.Count > 0)
            {
                Visit_Panel.Visible = true;
                // Visits maps a visit name to an id. Entries are sorted by id, so the drop-down
                // follows id order, e.g. {"12 Months":3, "Baseline":1} lists Baseline first.
                List<KeyValuePair<string, int>> ordered = Study.Visits.ToList();

                // Clears the designer's preset names so that only this study's visits are listed.
                Visit_ComboBox.Items.Clear();
                ordered.Sort(delegate(KeyValuePair<string, int> x,
                                     KeyValuePair<string, int> y)
                    {
                        // Ascending comparison of the visit ids; ties keep no defined order.
                        return x.Value.CompareTo(y.Value);
                    });

                foreach(KeyValuePair<string,int> kvp in ordered)
                {
                    Visit_ComboBox.Items.Add(kvp.Key);
                }

            }
            else
            {
                Visit_Panel.Visible = false;
                // -1 means no visit. The Anonymize click skips the visit check while the panel is
                // hidden, and the placeholder built from this value becomes "".
                MainForm.anonymizationArguments.sendFields.visitInd = -1;
            }

            // The panel is shown only when the study offers a choice of starting sequence. The
            // Anonymize click reads the text box's Visible, which follows this panel.
            StartingSequence_Panel.Visible = Study != null && Study.StartSequenceChoice;

            if (StartingSequence_Panel.Visible == true)
            {
                Info_Label.Text += " Specify the starting number.";

                // The label text comes from the study, so the same panel can show any sequence
                // caption.
                StartingSequence_Label.Text = Study.SequenceLabel;

                int origStart = 0;

                // Only the first server patient's RepeatNumber pattern seeds the box. For example,
                // a stored "7" shows 7, while no patients or no such entry shows 0.
                if (serverPatients != null
                    && serverPatients.Length > 0
                    && serverPatients[0].Patterns.TryGetValue(WildCards.RepeatNumber, out string repeat))
                {
                    // A value that is missing or fails to parse leaves the starting number at 0.
                    int.TryParse(repeat, out origStart);
                }

                StartingSequence_TextBox.Text = origStart.ToString();
            }

            // The More Options button is hidden entirely for studies that do not allow it.
            MoreOptions_Button.Visible = activeStudy.AllowMoreOptions;

            bool uploadPref = MainForm.anonymizationArguments.send;
            bool savePref = MainForm.anonymizationArguments.save;

            // The label follows the send and save flags. At least one must be set, or this throws.
            if (savePref && uploadPref)  Anonymize_Button.Text = "Anonymize, Upload and Save";
            else if (savePref)           Anonymize_Button.Text = "Anonymize and Save";
            else if (uploadPref)         Anonymize_Button.Text = "Anonymize and Upload";
            else throw new Exception("The program was not told to upload or save the anonymized file.");

            // Raises this page above its siblings in the parent so it becomes the visible page.
            BringToFront();

            UseWaitCursor = false;
        }

        private void AnonymizeBirthdate_CheckBox_CheckedChanged(
            object sender, 
            EventArgs e)
        {
            // This handler is wired only to AnonymizeBirthdate_CheckBox, so sender is that box.
            // Writing back the same Checked value does not raise CheckedChanged again.
            CheckBox checkBox = (sender as CheckBox);
            bool anonymize = checkBox.Checked;

            AnonymizeBirthdate_CheckBox.Checked = anonymize;

            // Keep Birth Year only applies when the birth date is anonymized. It is cleared and
            // disabled otherwise, so no stale tick is carried forward.
            if (anonymize == false)
            {
                KeepBirthYear_CheckBox.Checked = false;
            }

            // Enabled follows the birth-date tick. Unticking therefore clears Keep Birth Year and
            // greys it out, and ticking again re-enables it unticked.
            KeepBirthYear_CheckBox.Enabled = anonymize;
        }

        private void MoreOptions_Button_Click(
            object sender, 
            EventArgs e)
        {

            // Modal dialog seeded with the current arguments. OptionsClosed receives the chosen
            // values.
            Classes.Forms.MoreOptions moreOptions =
                new Forms.MoreOptions(this.OptionsClosed,
                                      MainForm.anonymizationArguments.saveFields.folderStructure,
                                      MainForm.anonymizationArguments.allowedModalities,
                                      MainForm.anonymizationArguments.randomizePatientOrder,
                                      MainForm.anonymizationArguments.anonymizeImageDates,
                                      MainForm.anonymizationArguments.appendTimePoint,
                                      MainForm.anonymizationArguments.removePatientDemographicTags,
                                      MainForm.anonymizationArguments.removeInstitutionTags,
                                      MainForm.anonymizationArguments.removePrivateTags);
            // ShowDialog blocks until the dialog closes, so OptionsClosed has run before Dispose.
            // A form shown modally is not disposed on close, so it is disposed here.
            moreOptions.ShowDialog();
            moreOptions.Dispose();
        }

        /// <summary>
        /// Copies the dialog's choices back into the shared arguments object used by later steps.
        /// </summary>
        private void OptionsClosed(FolderStructure folderStructure,
                                   Modalities modalities,
                                   bool randomizePatientOrder,
                                   bool anonymizeImageDates,
                                   bool appendTimePoint,
                                   bool removePatientDemographicTags,
                                   bool removeInstitutionTags,
                                   bool removePrivateTags)
        {
            // Each value overwrites the shared arguments directly. Nothing is validated here, so
            // the dialog's output is taken as given.
            MainForm.anonymizationArguments.saveFields.folderStructure = folderStructure;
            MainForm.anonymizationArguments.allowedModalities = modalities;

            MainForm.anonymizationArguments.randomizePatientOrder = randomizePatientOrder;
            MainForm.anonymizationArguments.anonymizeImageDates = anonymizeImageDates;
            MainForm.anonymizationArguments.appendTimePoint = appendTimePoint;

            MainForm.anonymizationArguments.removePatientDemographicTags = removePatientDemographicTags;
            MainForm.anonymizationArguments.removeInstitutionTags = removeInstitutionTags;
            MainForm.anonymizationArguments.removePrivateTags = removePrivateTags;
        }

        private void Anonymize_Button_Click(
            object sender, 
            EventArgs e)
        {
            // Stays 0 when the sequence box is hidden; the repeat placeholder is then ""
            // regardless.
            int startingRepeatNumber = 0;

            // Collects failures so that all checks run before deciding whether to call Anonymize.
            bool error = false;

            // Visible is false when Visit_Panel is hidden. In that case the visit check is skipped
            // and visitInd stays at the -1 that ShowPage set.
            if (Visit_ComboBox.Visible == true)
            {
                // With a DropDownList, text not found in Items means no visit is selected.
                if (Visit_ComboBox.Items.IndexOf(Visit_ComboBox.Text) == -1)
                {
                    // Marks the combo box as invalid; the click continues so the other fields are
                    // checked too.
                    Visit_ComboBox.SetValid(false);
                    error = true;
                }
                else
                {
                    // Only text that is present in Items reaches this branch, so it is one of the
                    // names loaded by ShowPage.
                    string visitType = Visit_ComboBox.Text;

                    if(Study.Visits.TryGetValue(visitType, out int visitId) == false)
                    {
                        // A listed visit name missing from Study.Visits falls back to visit index
                        // 1.
                        MainForm.anonymizationArguments.sendFields.visitInd = 1;
                    }
                    else
                    {
                        // The visit id from Study.Visits, not the drop-down position, becomes
                        // visitInd. For example, "Baseline" mapped to 1 gives visitInd 1.
                        MainForm.anonymizationArguments.sendFields.visitInd = visitId;
                    }
                }
            }

            if (StartingSequence_TextBox.Visible == true)
            {
                // An empty box counts as 0 and is written back so the user sees it.
                if (StartingSequence_TextBox.Text == "")
                {
                    StartingSequence_TextBox.Text = "0";
                }
                
                // Text that is not a whole number, is negative, or is too large for an int (e.g.
                // "99999999999"), is marked invalid.
                if (int.TryParse(StartingSequence_TextBox.Text,
                                 out startingRepeatNumber) && startingRepeatNumber >= 0)
                {
                    // Only a valid value is stored. On failure, startSequence keeps whatever it
                    // held before.
                    MainForm.anonymizationArguments.startSequence = startingRepeatNumber;
                }
                else
                {
                    // The box is flagged and the value is rejected; the rest of the checks still
                    // run.
                    StartingSequence_TextBox.SetValid(false);
                    error = true;
                }
            }

            // A failed name/ID check blocks Anonymize even when the visit and sequence are valid.
            if(PatientNameAndId.IsValid)
            {
                PatientInfo patient = PatientNameAndId.PatientInfo;
                SendFields sf = MainForm.anonymizationArguments.sendFields;

                // Placeholders substituted into the study's name and ID patterns. For example,
                // visitInd 3 and start 5 give %visit% = "3" and %repeat% = "5". A negative visit
                // index or a hidden sequence box gives "".
                Dictionary<string, string> patterns = new Dictionary<string, string>
                {
                    { WildCards.VisitIndicator, sf.visitInd > -1 ? sf.visitInd.ToString() : "" },
                    { WildCards.RepeatNumber, StartingSequence_TextBox.Visible == true ? startingRepeatNumber.ToString() : "" },
                };

                // The study's name pattern is filled from the selected patient and the two
                // placeholders. The result is stored even if an earlier check failed; only the
                // Anonymize call is withheld.
                MainForm.anonymizationArguments.newName = patient.ApplyRegex(Study.NewNamePattern, patterns);
                // The patient's original name and ID are stored next to the new values.
                MainForm.anonymizationArguments.originalName = patient.NullName;

                MainForm.anonymizationArguments.newId = patient.ApplyRegex(Study.NewIdPattern, patterns);
                MainForm.anonymizationArguments.originalId = patient.NullId;


                // Carries the selected patient's Db_Id forward on the send fields.
                sf.Db_Id = patient.Db_Id;

            }
            else
            {
                error = true;
            }


            // All checks run before this point, so every invalid field is flagged in one click.
            // Anonymize only runs when none failed.
            if (!error)
            {
                // There are three outcomes: unticked gives None, ticked gives Full, and ticked
                // with Keep Birth Year gives KeepBirthYear.
                if (AnonymizeBirthdate_CheckBox.Checked == true)
                {
                    if (KeepBirthYear_CheckBox.Checked)
                    {
                        MainForm.anonymizationArguments.dateOfBirthAnonymizationType = DICOM_File.BirthdateAnonymization.KeepBirthYear;
                    }
                    else
                    {
                        MainForm.anonymizationArguments.dateOfBirthAnonymizationType = DICOM_File.BirthdateAnonymization.Full;
                    }
                }
                else
                {
                    MainForm.anonymizationArguments.dateOfBirthAnonymizationType = DICOM_File.BirthdateAnonymization.None;
                }

                // Throws if the host never assigned the callback; every argument above is already
                // written by then.
                Anonymize();
            }
        }

        private void Back_Button_Click(object sender, System.EventArgs e)
        {
            // Leaves the arguments as they are; nothing on this page is saved or cleared by going
            // back.
            GoBack();
        }

        /// <summary>
        /// Clears only the name/ID, visit and sequence inputs. Checkboxes and the More Options
        /// choices keep their state.
        /// </summary>
        public override void ResetText()
        {
            // The nested control, the visit text and the sequence box each reset their own text.
            PatientNameAndId.ResetText();

            Visit_ComboBox.ResetText();

            StartingSequence_TextBox.ResetText();
        }
        #endregion
    }
}
