/*
 * Shows an image in a borderless, semi-transparent, topmost window that follows the mouse cursor
 * while the left button is held and closes once it is released. Show(Image) places the window and
 * starts a timer. Each Tick runs UpdateLogic in fixed steps, which moves the window and calls
 * OnMouseUp when the left button is up. OnMouseUp stops the timer and closes the form, and
 * OnClosed then disposes it.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace EvviBex.Classes.Custom_Controls
{
    public class DraggablePictureBox : Form
    {
        private Size         _offset;
        private Timer        timer;
        private TimeSpan     accumulatedTime;
        private TimeSpan     lastTime;
        private Stopwatch    stopWatch    = Stopwatch.StartNew();

        /// <summary>
        /// 166,666 ticks of 100 ns is 16.6666 ms per update step; the timer interval truncates this
        /// to 16 ms.
        /// </summary>
        private readonly TimeSpan TargetElapsedTime = TimeSpan.FromTicks(166666);
        /// <summary>
        /// Caps one tick's elapsed time at 100 ms, so a stalled tick replays at most six update
        /// steps.
        /// </summary>
        private readonly TimeSpan MaxElapsedTime    = TimeSpan.FromTicks(1000000);

        private Point LastMousePosition;
        private IContainer components;
        private PictureBox PictureBox;

        public DraggablePictureBox() : base()
        {
            InitializeComponent();

            timer = new Timer();
            timer.Interval = (int)TargetElapsedTime.TotalMilliseconds;
            timer.Tick += Tick;
        }

        public void Show(Image icon)
        {
            BringToFront();

            this.Size = new Size(124, 124);

            // With a height of 124, this puts the window's left edge 10 px right of the cursor and
            // its bottom edge 10 px above it.
            _offset = new Size(-10, Size.Height + 10);
            PictureBox.Image = icon;
            LastMousePosition = MousePosition;

            // Runs before the form is visible, so if the button is already up, OnMouseUp's Visible
            // check skips closing and the first timer tick closes it instead.
            UpdateLogic();

            timer.Start();

            Show();
        }

        public void UpdateLogic()
        {
            this.Location = new Point((MousePosition.X - _offset.Width), (MousePosition.Y - _offset.Height));

            if ((Control.MouseButtons & MouseButtons.Left) != MouseButtons.Left)
            {
                //Manually trigger OnMouseUp
                OnMouseUp(new MouseEventArgs(MouseButtons, 1, MousePosition.X, MousePosition.Y, 0));
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (this.Visible && this.Enabled)
            {
                timer.Stop();
                this.Close();
            }
            base.OnMouseUp(e);
        }

        void Tick(object sender, EventArgs e)
        {
            var currentTime = stopWatch.Elapsed;
            // lastTime starts at zero while the stopwatch runs from construction, so the first
            // tick sees all the time since then, capped by MaxElapsedTime.
            var elapsedTime = currentTime - lastTime;
            lastTime = currentTime;

            if (elapsedTime > MaxElapsedTime)
            {
                elapsedTime = MaxElapsedTime;
            }

            accumulatedTime += elapsedTime;

            bool stateUpdated = false;

            while (accumulatedTime >= TargetElapsedTime)
            {
                UpdateLogic();
                accumulatedTime -= TargetElapsedTime;
                stateUpdated = true;
            }

            if (stateUpdated)
            {
                Invalidate(true);
            }
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.Dispose();
            GC.Collect();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            PictureBox = new PictureBox();
            ((ISupportInitialize)PictureBox).BeginInit();
            SuspendLayout();
            // 
            // PictureBox
            // 
            PictureBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            PictureBox.Location = new Point(0, 0);
            PictureBox.Margin = new Padding(0);
            PictureBox.Name = "PictureBox";
            PictureBox.Size = new Size(256, 256);
            PictureBox.SizeMode = PictureBoxSizeMode.StretchImage;
            PictureBox.TabIndex = 0;
            PictureBox.TabStop = false;
            // 
            // DraggablePictureBox
            // 
            BackColor = Color.White;
            ClientSize = new Size(256, 256);
            ControlBox = false;
            Controls.Add(PictureBox);
            FormBorderStyle = FormBorderStyle.None;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "DraggablePictureBox";
            Opacity = 0.75D;
            ShowIcon = false;
            ShowInTaskbar = false;
            SizeGripStyle = SizeGripStyle.Hide;
            TopMost = true;
            TransparencyKey = Color.Red;
            ((ISupportInitialize)PictureBox).EndInit();
            ResumeLayout(false);
        }
    }
}
