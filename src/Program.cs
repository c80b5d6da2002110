using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace QuadSequencer
{
    public static class Program
    {
        /// <summary>
        /// Loaded at start, saved by the main window when it closes.
        /// </summary>
        public static Settings Settings = Settings.Load();

        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new Forms.Form1());
        }

        public static string SampleDirectory()
        {
            return Path.Combine(Application.StartupPath, "Samples");
        }

        /// <summary>
        /// The assembly's version, such as "v1.0".
        /// </summary>
        public static string VerString()
        {
            Version v = Assembly.GetExecutingAssembly().GetName().Version;
            return "v" + v.Major + "." + v.Minor;
        }
    }
}
