/*
 * Keeps a rolling list of time-stamped voltage and current readings for four outputs, drops
 * readings older than KeepSeconds and repaints whenever NewStatus adds one. The paint handler
 * splits the client area into two halves, and DrawGraph plots voltage above and current below,
 * each scaled to its own range. Logging starts only once SetOpenLog opens a file; from then on
 * every NewStatus also appends one CSV row tagged with the run number. The Get methods report the
 * mode, header flag and run number for a following log, and closing the form saves its placement
 * and closes the file.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Windows.Forms;
using QuadSequencer.HW;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// Plots the readings of the four outputs against time, and writes them to the CSV log
    /// while one is open.
    /// </summary>
    public partial class Chart : Form
    {
        class Sample
        {
            public double T;
            public double[] V = new double[4];
            public double[] I = new double[4];
        }

        /// <summary>
        /// Seconds of readings kept and shown; older ones are dropped.
        /// </summary>
        const double KeepSeconds = 300;

        /// <summary>
        /// Line and legend colour for each output, index 0..3, in the same order as the CrossPlate
        /// fills.
        /// </summary>
        static readonly Color[] Colours = { Color.LightBlue, Color.LightCoral, Color.LightGoldenrodYellow, Color.DarkGray };

        readonly List<Sample> Samples = new List<Sample>();
        /// <summary>
        /// Time zero for every sample's T, fixed when the form is constructed.
        /// </summary>
        readonly long StartMs = PerformanceCounter.Milliseconds();

        /// <summary>
        /// Null while no file is open; NewStatus writes rows only when it is set.
        /// </summary>
        StreamWriter Log = null;
        int LogRunN;
        /// <summary>
        /// After a successful open this becomes Append, so a log reopened from GetLogFileMode
        /// continues the same file.
        /// </summary>
        FileMode LogFileMode;
        /// <summary>
        /// Whether a header row is still owed; it is cleared once written.
        /// </summary>
        bool LogHeader;
        /// <summary>
        /// Set once any row is written; GetLogRunN then moves on to the next run number.
        /// </summary>
        bool Logged = false;

        public Chart()
        {
            InitializeComponent();
            ResizeRedraw = true;

            // The saved placement is used only when it is visible on a screen; otherwise the
            // designer's start position stays.
            Rectangle r = new Rectangle(Program.Settings.ChartLocation, Program.Settings.ChartSize);
            if (OnScreen.IsOnScreen(r))
            {
                StartPosition = FormStartPosition.Manual;
                Location = r.Location;
                Size = r.Size;
            }
        }

        /// <returns>true when the file can not be opened</returns>
        public bool SetOpenLog(string filename, FileMode mode, bool header, int runN)
        {
            // Stored before any check, so the Get methods return these values even when no file is
            // named or opening fails.
            LogFileMode = mode;
            LogHeader = header;
            LogRunN = runN;
            // An empty name means no logging, which is not a failure, so false.
            if (String.IsNullOrEmpty(filename))
                return false;

            try
            {
                // Any failure to open with the given mode is reported as true, and Log stays null.
                Log = new StreamWriter(new FileStream(filename, mode, FileAccess.Write));
            }
            catch (Exception)
            {
                return true;
            }
            // Flushed on every row, so the file is complete even if the program ends without
            // closing the chart.
            Log.AutoFlush = true;
            LogFileMode = FileMode.Append;
            if (LogHeader)
            {
                Log.WriteLine("Run,Time,V1,V2,V3,V4,I1,I2,I3,I4");
                LogHeader = false;
            }
            return false;
        }

        public int GetLogRunN()
        {
            // Example: run 3 with rows written returns 4, so the next log gets a new number; with
            // no rows written it returns 3 again.
            return Logged ? LogRunN + 1 : LogRunN;
        }

        public FileMode GetLogFileMode()
        {
            return LogFileMode;
        }

        public bool GetLogHeader()
        {
            return LogHeader;
        }

        public void NewStatus(I430 device)
        {
            // T is elapsed seconds: 2500 ms after StartMs gives 2.5.
            Sample s = new Sample { T = 0.001 * (PerformanceCounter.Milliseconds() - StartMs) };
            for (int i = 0; i < 4; i++)
            {
                s.V[i] = device.Readings[i].Voltage;
                s.I[i] = device.Readings[i].Current;
            }
            Samples.Add(s);
            // Keeps a window ending at the newest sample: at T = 400, every sample before T = 100
            // is removed.
            Samples.RemoveAll(x => x.T < s.T - KeepSeconds);
            Invalidate();

            if (Log != null)
            {
                // Run number, time to three decimals, then V1..V4 and I1..I4, matching the header;
                // invariant culture keeps the decimal point a dot, so commas separate only fields.
                string row = LogRunN + "," + s.T.ToString("F3", CultureInfo.InvariantCulture);
                foreach (double v in s.V)
                    row += "," + v.ToString(CultureInfo.InvariantCulture);
                foreach (double v in s.I)
                    row += "," + v.ToString(CultureInfo.InvariantCulture);
                Log.WriteLine(row);
                Logged = true;
            }
        }

        public void SaveLocAndSize()
        {
            Program.Settings.ChartLocation = Location;
            Program.Settings.ChartSize = Size;
        }

        private void Chart_FormClosed(object sender, FormClosedEventArgs e)
        {
            SaveLocAndSize();
            if (Log != null)
                Log.Close();
        }

        private void Chart_Paint(object sender, PaintEventArgs e)
        {
            // The lower graph gets the remainder, so an odd height loses no row: 461 gives 230 and
            // 231.
            int h = ClientSize.Height / 2;
            DrawGraph(e.Graphics, new Rectangle(0, 0, ClientSize.Width, h), "Voltage", s => s.V);
            DrawGraph(e.Graphics, new Rectangle(0, h, ClientSize.Width, ClientSize.Height - h), "Current", s => s.I);
        }

        /// <summary>
        /// Title and legend above a black plot, value range on the left, time range in seconds
        /// since the chart opened below. The value axis always includes 0.
        /// </summary>
        private void DrawGraph(Graphics g, Rectangle r, string title, Func<Sample, double[]> values)
        {
            // Leaves 60 px on the left for value labels, 22 px above for title and legend, and 20
            // px below for time labels.
            Rectangle plot = new Rectangle(r.Left + 60, r.Top + 22, r.Width - 70, r.Height - 42);
            g.FillRectangle(Brushes.Black, plot);
            g.DrawString(title, Font, Brushes.Black, r.Left + 4, r.Top + 4);
            for (int i = 0; i < 4; i++)
            {
                using (Brush b = new SolidBrush(Colours[i]))
                    g.FillRectangle(b, plot.Left + 40 * i, r.Top + 6, 10, 10);
                g.DrawRectangle(Pens.Black, plot.Left + 40 * i, r.Top + 6, 10, 10);
                g.DrawString((i + 1).ToString(), Font, Brushes.Black, plot.Left + 40 * i + 12, r.Top + 4);
            }
            // Lines need two points and a non-zero time span, because the time scale below divides
            // by t1 - t0; otherwise only the frame and legend are drawn.
            if (Samples.Count < 2 || Samples[0].T == Samples[Samples.Count - 1].T)
                return;

            // Starting both at 0 keeps zero in the range: values 2..5 give lo 0 and hi 5.
            double lo = 0, hi = 0;
            foreach (Sample s in Samples)
            {
                foreach (double v in values(s))
                {
                    lo = Math.Min(lo, v);
                    hi = Math.Max(hi, v);
                }
            }
            // All-zero readings would give hi == lo; widening the range to 0..1 avoids dividing by
            // zero.
            if (hi == lo)
                hi = lo + 1;
            double t0 = Samples[0].T;
            double t1 = Samples[Samples.Count - 1].T;

            g.DrawString(hi.ToString("G4"), Font, Brushes.Black, r.Left + 2, plot.Top);
            g.DrawString(lo.ToString("G4"), Font, Brushes.Black, r.Left + 2, plot.Bottom - Font.Height);
            g.DrawString(t0.ToString("F0") + " s", Font, Brushes.Black, plot.Left, plot.Bottom + 2);
            string end = t1.ToString("F0") + " s";
            g.DrawString(end, Font, Brushes.Black, plot.Right - g.MeasureString(end, Font).Width, plot.Bottom + 2);

            for (int i = 0; i < 4; i++)
            {
                PointF[] points = new PointF[Samples.Count];
                for (int n = 0; n < Samples.Count; n++)
                {
                    Sample s = Samples[n];
                    // Time maps linearly onto the plot width and value onto its height, with y
                    // inverted: with lo 0 and hi 5, a value of 5 lands on plot.Top and 0 on
                    // plot.Bottom.
                    points[n] = new PointF((float)(plot.Left + (s.T - t0) / (t1 - t0) * plot.Width),
                                           (float)(plot.Bottom - (values(s)[i] - lo) / (hi - lo) * plot.Height));
                }
                using (Pen p = new Pen(Colours[i], 2))
                    g.DrawLines(p, points);
            }
        }
    }
}
