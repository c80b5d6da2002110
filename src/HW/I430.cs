/*
 * Defines what every device driver provides: abstract operations to open, stage a State (Prepare),
 * perform it (Do), apply hardware settings, disarm, disconnect and poll. It also holds public
 * fields the drivers keep current and three delegate fields they invoke. The constructor gives
 * each instance its own State, HardwareSettings and four Reading slots, one per channel.
 */
using static QuadSequencer.HW.QHVS;

namespace QuadSequencer.HW
{
    public abstract class I430
    {
        public class Reading
        {
            public int Voltage;
            public double Current;
        }

        public const int MinVoltage = 100;
        public const int MaxVoltage = 3000;

        /// <summary>
        /// Pulls a voltage into ±MinVoltage..±MaxVoltage; 0 goes to MinVoltage.
        /// </summary>
        public static int LimitVoltage(int v)
        {
            // For example, 50 becomes 100, -50 becomes -100, -5000 becomes -3000 and 3500 becomes
            // 3000, while 1500 and -800 pass through.
            if (v > MaxVoltage) v = MaxVoltage;
            else if (v < 0 && v > -MinVoltage) v = -MinVoltage;
            else if (v < -MaxVoltage) v = -MaxVoltage;
            else if (v >= 0 && v < MinVoltage) v = MinVoltage;
            return v;
        }

        public QHVS.State State;
        public HardwareSettings HWSettings;

        public Reading[] Readings;
        public bool Interlock;
        public bool Armed;
        public QHVS.IO Trigger;

        protected bool _TriggerLatch;
        /// <summary>
        /// Reading the property clears the latch, so a latched trigger is reported to just one
        /// reader, once.
        /// </summary>
        public bool TriggerLatch { get { var v = _TriggerLatch; _TriggerLatch = false; return v; } set { _TriggerLatch = value; } }

        public delegate void UpdatedEventHandler( I430 sender, QHVS.State state, Reading[]  readings);
        public delegate void ErrorWarningEventHandler( string text, bool isError );
        public delegate void ArmedChangedEventHandler( bool newArmed );

        /// <summary>
        /// These are plain delegate fields, not events, so any holder can replace them; they are
        /// null until assigned.
        /// </summary>
        public UpdatedEventHandler OnUpdatedEvent;
        public ErrorWarningEventHandler OnErrorWarningEvent;
        public ArmedChangedEventHandler OnArmedChanged;

        protected I430()
        {
            State = new State();
            HWSettings = new HardwareSettings();

            Readings = new Reading[4];
            for (var i = 0; i < 4; ++i)
                Readings[i] = new Reading();
        }

        public abstract bool Open();
        public abstract void Prepare(State state); 
        public abstract void Do( );
        public abstract void Apply(HardwareSettings hws);
        public abstract void Disarm();
        public abstract void Disconnect();
        public abstract void TimerTick( );
    }

}
