/*
 * Simulates the device with a Fake430 form shown beside a parent control. Prepare stores the next
 * state, and Do turns it into State and pushes it to the form. Each TimerTick, and each Do, copies
 * interlock, armed, trigger latch and per-channel readings from the form and raises
 * OnUpdatedEvent. The form is created in the constructor, so Dlg is set before any other member
 * uses it.
 */
using System;
using System.Windows.Forms;
using static QuadSequencer.HW.QHVS;

namespace QuadSequencer.HW
{
    public class Sim430 : I430
    {
        private Forms.Fake430 Dlg;
        private readonly Control Parent;

        private bool TimerActive;
        private State NextState;

        public Sim430( Control parent )
        {
            Parent = parent;
            ShowDialog( );
        }

        public void ShowDialog()
        {
            // Reuses one dialog; later calls only show it again and bring it forward.
            if ( Dlg == null )
            {
                Dlg = new Forms.Fake430();
                // The top is clamped so the dialog stays on screen, e.g. a 1080-pixel screen and a
                // 300-pixel dialog give a top of at most 780, otherwise just below the parent.
                var maxTop = Screen.FromControl(Dlg).Bounds.Height - Dlg.Height;
                Dlg.Location = new System.Drawing.Point( Parent.Left, Math.Min(maxTop, Parent.Bottom) )  ;
                Dlg.Show( Parent );
            }
            else
            {
                Dlg.Visible = true;
                Dlg.BringToFront( );
            }
        }

        public override bool Open( )
        {
            TimerActive = true;
            return true;
        }

        private void GetInfo()
        {
            TimerActive = false;

            Interlock = Dlg.Interlock;

            if (Armed != Dlg.Armed)
            {
                Armed = Dlg.Armed;
                OnArmedChanged?.Invoke( Armed );
            }

            // A latch that nobody has read yet is kept; the dialog's value is copied only while
            // the latch is clear.
            if (!_TriggerLatch)
                TriggerLatch = Dlg.TriggerLatch;

            for ( var i = 0; i < 4; ++i )
            {
                Readings[i].Voltage = Dlg.GetV(i);
                Readings[i].Current = Dlg.GetI(i);
            }

            // Invoked without a null check, so a handler must be assigned before the first tick;
            // it receives Dlg.Readings rather than this instance's Readings.
            OnUpdatedEvent( this, State, Dlg.Readings );

            TimerActive = true;
        }

        public override void TimerTick( )
        {
            // TimerActive is not checked, so ticks poll the dialog whether or not Open has run.
            GetInfo();
        }

        public override void Prepare( State state )
        {
            NextState = state;
        }

        public override void Do( )
        {
            // Prepare must have been called first, since State is built from NextState.
            State = new State( NextState );
            Dlg.Apply( NextState );

            GetInfo();
        }

        public override void Apply( HardwareSettings hws )
        {
            Dlg.Apply( hws );
            HWSettings = new HardwareSettings( hws ); // kind of silly but whatever
        }

        public override void Disarm()
        {
            Dlg.Disarm();
        }

        public override void Disconnect()
        {
            // Only the flag is cleared; the dialog stays open.
            TimerActive = false;
        }

    }
}
