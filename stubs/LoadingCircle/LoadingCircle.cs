// Stand-in for the third-party loading-circle control that SeriesViewer uses (credited in the
// program's Attributions). Only the members SeriesViewer sets are here: it draws a ring of spokes
// that turns while Active.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MRG.Controls.UI
{
    public class LoadingCircle : Control
    {
        public enum StylePresets
        {
            MacOSX,
            Firefox,
            IE7,
            Custom
        }

        private readonly Timer _timer = new Timer();
        private int _progress;
        private bool _active;

        public Color Color { get; set; } = Color.DarkGray;
        public int InnerCircleRadius { get; set; } = 8;
        public int OuterCircleRadius { get; set; } = 10;
        public int NumberSpoke { get; set; } = 10;
        public int SpokeThickness { get; set; } = 4;
        /// <summary>
        /// Setting StylePreset here only stores the value, whereas the library's control also
        /// applies the preset's spoke count, spoke thickness and circle radii.
        /// </summary>
        public StylePresets StylePreset { get; set; } = StylePresets.Custom;

        /// <summary>Milliseconds between two steps of the turn.</summary>
        public int RotationSpeed
        {
            get { return _timer.Interval; }
            set { if (value > 0) _timer.Interval = value; }
        }

        public bool Active
        {
            get { return _active; }
            set
            {
                _active = value;
                _timer.Enabled = value;
                Invalidate();
            }
        }

        public LoadingCircle()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.SupportsTransparentBackColor, true);
            _timer.Interval = 100;
            _timer.Tick += (sender, e) =>
            {
                _progress = (_progress + 1) % Math.Max(NumberSpoke, 1);
                Invalidate();
            };
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!_active || NumberSpoke < 1)
                return;
            PointF center = new PointF(Width / 2f, Height / 2f);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
            for (int i = 0; i < NumberSpoke; i++)
            {
                // The newest spoke is drawn in full colour, the ones behind it fade out.
                int age = (_progress - i + NumberSpoke) % NumberSpoke;
                int alpha = 255 - age * 255 / NumberSpoke;
                double angle = 2 * Math.PI * i / NumberSpoke;
                float cos = (float)Math.Cos(angle), sin = (float)Math.Sin(angle);
                using (Pen pen = new Pen(Color.FromArgb(alpha, Color), SpokeThickness) { StartCap = LineCap.Round, EndCap = LineCap.Round })
                {
                    e.Graphics.DrawLine(pen, center.X + InnerCircleRadius * cos, center.Y + InnerCircleRadius * sin,
                                             center.X + (InnerCircleRadius + OuterCircleRadius) * cos, center.Y + (InnerCircleRadius + OuterCircleRadius) * sin);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                _timer.Dispose();
            base.Dispose(disposing);
        }
    }
}
