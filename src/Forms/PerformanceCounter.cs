using System.Diagnostics;

namespace QuadSequencer.Forms
{
    /// <summary>
    /// A steady millisecond clock for timing the steps of a run.
    /// </summary>
    public static class PerformanceCounter
    {
        static readonly Stopwatch Clock = Stopwatch.StartNew();

        public static long Milliseconds()
        {
            return Clock.ElapsedMilliseconds;
        }
    }
}
