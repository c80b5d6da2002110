using System.Collections.Generic;
using System.IO;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// The recently used files, most recent first, kept in Program.Settings.
    /// </summary>
    public class RecentFiles
    {
        const int MaxFiles = 8;

        public List<string> List
        {
            get { return Program.Settings.RecentFiles; }
        }

        /// <summary>
        /// Moves the file to the front; the oldest falls off past MaxFiles.
        /// </summary>
        public void Add(string filename)
        {
            string full = Path.GetFullPath(filename);
            List.Remove(full);
            List.Insert(0, full);
            if (List.Count > MaxFiles)
                List.RemoveRange(MaxFiles, List.Count - MaxFiles);
        }
    }
}
