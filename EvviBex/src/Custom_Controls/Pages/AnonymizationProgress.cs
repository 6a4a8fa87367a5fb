/*
 * Displays the progress of an Anonymizer handed in by Start until a caller ends the run with Stop.
 * In between, the 200 ms timer rereads imagesProcessed and totalImages on the UI thread and
 * redraws the bar and count. Stop takes its title from the stored anonymizer's
 * CancellationPending, so it can tell a cancelled run only after Start has set that field. Cancel
 * and Done sit at the same spot, and only one of them is visible at a time.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using EvviBex.Classes.Background_Workers;

namespace EvviBex.Classes.Custom_Controls.Pages
{
    /// <summary>
    /// Page shown while the anonymizer runs. The anonymizer raises no progress events, so a timer
    /// polls its image counts; Cancel asks the worker to stop, and after Stop the Done button
    /// resets the run's fields and returns to the start page through mainForm.
    /// </summary>
    public class AnonymizationProgress : UserControl
    {
        public AnonymizationProgress()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be set by the owner before Done is clicked, since Done_Button_Click uses it without
        /// a null check.
        /// </summary>
        internal Forms.MainForm mainForm;

        private Anonymizer anonymizer;

        private System.ComponentModel.IContainer components;
        private Timer Poll_Timer;
        private Label Title_Label;
        private Label Count_Label;
        private ProgressBar Progress_ProgressBar;
        private Button Cancel_Button;
        private Button Done_Button;

        internal void Start(Anonymizer anonymizer)
        {
            this.anonymizer = anonymizer;
            Title_Label.Text = "Anonymizing: Please Wait";
            Cancel_Button.Enabled = true;
            Cancel_Button.Visible = true;
            Done_Button.Visible = false;
            UpdateProgress();
            Poll_Timer.Start();
        }

        /// <summary>
        /// Hides Control.Show: called through this type it only raises the page above its siblings
        /// and leaves Visible alone, while a call through a Control reference runs the base Show
        /// instead.
        /// </summary>
        public new void Show()
        {
            BringToFront();
        }

        internal void Stop()
        {
            Poll_Timer.Stop();
            UpdateProgress();
            Title_Label.Text = anonymizer != null && anonymizer.CancellationPending ? "Anonymization Cancelled" : "Anonymization Finished";
            Cancel_Button.Visible = false;
            Done_Button.Visible = true;
        }

        private void UpdateProgress()
        {
            int processed = anonymizer?.imagesProcessed ?? 0;
            int total = anonymizer?.totalImages ?? 0;
            Progress_ProgressBar.Maximum = Math.Max(total, 1);
            // Value is clamped to Maximum because ProgressBar rejects a Value above Maximum; e.g.
            // 0 of 0 images gives Maximum 1 and Value 0.
            Progress_ProgressBar.Value = Math.Min(processed, Progress_ProgressBar.Maximum);
            Count_Label.Text = string.Format("{0} of {1} images", processed, total);
        }

        private void Poll_Timer_Tick(object sender, EventArgs e)
        {
            UpdateProgress();
        }

        private void Cancel_Button_Click(object sender, EventArgs e)
        {
            // Disabled at once so further clicks do nothing; polling goes on until the caller runs
            // Stop.
            Cancel_Button.Enabled = false;
            anonymizer?.CancelAsync();
        }

        private void Done_Button_Click(object sender, EventArgs e)
        {
            mainForm.ResetFields();
            mainForm.ShowStartPage();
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
            this.components = new System.ComponentModel.Container();
            this.Poll_Timer = new Timer(this.components);
            this.Title_Label = new Label();
            this.Count_Label = new Label();
            this.Progress_ProgressBar = new ProgressBar();
            this.Cancel_Button = new Button();
            this.Done_Button = new Button();
            this.SuspendLayout();
            // 
            // Poll_Timer
            // 
            this.Poll_Timer.Interval = 200;
            this.Poll_Timer.Tick += new EventHandler(this.Poll_Timer_Tick);
            // 
            // Title_Label
            // 
            this.Title_Label.Anchor = AnchorStyles.Top;
            this.Title_Label.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Title_Label.Location = new Point(420, 18);
            this.Title_Label.Name = "Title_Label";
            this.Title_Label.Size = new Size(800, 40);
            this.Title_Label.TabIndex = 0;
            this.Title_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Progress_ProgressBar
            // 
            this.Progress_ProgressBar.Anchor = AnchorStyles.Top;
            this.Progress_ProgressBar.Location = new Point(420, 70);
            this.Progress_ProgressBar.Name = "Progress_ProgressBar";
            this.Progress_ProgressBar.Size = new Size(800, 40);
            this.Progress_ProgressBar.TabIndex = 1;
            // 
            // Count_Label
            // 
            this.Count_Label.Anchor = AnchorStyles.Top;
            this.Count_Label.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Count_Label.Location = new Point(420, 120);
            this.Count_Label.Name = "Count_Label";
            this.Count_Label.Size = new Size(800, 40);
            this.Count_Label.TabIndex = 2;
            this.Count_Label.TextAlign = ContentAlignment.MiddleCenter;
            // 
            // Cancel_Button
            // 
            this.Cancel_Button.Anchor = AnchorStyles.Top;
            this.Cancel_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Cancel_Button.Location = new Point(670, 170);
            this.Cancel_Button.Name = "Cancel_Button";
            this.Cancel_Button.Size = new Size(300, 60);
            this.Cancel_Button.TabIndex = 3;
            this.Cancel_Button.Text = "Cancel";
            this.Cancel_Button.UseVisualStyleBackColor = true;
            this.Cancel_Button.Click += new EventHandler(this.Cancel_Button_Click);
            // 
            // Done_Button
            // 
            this.Done_Button.Anchor = AnchorStyles.Top;
            this.Done_Button.Font = new Font("Microsoft Sans Serif", 12F, FontStyle.Regular, GraphicsUnit.Point, 0);
            this.Done_Button.Location = new Point(670, 170);
            this.Done_Button.Name = "Done_Button";
            this.Done_Button.Size = new Size(300, 60);
            this.Done_Button.TabIndex = 4;
            this.Done_Button.Text = "Done";
            this.Done_Button.UseVisualStyleBackColor = true;
            this.Done_Button.Visible = false;
            this.Done_Button.Click += new EventHandler(this.Done_Button_Click);
            // 
            // AnonymizationProgress
            // 
            this.Controls.Add(this.Title_Label);
            this.Controls.Add(this.Progress_ProgressBar);
            this.Controls.Add(this.Count_Label);
            this.Controls.Add(this.Cancel_Button);
            this.Controls.Add(this.Done_Button);
            this.Name = "AnonymizationProgress";
            this.Size = new Size(1640, 332);
            this.ResumeLayout(false);
        }
    }
}
