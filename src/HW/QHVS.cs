using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace QuadSequencer.HW
{
    /// <summary>
    /// A sequence of output states for the four outputs, and the run order through it. Saved with
    /// XmlSerializer, so members are public fields and every class has a parameterless
    /// constructor.
    /// </summary>
    public class QHVS
    {
        public enum Mode { Float, Ground, MeasureV, ApplyV };

        /// <summary>
        /// HighOpen comes first, so a new state and a new grid row are open.
        /// </summary>
        public enum IO { HighOpen, LowClosed };

        private static readonly string[] ModeNames = { "Float", "Ground", "Measure V", "Apply V" };
        private static readonly string[] TTLNames = { "High", "Low" };
        private static readonly string[] ContactNames = { "Open", "Closed" };

        public class State
        {
            public Mode[] Output = new Mode[4];
            public IO[] Digital = new IO[4];
            public int[] Voltage = new int[4];

            public State()
            {
            }

            public State(State other)
            {
                Output = (Mode[])other.Output.Clone();
                Digital = (IO[])other.Digital.Clone();
                Voltage = (int[])other.Voltage.Clone();
            }

            /// <summary>
            /// Voltages only count where the output applies them.
            /// </summary>
            public bool SameAs(State other)
            {
                for (int i = 0; i < 4; i++)
                {
                    if (Output[i] != other.Output[i] || Digital[i] != other.Digital[i])
                        return false;
                    if (Output[i] == Mode.ApplyV && Voltage[i] != other.Voltage[i])
                        return false;
                }
                return true;
            }
        }

        public class HardwareSettings
        {
            /// <summary>
            /// Current range names as the device knows them; index 0 is the default range.
            /// </summary>
            public static string[] RangeNames = { "Auto", "Low", "High" };

            public bool DigitalTTL;
            public bool FrontPanelLights;
            public bool LinearPlate;
            public bool FloatAndOpenAtEnd;
            public bool DisarmAtEnd;
            public int[] CurrentRangeIndex = new int[4];

            /// <summary>
            /// Starts from the hardware settings saved last. Inside QHVS the name Program is the
            /// step list, so the class is reached by its full name.
            /// </summary>
            public HardwareSettings()
            {
                var s = QuadSequencer.Program.Settings;
                DigitalTTL = s.DigitalTTL;
                FrontPanelLights = s.FrontPanelLights;
                LinearPlate = s.LinearPlate;
                FloatAndOpenAtEnd = s.FloatAndOpenAtEnd;
                DisarmAtEnd = s.DisarmAtEnd;
                CurrentRangeIndex = (int[])s.CurrentRangeIndex.Clone();
            }

            public HardwareSettings(HardwareSettings other)
            {
                DigitalTTL = other.DigitalTTL;
                FrontPanelLights = other.FrontPanelLights;
                LinearPlate = other.LinearPlate;
                FloatAndOpenAtEnd = other.FloatAndOpenAtEnd;
                DisarmAtEnd = other.DisarmAtEnd;
                CurrentRangeIndex = (int[])other.CurrentRangeIndex.Clone();
            }
        }

        public class ProgramStep
        {
            public class ErrorItem
            {
                public enum Column { Name, Duration, Target, Count };

                public Column ErrorColumn;
                public string Description;
            }

            public string Name;
            /// <summary>
            /// Seconds.
            /// </summary>
            public double Duration;
            public bool WaitForTrigger;
            public State State = new State();
            public string RepeatTargetName;
            public int RepeatCount;

            // Only used while running or checking, never saved.
            [XmlIgnore]
            public int RepeatCountdown;
            [XmlIgnore]
            public List<ErrorItem> Errors = new List<ErrorItem>();

            public ProgramStep()
            {
            }

            public ProgramStep(ProgramStep other)
            {
                Name = other.Name;
                Duration = other.Duration;
                WaitForTrigger = other.WaitForTrigger;
                State = new State(other.State);
                RepeatTargetName = other.RepeatTargetName;
                RepeatCount = other.RepeatCount;
            }

            internal void AddError(ErrorItem.Column column, string description)
            {
                Errors.Add(new ErrorItem { ErrorColumn = column, Description = description });
            }
        }

        public List<ProgramStep> Program = new List<ProgramStep>();

        /// <summary>
        /// Index of the step given last by NextStep; -1 before the first.
        /// </summary>
        private int CurrentStep = -1;

        public void Restart()
        {
            CurrentStep = -1;
            foreach (var step in Program)
                step.RepeatCountdown = step.RepeatCount;
        }

        /// <summary>
        /// After a step with a jump target the run goes back to the target while its countdown
        /// lasts; once it runs out the countdown is set back, so an outer loop repeats it again.
        /// </summary>
        /// <returns>null at the end, and on every call after it</returns>
        public ProgramStep NextStep(out int stepnum)
        {
            if (CurrentStep < 0)
                CurrentStep = 0;
            else if (CurrentStep < Program.Count)
            {
                var step = Program[CurrentStep];
                int target = string.IsNullOrEmpty(step.RepeatTargetName) ? -1 : Program.FindIndex(x => x.Name == step.RepeatTargetName);
                if (target != -1 && step.RepeatCountdown > 0)
                {
                    step.RepeatCountdown--;
                    CurrentStep = target;
                }
                else
                {
                    step.RepeatCountdown = step.RepeatCount;
                    CurrentStep++;
                }
            }

            stepnum = CurrentStep;
            return CurrentStep < Program.Count ? Program[CurrentStep] : null;
        }

        /// <summary>
        /// Seconds for the whole run, each step counted as often as the run order gives it. The
        /// place and countdowns of a run in progress are put back afterwards.
        /// </summary>
        public double ProgramRunTime()
        {
            int savedStep = CurrentStep;
            var savedCountdowns = Program.ConvertAll(x => x.RepeatCountdown);

            double total = 0;
            Restart();
            ProgramStep step;
            while ((step = NextStep(out _)) != null)
                total += step.Duration;

            CurrentStep = savedStep;
            for (int i = 0; i < Program.Count; i++)
                Program[i].RepeatCountdown = savedCountdowns[i];
            return total;
        }

        /// <summary>
        /// Fills each step's Errors.
        /// </summary>
        /// <returns>true when no step has an error</returns>
        public bool ProgramValid()
        {
            bool valid = true;
            for (int i = 0; i < Program.Count; i++)
            {
                var step = Program[i];
                step.Errors.Clear();
                if (step.Duration < 0.1)
                    step.AddError(ProgramStep.ErrorItem.Column.Duration, "Duration must be at least 0.1 s");
                if (!string.IsNullOrEmpty(step.Name) && Program.FindIndex(0, i, x => x.Name == step.Name) != -1)
                    step.AddError(ProgramStep.ErrorItem.Column.Name, "Name \"" + step.Name + "\" is used by an earlier step");
                if (!string.IsNullOrEmpty(step.RepeatTargetName))
                {
                    if (Program.FindIndex(0, i + 1, x => x.Name == step.RepeatTargetName) == -1)
                        step.AddError(ProgramStep.ErrorItem.Column.Target, "Jump target \"" + step.RepeatTargetName + "\" is not this step or one before it");
                    if (step.RepeatCount < 1)
                        step.AddError(ProgramStep.ErrorItem.Column.Count, "Jump count must be at least 1");
                }
                valid &= step.Errors.Count == 0;
            }
            return valid;
        }

        public static string ModeName(Mode m)
        {
            return ModeNames[(int)m];
        }

        /// <summary>
        /// A whole number is ApplyV at that voltage, a mode name is that mode at 0 V, anything
        /// else Float.
        /// </summary>
        public static Mode ModeAndVoltageFor(string s, out int voltage)
        {
            if (int.TryParse(s, out voltage))
                return Mode.ApplyV;
            voltage = 0;
            int n = Array.IndexOf(ModeNames, s);
            return n == -1 ? Mode.Float : (Mode)n;
        }

        /// <summary>
        /// Names in IO order: TTL levels, or contacts when the pull-up is off.
        /// </summary>
        public static string[] DigitalNames(bool ttl)
        {
            return ttl ? TTLNames : ContactNames;
        }

        public static IO IOFor(string s)
        {
            return (s == TTLNames[(int)IO.LowClosed] || s == ContactNames[(int)IO.LowClosed]) ? IO.LowClosed : IO.HighOpen;
        }
    }
}
