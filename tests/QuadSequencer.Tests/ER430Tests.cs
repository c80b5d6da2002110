/*
 * Tests ER430 over a pseudo-terminal in one ordered exchange. Reply writes the device's text to
 * the master side, then calls SerialPort's non-public OnDataReceived so that ER430's handler
 * parses it. Pty.ReadUntil collects the commands ER430 wrote up to a given ending. The steps must
 * stay in this order, because each ReadUntil takes everything written so far and later
 * expectations start where the last one stopped.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using QuadSequencer.HW;
using Xunit;

namespace QuadSequencer.Tests
{
    /// <summary>
    /// The test plays the ER430 on the master side of a pseudo-terminal; ER430 opens the slave as
    /// its serial port. Needs stubs/serial/libptyserial.so preloaded, so that Mono opens a pty.
    /// </summary>
    [Collection("App")]
    public class ER430Tests
    {
        [Fact]
        public void RepliesUpdateTheDeviceAndCommandsReachIt()
        {
            using (var pty = new Pty())
            {
                // The slave path is given to ER430 as its port name.
                var dev = new ER430(pty.SlavePath);
                int updates = 0;
                var armed = new List<bool>();
                var errors = new List<string>();
                // These record the updates, the arming changes and the error texts, so the test
                // can check them after each reply.
                dev.OnUpdatedEvent = (sender, state, readings) => updates++;
                dev.OnArmedChanged = a => armed.Add(a);
                dev.OnErrorWarningEvent = (text, isError) => { if (isError) errors.Add(text); };

                Assert.True(dev.Open());
                // Open is expected to write an escape character and a newline before asking for
                // info.
                Assert.Equal("\u001b\nget info\n", pty.ReadUntil("get info\n"));

                // One line comes in two pieces; nothing is taken before DONE closes the reply.
                Reply(dev, pty, "ER430> O1 MODE ApplyV\r\nER430> O1 VREQ 1500\r\nO1 READV 1490\r\nO1 READI 2.5\r\nD1 Low/Closed\r\n" +
                    "INTERLOCK Closed\r\nPULLUP On\r\nLIGHTS On\r\nR1 High\r\nR2 Nonsense\r\nO2 MODE Gro");
                // No DONE has arrived yet, so nothing has been applied, including the whole lines
                // before the split one.
                Assert.Equal(0, updates);
                // The rest of "Ground", then ARMED and the DONE that closes the reply.
                Reply(dev, pty, "und\r\nARMED Yes\r\nDONE\r\n");

                // One DONE gives exactly one update, and the "ER430> " prefixes do not stop those
                // lines from being parsed.
                Assert.Equal(1, updates);
                Assert.Equal(QHVS.Mode.ApplyV, dev.State.Output[0]);
                Assert.Equal(1500, dev.State.Voltage[0]);
                Assert.Equal(QHVS.Mode.Ground, dev.State.Output[1]);
                Assert.Equal(QHVS.IO.LowClosed, dev.State.Digital[0]);
                Assert.Equal(1490, dev.Readings[0].Voltage);
                Assert.Equal(2.5, dev.Readings[0].Current);
                Assert.True(dev.Interlock);
                Assert.True(dev.Armed);
                // PULLUP On becomes DigitalTTL and LIGHTS On becomes FrontPanelLights.
                Assert.True(dev.HWSettings.DigitalTTL);
                Assert.True(dev.HWSettings.FrontPanelLights);
                // R1 High becomes index 2; the unknown "Nonsense" leaves R2 at 0.
                Assert.Equal(new[] { 2, 0 }, new[] { dev.HWSettings.CurrentRangeIndex[0], dev.HWSettings.CurrentRangeIndex[1] });
                // Arming asks for the whole state again.
                Assert.Equal("get info\n", pty.ReadUntil("get info\n"));

                // This reply has no DONE, yet the disarm notice still flips Armed and the error
                // still reports at once; only texts flagged as errors are kept.
                Reply(dev, pty, "* Disarmed\r\nERROR Overcurrent\r\n");
                Assert.Equal(new[] { true, false }, armed);
                Assert.Equal(new[] { "ERROR Overcurrent" }, errors);
                // Takes the info request that disarming causes, so that the next read starts with
                // the state commands.
                pty.ReadUntil("get info\n");

                var next = new QHVS.State();
                next.Output[0] = QHVS.Mode.ApplyV;
                next.Voltage[0] = -1200;
                next.Output[1] = QHVS.Mode.MeasureV;
                next.Digital[1] = QHVS.IO.LowClosed;
                dev.Prepare(next);
                dev.Do();
                // Each output gets its mode and then its digital line; a voltage is sent only for
                // ApplyV, after those two, and Do ends the list.
                Assert.Equal("set o1 applyv\nset d1 high\nset v1 -1200\nset o2 measurev\nset d2 low\n" +
                    "set o3 float\nset d3 high\nset o4 float\nset d4 high\ndo\n", pty.ReadUntil("do\n"));

                // A copy of the device's settings with lights and pull-up turned off, so Apply has
                // changes to send.
                var hws = new QHVS.HardwareSettings(dev.HWSettings) { FrontPanelLights = false, DigitalTTL = false };
                hws.CurrentRangeIndex = new[] { 1, 2, 0, 1 };
                dev.Apply(hws);
                dev.Disarm();
                // Range indexes 1, 2, 0, 1 go out as names from RangeNames.
                Assert.Equal("lights off\nset pullup off\nset r1 Low\nset r2 High\nset r3 Auto\nset r4 Low\ndisarm\nget info\n",
                    pty.ReadUntil("disarm\nget info\n"));

                // Disconnect runs before the pty's master is closed.
                dev.Disconnect();
            }
        }

        /// <summary>
        /// Writes the device's reply, waits until the port holds all of it, then raises
        /// DataReceived as the runtime would; Mono itself never raises it.
        /// </summary>
        static void Reply(ER430 dev, Pty pty, string text)
        {
            // The private field name must match ER430's for this lookup to work.
            var port = (SerialPort)typeof(ER430).GetField("SerialPort", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dev);
            pty.Write(text);
            var clock = Stopwatch.StartNew();
            // Waits up to 5 s until the port holds all of the text; in ASCII one character is one
            // byte.
            while (port.BytesToRead < Encoding.ASCII.GetByteCount(text) && clock.ElapsedMilliseconds < 5000)
                Thread.Sleep(10);

            // The event args have no public constructor, so one is built by reflection, with
            // SerialData.Chars.
            var args = (SerialDataReceivedEventArgs)Activator.CreateInstance(typeof(SerialDataReceivedEventArgs),
                BindingFlags.NonPublic | BindingFlags.Instance, null, new object[] { SerialData.Chars }, null);
            // Calling this runs the DataReceived handlers that ER430 attached to the port.
            typeof(SerialPort).GetMethod("OnDataReceived", BindingFlags.NonPublic | BindingFlags.Instance, null,
                new[] { typeof(SerialDataReceivedEventArgs) }, null).Invoke(port, new object[] { args });
        }

        sealed class Pty : IDisposable
        {
            /// <summary>
            /// Direct libc calls: the pseudo-terminal is opened and served with the POSIX
            /// functions.
            /// </summary>
            [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
            [DllImport("libc")] static extern int grantpt(int fd);
            [DllImport("libc")] static extern int unlockpt(int fd);
            [DllImport("libc")] static extern IntPtr ptsname(int fd);
            [DllImport("libc")] static extern IntPtr read(int fd, byte[] buf, IntPtr count);
            [DllImport("libc")] static extern IntPtr write(int fd, byte[] buf, IntPtr count);
            [DllImport("libc")] static extern int poll(int[] fds, uint nfds, int timeout);
            [DllImport("libc")] static extern int close(int fd);

            /// <summary>
            /// Linux values of these flags.
            /// </summary>
            const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1;

            readonly int Master;
            public readonly string SlavePath;

            public Pty()
            {
                // O_NOCTTY keeps the pseudo-terminal from becoming the test process's controlling
                // terminal.
                Master = posix_openpt(O_RDWR | O_NOCTTY);
                Assert.True(Master >= 0, "posix_openpt failed");
                // grantpt and unlockpt must run before the slave can be opened; ptsname then gives
                // its path.
                grantpt(Master);
                unlockpt(Master);
                SlavePath = Marshal.PtrToStringAnsi(ptsname(Master));
            }

            public void Write(string text)
            {
                byte[] bytes = Encoding.ASCII.GetBytes(text);
                // Bytes written to the master arrive as input on the slave, that is, on ER430's
                // port.
                write(Master, bytes, (IntPtr)bytes.Length);
            }

            /// <summary>
            /// What the program wrote until it ends with the given text, with any "\r" left out.
            /// </summary>
            public string ReadUntil(string end)
            {
                var sb = new StringBuilder();
                var buf = new byte[4096];
                var clock = Stopwatch.StartNew();
                // Stops as soon as the collected text ends with the expected ending, or after 5 s.
                while (!sb.ToString().EndsWith(end) && clock.ElapsedMilliseconds < 5000)
                {
                    // pollfd: int fd, short events, short revents.
                    var fds = new[] { Master, POLLIN };
                    // The 100 ms timeout brings the loop back to check the clock even when no data
                    // comes.
                    if (poll(fds, 1, 100) > 0)
                        sb.Append(Encoding.ASCII.GetString(buf, 0, (int)read(Master, buf, (IntPtr)buf.Length)));
                }
                // Removing "\r" lets the expected strings be written with "\n" alone.
                return sb.ToString().Replace("\r", "");
            }

            public void Dispose()
            {
                // Closes the master side of the pseudo-terminal.
                close(Master);
            }
        }
    }
}
