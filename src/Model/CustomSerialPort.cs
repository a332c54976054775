using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Text;

namespace DalteNo.Model
{
    /// <summary>
    /// One USB serial port and the device behind it. The constructor opens the port (except for
    /// "DummyPort", which has no port behind it) and reads it until the device answers one of the
    /// probes that USBConnector sends:
    /// <list type="bullet">
    /// <item>the firmware answers "$CHEC" with the bytes 'C','H','E','C' and then its hardware ID;</item>
    /// <item>the bootloader answers the shake 0x90 0x6F with 0x90 0x6F and then its hardware ID,
    /// which puts this object in softwareUpdateMode.</item>
    /// </list>
    /// On either answer the hardware ID and softwareUpdateMode are set, connected becomes true,
    /// this object stops reading (the hardware classes drain the port from then on) and raises
    /// Connected. putInSoftwareUpdateMode sends "$BOOT", which restarts the firmware into its
    /// bootloader. Strings are sent in code page 437, so each char goes out as the byte it stands for.
    /// </summary>
    public class CustomSerialPort : IDisposable
    {
        private const string DummyPortName = "DummyPort";
        private const byte USB_TRANSFER_SHAKE = 0x90;

        private readonly string portName;
        private int hardwareID;
        private readonly List<byte> received = new List<byte>();

        /// <summary>
        /// One instance for the object's lifetime; the hardware classes attach to its DataReceived.
        /// </summary>
        public SerialPort _serialPort;

        public bool connected { get; private set; }

        /// <summary>
        /// True when the device answered as the bootloader.
        /// </summary>
        public bool softwareUpdateMode { get; private set; }

        public event Action<CustomSerialPort> Connected;

        public CustomSerialPort(string portName)
        {
            this.portName = portName;
            _serialPort = new SerialPort(portName, 115200) { Encoding = Encoding.GetEncoding(437) };
            if (portName != DummyPortName)
            {
                _serialPort.DataReceived += handshakeReceived;
                try
                {
                    _serialPort.Open();
                }
                catch (Exception)
                {
                    // A port that cannot be opened stays closed: SendData writes nothing to it.
                }
            }
        }

        public string getPortName()
        {
            return portName;
        }

        public int getHardwareID()
        {
            return hardwareID;
        }

        public void setHardwareID(int id)
        {
            hardwareID = id;
        }

        public void SendData(string data)
        {
            byte[] buffer = _serialPort.Encoding.GetBytes(data);
            SendData(buffer, 0, buffer.Length);
        }

        public void SendData(byte[] buffer, int offset, int count)
        {
            if (_serialPort.IsOpen)
            {
                try
                {
                    _serialPort.Write(buffer, offset, count);
                }
                catch (IOException)
                {
                    // The device is gone (unplugged); USBConnector closes its tab on its next scan.
                }
            }
        }

        /// <summary>
        /// Writes the restart command straight into the port's output buffer; softwareUpdateMode
        /// is left alone, it only tells that the bootloader answered.
        /// </summary>
        public void putInSoftwareUpdateMode()
        {
            SendData("$BOOT");
        }

        protected virtual void OnConnected()
        {
            var handler = Connected;
            if (handler != null) handler(this);
        }

        private void handshakeReceived(object sender, SerialDataReceivedEventArgs e)
        {
            lock (received)
            {
                while (!connected && _serialPort.IsOpen && _serialPort.BytesToRead > 0)
                {
                    received.Add((byte)_serialPort.ReadByte());
                }
                if (connected || !handleHandshake(received.ToArray()))
                {
                    return;
                }
                _serialPort.DataReceived -= handshakeReceived;
                received.Clear();
            }
            OnConnected();
        }

        /// <summary>
        /// Looks for a handshake reply in the bytes read so far; true when one was found.
        /// </summary>
        internal bool handleHandshake(byte[] data)
        {
            for (int i = 0; i + 2 < data.Length; i++)
            {
                if (data[i] == USB_TRANSFER_SHAKE && data[i + 1] == 0x6F)
                {
                    softwareUpdateMode = true;
                    hardwareID = data[i + 2];
                    connected = true;
                    return true;
                }
                if (i + 4 < data.Length && Encoding.ASCII.GetString(data, i, 4) == "CHEC")
                {
                    hardwareID = data[i + 4];
                    connected = true;
                    return true;
                }
            }
            return false;
        }

        public void Cleanup()
        {
            _serialPort.DataReceived -= handshakeReceived;
            if (_serialPort.IsOpen)
            {
                _serialPort.Close();
            }
        }

        public void Dispose()
        {
            Cleanup();
            _serialPort.Dispose();
        }
    }
}
