using System;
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

        #endregion
    }
}
