/*
 * Reopens one reused SerialPort under a given name, returning false and keeping the exception
 * message rather than throwing.
 */
using System;
using System.IO.Ports;

namespace SerialRelay
{
    public class SerialRelay
    {
        SerialPort port = new SerialPort();
        string _lastError = string.Empty;

        public bool Open(string portName)
        {
            _lastError = string.Empty;
            // The port must be closed first, because SerialPort rejects a PortName change while
            // open.
            if (port.IsOpen)
                port.Close();

            port.PortName = portName;
            try
            {
                port.Open();
                return true;
            }
            catch (Exception ex)
            {
                // Cleared on entry, so after a successful open this stays empty.
                _lastError = ex.Message;
                return false;
            }
        }
    }
}
