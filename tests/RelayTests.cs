/*
 * Integration tests that run each case against a stub relay board script started on a fresh /tmp
 * path, which prints each frame it receives as a line on standard output. The constructor waits
 * until that port file exists. Frame reads the next printed line, and Run starts the built program
 * as a child process and returns its exit code with the combined output.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using SerialRelayLib;
using Xunit;

namespace SerialRelay.Tests
{
    // Each test gets a port of its own from stubs/relay-board.
    public class RelayTests : IDisposable
    {
        string port = "/tmp/" + Path.GetRandomFileName();
        Process board;

        public RelayTests()
        {
            board = Process.Start(new ProcessStartInfo("sh", "../../../../stubs/relay-board " + port) { RedirectStandardOutput = true });
            while (!File.Exists(port)) Thread.Sleep(50);
        }

        /// <summary>
        /// Kill(true) ends the whole process tree, so anything the script started stops too.
        /// </summary>
        public void Dispose() { board.Kill(true); }

        string Frame()
        {
            Task<string> line = board.StandardOutput.ReadLineAsync();
            // Returns "none" after 5000 ms without a line, so a missing frame fails the equality
            // assert instead of blocking the test.
            return line.Wait(5000) ? line.Result : "none";
        }

        static int Run(out string output, params string[] args)
        {
            Process program = Process.Start(new ProcessStartInfo("dotnet", "SerialRelay.dll " + string.Join(" ", args)) { RedirectStandardOutput = true, RedirectStandardError = true });
            output = program.StandardOutput.ReadToEnd() + program.StandardError.ReadToEnd();
            program.WaitForExit();
            return program.ExitCode;
        }

        [Fact]
        public void OpenFailsWithReasonThenOpensBoardAndClearsIt()
        {
            SerialRelayLib.SerialRelay relay = new SerialRelayLib.SerialRelay();
            Assert.False(relay.Open(port + "-none"));
            Assert.NotEmpty(relay.LastError);
            Assert.True(relay.Open(port));
            Assert.Empty(relay.LastError);
        }

        [Fact]
        public void SendCommandWritesFramesOnlyOnOpenPortForChannels1To4()
        {
            SerialRelayLib.SerialRelay relay = new SerialRelayLib.SerialRelay();
            // These calls come before Open or use channels 0 and 5. Since the two asserted frames
            // are the next lines read, none of these calls wrote anything.
            relay.SendCommand(RelayCommand.Open, 1);
            relay.Open(port);
            relay.SendCommand(RelayCommand.Open, 0);
            relay.SendCommand(RelayCommand.Open, 5);
            relay.SendCommand(RelayCommand.Open, 2);
            relay.SendCommand(RelayCommand.Momentary, 4);
            Assert.Equal("55 56 00 00 00 02 01 ae", Frame());
            Assert.Equal("55 56 00 00 00 04 04 b3", Frame());
        }

        [Fact]
        public void ProgramListsPortsSwitchesRelayAndSaysWhyNot()
        {
            string output;
            Assert.Equal(0, Run(out output));
            // Output is trimmed and compared with GetPorts joined by newlines, matching one
            // WriteLine per port.
            Assert.Equal(string.Join("\n", SerialRelayLib.SerialRelay.GetPorts()), output.Trim());
            Assert.Equal(0, Run(out output, port, "Toggle", "3"));
            Assert.Equal("55 56 00 00 00 03 03 b1", Frame());
            Assert.Equal(1, Run(out output, port + "-none", "Open", "1"));
            Assert.NotEmpty(output);
            // "Shut" is not a RelayCommand name, so Program takes the usage branch.
            Assert.Equal(1, Run(out output, port, "Shut", "1"));
            Assert.StartsWith("Usage", output);
        }
    }
}
