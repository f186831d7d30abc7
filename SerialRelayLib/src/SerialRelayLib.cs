using System;
using System.IO.Ports;

namespace SerialRelayLib
{
    public enum RelayCommand
    { Open = 1, Close = 2, Toggle = 3, Momentary = 4 };

    public class SerialRelay
    {
        /// <summary>
        /// Return list of available serial ports names. By example launch
        /// >string[] ports = SerialRelay.GetPorts();
        /// </summary>
        /// <returns>Array of serial ports names.</returns>
        public static string[] GetPorts()
        {
            return SerialPort.GetPortNames();
        }
        /// <summary>
        /// Return last error message. Normal return empty string.
        /// </summary>
        public string LastError
        {
            get
            {
                return _lastError;
            }
        }
        private SerialPort port = new SerialPort();
        private string _lastError = string.Empty;
        byte[] _sums = new byte[] { 0xAB, 0xAD, 0xAE, 0xAF, 0xB0, 0xAE, 0xAF, 0xB0, 0xB1, 0xAF, 0xB0, 0xB1, 0xB2, 0xB0, 0xB1, 0xB2, 0xB3 };
        byte[] frame = new byte[8];

        public SerialRelay()
        {
            // Bytes 0-4 are fixed for every frame. SendCommand rewrites only bytes 5-7.
            frame[0] = 0x55; frame[1] = 0x56; frame[2] = 0x00; frame[3] = 0x00; frame[4] = 0x00; // Header
        }

        /// <summary>
        /// Connect PC to serial relay device. Example
        /// >SerialRelay relay1; string p = "COM5"
        /// >if(relay1.Open(p) == false){/* error */}
        /// </summary>
        /// <param name="portName">COMn port name</param>
        /// <returns>True all fine False - bad.</returns>
        public bool Open(string portName)
        {
            // Cleared up front so that a successful Open always leaves LastError empty.
            _lastError = string.Empty;
            // SerialPort rejects a PortName change while open, so any earlier port is closed
            // first. After a failed Open the object is left with no port open.
            if (port.IsOpen) port.Close();
            port.PortName = portName;
            try
            {
                port.Open();
                return true;
            }
            catch (Exception e)
            {
                _lastError = e.Message;
                return false;
            }
        }
        /// <summary>
        /// Send control command to relay. Example "Open closed relay 2 on SerialRelay device".
        /// >SerialRelay relay1; /* Open port...*/ relay1.SendCommand(RelayCommand.Open, 2);
        /// </summary>
        /// <param name="command">Command as described in protocol.</param>
        /// <param name="channel">Relay channel 1-4</param>
        public void SendCommand(RelayCommand command, int channel)
        {
            // Closed port and bad channel both return without writing or setting LastError.
            if (!port.IsOpen) return;
            if (channel < 1 || channel > 4) return;
            frame[5] = Convert.ToByte(channel);
            frame[6] = Convert.ToByte(command);
            // Checksum is 0xAB plus channel plus command, wrapping in byte arithmetic. For
            // example, channel 2 with Open (1) gives 0xAE, and channel 4 with Momentary (4) gives
            // 0xB3.
            frame[7] = 0xAB; frame[7] += frame[5]; frame[7] += frame[6];
            port.Write(frame, 0, 8);
        }


    }
}
