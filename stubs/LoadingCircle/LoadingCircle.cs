// Stand-in for the third-party spinner control that the add-in's dialogs show while they wait
// for the server. It keeps the members the designer code sets and draws a simple turning ring of
// spokes whose colour fades from the lead spoke backwards.

using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace MRG.Controls.UI
{
    public class LoadingCircle : Control
    {
        /// <summary>Ready-made spoke settings. Custom keeps whatever was set by hand.</summary>
        public enum StylePresets
        {
            MacOSX,
            Firefox,
            IE7,
            Custom
        }

        private readonly Timer timer;
        private bool active;
        private Color color = Color.DarkGray;
        private int innerCircleRadius = 8;
        private int outerCircleRadius = 10;
        private int numberSpoke = 10;
        private int spokeThickness = 4;
        private int rotationSpeed = 80;
        private StylePresets stylePreset = StylePresets.Custom;
        private int leadSpoke;

        public LoadingCircle()
        {
            SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint |
                     ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw |
                     ControlStyles.SupportsTransparentBackColor, true);
            timer = new Timer { Interval = rotationSpeed };
            timer.Tick += OnTick;
        }

        /// <summary>True while the spokes turn. False stops the timer and leaves them still.</summary>
        [DefaultValue(false)]
        public bool Active
        {
            get { return active; }
            set
            {
                active = value;
                timer.Enabled = value;
                Invalidate();
            }
        }

        /// <summary>Colour of the lead spoke; the others fade towards the background.</summary>
        public Color Color
        {
            get { return color; }
            set { color = value; Invalidate(); }
        }

        [DefaultValue(8)]
        public int InnerCircleRadius
        {
            get { return innerCircleRadius; }
            set { innerCircleRadius = Math.Max(0, value); Invalidate(); }
        }

        [DefaultValue(10)]
        public int OuterCircleRadius
        {
            get { return outerCircleRadius; }
            set { outerCircleRadius = Math.Max(0, value); Invalidate(); }
        }

        [DefaultValue(10)]
        public int NumberSpoke
        {
            get { return numberSpoke; }
            set
            {
                numberSpoke = Math.Max(1, value);
                leadSpoke %= numberSpoke;
                Invalidate();
            }
        }

        [DefaultValue(4)]
        public int SpokeThickness
        {
            get { return spokeThickness; }
            set { spokeThickness = Math.Max(1, value); Invalidate(); }
        }

        /// <summary>Milliseconds between two steps of the turn.</summary>
        [DefaultValue(80)]
        public int RotationSpeed
        {
            get { return rotationSpeed; }
            set
            {
                rotationSpeed = Math.Max(1, value);
                timer.Interval = rotationSpeed;
            }
        }

        /// <summary>Setting a preset other than Custom replaces the spoke settings.</summary>
        [DefaultValue(StylePresets.Custom)]
        public StylePresets StylePreset
        {
            get { return stylePreset; }
            set
            {
                stylePreset = value;
                switch (value)
                {
                    case StylePresets.MacOSX:
                        SetShape(12, 2, 5, 11);
                        break;
                    case StylePresets.Firefox:
                        SetShape(8, 4, 6, 7);
                        break;
                    case StylePresets.IE7:
                        SetShape(24, 4, 8, 9);
                        break;
                }
            }
        }

        private void SetShape(int spokes, int thickness, int inner, int outer)
        {
            numberSpoke = spokes;
            spokeThickness = thickness;
            innerCircleRadius = inner;
            outerCircleRadius = outer;
            leadSpoke %= numberSpoke;
            Invalidate();
        }

        private void OnTick(object sender, EventArgs e)
        {
            leadSpoke = (leadSpoke + 1) % numberSpoke;
            Invalidate();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Graphics g = e.Graphics;
            g.SmoothingMode = SmoothingMode.AntiAlias;

            PointF centre = new PointF(Width / 2f, Height / 2f);
            double step = 2 * Math.PI / numberSpoke;
            for (int i = 0; i < numberSpoke; i++)
            {
                // Spoke i lies i places behind the lead spoke; the further behind, the paler.
                int behind = (leadSpoke - i + numberSpoke) % numberSpoke;
                int alpha = 255 - behind * 220 / numberSpoke;
                double angle = i * step - Math.PI / 2;
                float cos = (float)Math.Cos(angle);
                float sin = (float)Math.Sin(angle);
                PointF from = new PointF(centre.X + innerCircleRadius * cos, centre.Y + innerCircleRadius * sin);
                PointF to = new PointF(centre.X + outerCircleRadius * cos, centre.Y + outerCircleRadius * sin);
                if (innerCircleRadius == outerCircleRadius)
                {
                    // Avoid a zero-length line, which draws nothing.
                    to = new PointF(to.X + cos * 0.5f, to.Y + sin * 0.5f);
                }
                using (Pen pen = new Pen(Color.FromArgb(alpha, color), spokeThickness))
                {
                    pen.StartCap = LineCap.Round;
                    pen.EndCap = LineCap.Round;
                    g.DrawLine(pen, from, to);
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                timer.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
