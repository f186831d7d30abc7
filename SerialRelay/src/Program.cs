/*
 * Command-line front end for the relay library. With no arguments it prints each port name from
 * GetPorts. Otherwise it checks the port, command name and channel, opens the port and sends one
 * command, and the exit code is 0 or 1.
 */
using System;
using SerialRelayLib;

namespace SerialRelay
{
    class Program
    {
        /// <summary>
        /// Without arguments print serial ports names, else open PORT and send COMMAND to relay CHANNEL.
        /// </summary>
        /// <returns>0 all fine 1 - bad.</returns>
        static int Main(string[] args)
        {
            int channel;
            if (args.Length == 0)
            {
                foreach (string p in SerialRelayLib.SerialRelay.GetPorts()) Console.WriteLine(p);
                return 0;
            }
            // Enum.IsDefined with a string matches member names exactly and case-sensitively, so
            // "open" or a numeric string fails here and prints usage.
            if (args.Length != 3 || !Enum.IsDefined(typeof(RelayCommand), args[1]) || !int.TryParse(args[2], out channel))
            {
                Console.Error.WriteLine("Usage: SerialRelay [PORT Open|Close|Toggle|Momentary CHANNEL]");
                return 1;
            }
            SerialRelayLib.SerialRelay relay = new SerialRelayLib.SerialRelay();
            if (relay.Open(args[0]) == false)
            {
                Console.Error.WriteLine(relay.LastError);
                return 1;
            }
            relay.SendCommand(Enum.Parse<RelayCommand>(args[1]), channel);
            return 0;
        }
    }
}
