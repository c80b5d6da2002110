/*
 * Drives a device over a 115200-baud serial link using a line-based text protocol. Commands go out
 * through Send. The DataReceived handler buffers incoming text, cuts it at newlines and hands each
 * line to Process. Process updates the State, Readings, HWSettings, Interlock, Armed and Trigger
 * fields inherited from I430 and raises its events. Send drops lines while the port is closed, so
 * nothing reaches the device before Open succeeds. TimerTick polls with "get readings", or with
 * "get info" once GetInfoLong, Do or an arm change has asked for a full report. A "DONE" line then
 * publishes the gathered values through OnUpdatedEvent.
 */
using System;
using System.IO.Ports;
using System.Windows.Forms;
using System.Globalization;
using static QuadSequencer.HW.QHVS;
using static QuadSequencer.HW.QHVS.IO;

namespace QuadSequencer.HW
{
    public class ER430 : I430
    {
        /// <summary>
        /// Copied into the port name only inside Open, so a change takes effect on the next Open.
        /// </summary>
        public string COMPort;

        private SerialPort SerialPort;

        /// <summary>
        /// Gates TimerTick polling; it stays false until Open succeeds and is cleared again by
        /// Disconnect.
        /// </summary>
        private bool TimerActive;
        /// <summary>
        /// When set, the next GetInfo asks for "info" instead of "readings" and then clears it, so
        /// each request for a full report is served once.
        /// </summary>
        private bool NextGetInfoLong;

        /// <summary>
        /// Holds received text that has not yet reached a newline, carried over between
        /// DataReceived events.
        /// </summary>
        private string LineIn = "";
        
        public ER430(string comPort)
        {
            COMPort = comPort;
            SerialPort = new SerialPort
            {
                BaudRate = 115200,
                DataBits = 8,
                StopBits = StopBits.One,
                Parity = Parity.None,
            };
            // SerialPort raises DataReceived on a secondary thread, so Process and the events it
            // invokes run off the UI thread.
            SerialPort.DataReceived += SerialPortOnDataReceived;
        }

        private void SerialPortOnDataReceived(object sender, SerialDataReceivedEventArgs serialDataReceivedEventArgs)
        {
            // Data can still arrive around Disconnect; once the port is closed it is ignored.
            if (!SerialPort.IsOpen)
                return;

            LineIn += SerialPort.ReadExisting();

            // Each complete line is consumed and a trailing partial line stays buffered, e.g. "O1
            // READV 500\nO1 RE" processes "O1 READV 500" and keeps "O1 RE" for the next event.
            while (LineIn.Length > 0)
            {
                var endOfPacket = LineIn.IndexOf( "\n", StringComparison.Ordinal );
                if ( endOfPacket == -1 )
                    return;

                // Trim strips the carriage return of CRLF line endings as well as surrounding
                // spaces.
                var line = LineIn.Substring( 0, endOfPacket ).Trim( );
                LineIn = LineIn.Remove( 0, endOfPacket + 1 );

                Process( line );
            }
        }

        private void Process( string line )
        {
            // An optional prompt prefix is removed so the keyword is the first word.
            if ( line.StartsWith( "ER430> " ) )
                line = line.Substring( "ER430> ".Length );

            var split = line.Split( new [] { ' ' } );

            // Keywords not listed are ignored; O1..O4, D1..D4 and R1..R4 map to zero-based channel
            // indices 0..3.
            switch ( split[0] )
            {
                case "WARNING":
                    ProcessWarningError( line, false );
                    break;
                case "ERROR":
                    ProcessWarningError( line, true );
                    break;
                case "O1":
                    ProcessOutput(0, split);
                    break;
                case "O2":
                    ProcessOutput(1, split);
                    break;
                case "O3":
                    ProcessOutput(2, split);
                    break;
                case "O4":
                    ProcessOutput(3, split);
                    break;
                case "D1":
                    ProcessDigital(0, split);
                    break;
                case "D2":
                    ProcessDigital(1, split);
                    break;
                case "D3":
                    ProcessDigital(2, split);
                    break;
                case "D4":
                    ProcessDigital(3, split);
                    break;
                case "TRIGGER":
                    ProcessTrigger(split);
                    break;
                case "INTERLOCK":
                    // Any word other than "Closed" counts as an open interlock.
                    Interlock = ( split[1] == "Closed" );
                    break;
                case "*":
                    ArmDisarm( split );
                    break;
                case "ARMED":
                    ProcessArmed(split);
                    break;
                case "PULLUP":
                    HWSettings.DigitalTTL = ( split[1]=="On" );
                    break;
                case "LIGHTS":
                    HWSettings.FrontPanelLights = (split[1] == "On");
                    break;
                case "R1":
                    ProcessRange(0, split[1]);
                    break;
                case "R2":
                    ProcessRange(1, split[1]);
                    break;
                case "R3":
                    ProcessRange(2, split[1]);
                    break;
                case "R4":
                    ProcessRange(3, split[1]);
                    break;
                // Marks the end of a report; subscribers get the State and Readings objects
                // themselves, which later lines keep updating in place.
                case "DONE":
                    OnUpdatedEvent?.Invoke(this, State, Readings);
                    break;
            }
        }

        private void ProcessRange(int chan, string rname)
        {
            // An unknown range name falls back to index 0.
            var rangeIndex = Array.IndexOf( HardwareSettings.RangeNames, rname );

            if (rangeIndex == -1)
                rangeIndex = 0;

            HWSettings.CurrentRangeIndex[chan] = rangeIndex;
        }

        private void ArmDisarm(string[] split)
        {
            if ( split[1] == "Armed" )
                UpdateArmed( true );
            else if ( split[1] == "Disarmed" )
                UpdateArmed( false );
        }

        /// <summary>
        /// Only a real change raises OnArmedChanged and requests a full report, so repeated "ARMED
        /// Yes" lines don't cause repeated "get info" commands.
        /// </summary>
        private void UpdateArmed(bool newArmed)
        {
            if ( newArmed == Armed )
                return;

            Armed = newArmed;
            OnArmedChanged?.Invoke( newArmed );
            GetInfoLong( );
        }

        /// <summary>
        /// Unlike the "*" line, any word other than "Yes" here counts as disarmed.
        /// </summary>
        private void ProcessArmed(string[] split)
        {
            UpdateArmed( split[1] == "Yes" );
        }

        private void ProcessWarningError( string text, bool isError )
        {
            OnErrorWarningEvent?.Invoke( text, isError );
        }

        private void ProcessTrigger(string[] split)
        {
            // Words other than the two known states leave Trigger and the latch unchanged.
            switch ( split[1] )
            {
                case "Low/Closed":
                    Trigger = LowClosed;
                    break;
                case "High/Open":
                    Trigger = HighOpen;
                    TriggerLatch = true; //only when it transitions from L->H
                    break;
            }
        }

        private void ProcessDigital(int ch0, string[] split)
        {
            // Unknown state words leave the channel's digital value unchanged.
            switch ( split[1] )
            {
                case "Low/Closed":
                    State.Digital[ch0] = LowClosed;
                    break;
                case "High/Open":
                    State.Digital[ch0] = HighOpen;
                    break;
            }
        }

        private void ProcessOutput(int ch0, string[] split)
        {
            // Lines with fewer than three words carry no value and are skipped.
            if ( split.Length < 3 )
                return;

            switch ( split[1] )
            {
                case "MODE":
                    ProcessMode( ch0, split[2] );
                    break;
                case "VREQ":
                    // int.TryParse writes 0 on failure, so an unparsable VREQ value sets the
                    // requested voltage to 0.
                    int.TryParse(split[2], out State.Voltage[ch0]);
                    break;
                case "READV":
                    // Parsed as an integer in the current culture, so text such as "500.5" fails
                    // and stores 0.
                    int.TryParse(split[2], out Readings[ch0].Voltage);
                    break;
                case "READI":
                    // Invariant culture keeps "." as the decimal point whatever the machine's
                    // locale; NumberStyles.Number also accepts a sign and thousands separators.
                    double.TryParse( split[2], NumberStyles.Number, CultureInfo.InvariantCulture, out Readings[ch0].Current );
                    break;
            }
        }

        private void ProcessMode( int ch0, string s )
        {
            // Unknown mode words leave the channel's mode unchanged.
            switch ( s )
            {
                case "Float":
                    State.Output[ch0] = Mode.Float;
                    break;
                case "Ground":
                    State.Output[ch0] = Mode.Ground;
                    break;
                case "MeasureV":
                    State.Output[ch0] = Mode.MeasureV;
                    break;
                case "ApplyV":
                    State.Output[ch0] = Mode.ApplyV;
                    break;
            }
        }

        /// <summary>
        /// Returns false after showing a message box if the port can't be opened. Otherwise it
        /// writes an ESC byte and then an empty line, pausing 50 ms after each and blocking the
        /// caller about 100 ms. It then asks for a full report and starts polling.
        /// </summary>
        public override bool Open( )
        {
            SerialPort.PortName = COMPort;

            try
            {
                SerialPort.Open( );
            }
            catch ( Exception ex )
            {
                MessageBox.Show( "Error opening serial port.\n\n" + ex.Message, "QuadSequencer", MessageBoxButtons.OK, MessageBoxIcon.Hand );
                return false;
            }

            var escByte = new byte[] {27};
            SerialPort.Write(escByte, 0, escByte.Length);
            System.Threading.Thread.Sleep(50);

            SerialPort.WriteLine("");
            System.Threading.Thread.Sleep( 50 );

            GetInfoLong( );

            TimerActive = true;

            return true;
        }

        private void GetInfoLong( )
        {
            NextGetInfoLong = true;
            GetInfo();
        }

        private void GetInfo()
        {
            //stop our automatic output polling. about to request info now and will receive the result of "get info".
            TimerActive = false;

            // The flag chosen above is cleared afterwards, so at most one "get info" follows each
            // GetInfoLong or Do.
            Send( "get " + ( NextGetInfoLong ? "info" : "readings" ) );

            // Polling is re-enabled here whatever its state was before the call.
            TimerActive = true;
            NextGetInfoLong = false;
        }

        public override void TimerTick( )
        {
            // Nothing is sent before Open succeeds or after Disconnect.
            if ( !TimerActive ) return;
            GetInfo();
        }

        private void Send( string line )
        {
            if ( !SerialPort.IsOpen ) return;
            // WriteLine appends SerialPort.NewLine, which defaults to "\n".
            SerialPort.WriteLine( line );
        }

        protected static string DeviceNameFor( Mode m )
        {
            switch ( m )
            {
                // Unrecognised modes are sent as "float", the same as Mode.Float.
                default:
                    return "float";
                case Mode.Float:
                    return "float";
                case Mode.Ground:
                    return "ground";
                case Mode.MeasureV:
                    return "measurev";
                case Mode.ApplyV:
                    return "applyv";
            }
        }

        protected string DeviceNameFor( IO io)
        {
            switch (io)
            {
                case LowClosed:
                    // The names follow the pull-up setting: "low"/"high" with DigitalTTL on,
                    // "closed"/"open" with it off; any value other than LowClosed counts as
                    // high/open.
                    return HWSettings.DigitalTTL ? "low" : "closed" ;
                default:
                    return HWSettings.DigitalTTL ? "high" : "open";
            }
        }

        /// <summary>
        /// Only sends commands and leaves State alone; State changes when the device reports back.
        /// Channels go out 1-based, e.g. index 0 in ApplyV at 1500 sends "set o1 applyv", "set d1
        /// ..." and "set v1 1500". The voltage is sent as given, without LimitVoltage.
        /// </summary>
        public override void Prepare(State state)
        {
            for ( var i = 0; i < 4; ++i )
            {
                var i1 = (i + 1).ToString( CultureInfo.InvariantCulture );
                Send( "set o" + i1 + " " + DeviceNameFor( state.Output[i] ) );
                Send( "set d" + i1 + " " + DeviceNameFor( state.Digital[i] ) );
                if ( state.Output[i] == Mode.ApplyV )
                    Send( "set v" + i1 + " " + state.Voltage[i].ToString( CultureInfo.InvariantCulture ) );
            }
        }

        /// <summary>
        /// Nothing is read back here; the flag makes the next timer tick request a full report.
        /// </summary>
        public override void Do( )
        {
            Send("do");
            //get detailed info after the perform
            NextGetInfoLong = true;
        }

        /// <summary>
        /// Each CurrentRangeIndex entry must be a valid index into RangeNames. HWSettings itself
        /// changes only when the device echoes PULLUP, LIGHTS and R lines.
        /// </summary>
        public override void Apply(HardwareSettings hws)
        {
            Send("lights " + (hws.FrontPanelLights ? "on" : "off"));
            Send("set pullup " + (hws.DigitalTTL ? "on" : "off"));
            Send("set r1 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[0]]);
            Send("set r2 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[1]]);
            Send("set r3 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[2]]);
            Send("set r4 " + HardwareSettings.RangeNames[hws.CurrentRangeIndex[3]]);
        }

        /// <summary>
        /// Armed is not changed here; it follows the device's next report after the requested full
        /// info.
        /// </summary>
        public override void Disarm()
        {
            Send("disarm");
            GetInfoLong();
        }

        public override void Disconnect()
        {
            // Polling stops first so no tick writes while the port is being closed.
            TimerActive = false;

            if ( !SerialPort.IsOpen )
                return;

            // Pending input is discarded before the port closes.
            SerialPort.DiscardInBuffer();
            SerialPort.Close();
        }

    }
}
