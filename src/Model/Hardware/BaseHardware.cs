using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Windows;
using System.Windows.Threading;

namespace DalteNo.Model.Hardware
{
    internal abstract class BaseHardware
    {
        // =====================================
        #region Variables

        protected CustomSerialPort serialPort;
        
        protected bool ConfigurationLoaded = false;

        /// <summary>
        /// Not started here; once started it ticks every second on the creating thread's
        /// dispatcher.
        /// </summary>
        protected DispatcherTimer TimerForFirstUse { get; set; } = new DispatcherTimer() { Interval = TimeSpan.FromMilliseconds(1000) };

        #endregion

        // =====================================
        #region Events

        public event EventHandler SettingsSaved;
        /// <summary>
        /// Sends null event args; does nothing without subscribers.
        /// </summary>
        protected void EmitSettingsSaved(){SettingsSaved?.Invoke(this, null);}

        #endregion

        // =====================================
        #region Cleanup

        public void Cleanup()
        {
            // Detach the data handler before subclass cleanup so incoming data is not handled
            // mid-teardown; serialPort must be set, or this throws.
            serialPort._serialPort.DataReceived -= SerialPortDataReceived;
            cleanup();
        }
        
        //To be overridden if specific cleaning needs to be done
        protected abstract void cleanup();

        #endregion

        // =====================================
        #region Hardware comm

        protected abstract void SerialPortDataReceived(object sender, SerialDataReceivedEventArgs e);

        /// <summary>
        /// The bytes of a reply that has not arrived in full: the port may hand one reply over in
        /// several DataReceived events.
        /// </summary>
        private readonly List<int> partialReply = new List<int>();

        /// <summary>
        /// Adds the bytes the port holds now to those kept from earlier events. Once they hold the
        /// 4-byte tag and as many bytes as replyLength gives for it, they are returned as one reply
        /// and the next reply starts afresh; until then this returns null.
        /// </summary>
        protected int[] readReply()
        {
            lock (partialReply)
            {
                while (serialPort._serialPort.IsOpen && serialPort._serialPort.BytesToRead > 0)
                {
                    partialReply.Add((byte)serialPort._serialPort.ReadByte());
                }
                int[] reply = partialReply.ToArray();
                if (reply.Length < 4 || reply.Length < replyLength(((char)reply[0]).ToString() + ((char)reply[1]).ToString() + ((char)reply[2]).ToString() + ((char)reply[3]).ToString(), reply))
                {
                    return null;
                }
                partialReply.Clear();
                return reply;
            }
        }

        /// <summary>
        /// The bytes that the handler of a reply with this tag reads; reply holds what has arrived.
        /// </summary>
        protected abstract int replyLength(string tag, int[] reply);

        #endregion
    }
}
