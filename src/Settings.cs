/*
 * Keeps the window placement, the chart window's state, the recent files and the default hardware
 * settings between starts, read and written whole with XmlSerializer at one fixed path. Load runs
 * when Program.Settings is first set up. A new QHVS.HardwareSettings copies its fields from here,
 * and UpdateFrom copies them back, so settings chosen in one sequence become the starting point
 * for the next.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Xml.Serialization;
using QuadSequencer.HW;

namespace QuadSequencer
{
    /// <summary>
    /// What the program keeps between starts, saved as XML in the user's application data.
    /// </summary>
    public class Settings
    {
        /// <summary>
        /// A new Settings has this false, and the placement fields below it at zero.
        /// </summary>
        public bool LocationAndSizeValid;
        public FormWindowState WindowState;
        public Point WindowLocation;
        public Size WindowSize;

        public bool ChartWindowOpen;
        public Point ChartLocation;
        public Size ChartSize;

        /// <summary>
        /// Most recent first.
        /// </summary>
        public List<string> RecentFiles = new List<string>();

        // The hardware settings that a new QHVS.HardwareSettings starts from.
        public bool DigitalTTL;
        public bool FrontPanelLights;
        public bool LinearPlate;
        public bool FloatAndOpenAtEnd;
        public bool DisarmAtEnd;
        /// <summary>
        /// One index per output into QHVS.HardwareSettings.RangeNames; 0 is the default range.
        /// </summary>
        public int[] CurrentRangeIndex = new int[4];

        static string FileName()
        {
            // On Unix, ApplicationData follows XDG_CONFIG_HOME, which is how the test fixture
            // moves this file into a folder of its own.
            return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "QuadSequencer", "Settings.xml");
        }

        /// <summary>
        /// No file gives the defaults.
        /// </summary>
        public static Settings Load()
        {
            // Only a missing file gives defaults; a file that exists but will not deserialize
            // makes Deserialize throw.
            if (!File.Exists(FileName()))
                return new Settings();
            using (var stream = File.OpenRead(FileName()))
                return (Settings)new XmlSerializer(typeof(Settings)).Deserialize(stream);
        }

        public void Save()
        {
            // File.Create makes no folders, so the folder is created first; this does nothing when
            // the folder already exists.
            Directory.CreateDirectory(Path.GetDirectoryName(FileName()));
            using (var stream = File.Create(FileName()))
                new XmlSerializer(typeof(Settings)).Serialize(stream, this);
        }

        public void UpdateFrom(QHVS.HardwareSettings hws)
        {
            DigitalTTL = hws.DigitalTTL;
            FrontPanelLights = hws.FrontPanelLights;
            LinearPlate = hws.LinearPlate;
            FloatAndOpenAtEnd = hws.FloatAndOpenAtEnd;
            DisarmAtEnd = hws.DisarmAtEnd;
            // Cloned, so that later changes to hws's array do not reach these settings.
            CurrentRangeIndex = (int[])hws.CurrentRangeIndex.Clone();
        }
    }
}
