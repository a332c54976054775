/*
 * Watches for serial ports of one USB device type by running a WMI query on each timer tick,
 * creating a CustomSerialPort for each new port name and dropping entries whose names disappear. A
 * new port is reported through serialPortNameAdded only once its Connected event fires, while
 * removals go out through serialPortNameRemoved as a port name. Every sixth tick, ports that are
 * not yet connected are probed again, and duplicate entries for the same name are discarded. Scans
 * and the public reboot, firmware and cleanup methods all lock serialPorts and stop the shared
 * timer while they work. The constructor scans once, but polling begins only after StartTimer.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Timers;

namespace DalteNo.Model
{
    class USBConnector
    {
        /// <summary>
        /// Static, so every USBConnector instance shares this one timer, and each constructor adds
        /// its own Elapsed handler to it.
        /// </summary>
        private static Timer myTimer = new Timer();
        private static readonly Regex PidVidRegex = new Regex(@"VID_(?<vid>.*)\&.*PID_(?<pid>[^\\|\&]*)(?(\&)&MI_(?<mi>[^\\]*))", RegexOptions.IgnoreCase);
        private List<CustomSerialPort> serialPorts = new List<CustomSerialPort>();
        private const byte USB_TRANSFER_SHAKE = 0x90;
        private int checkForFailedConnectionsCount = 0;

        public event EventHandler<string> serialPortNameRemoved;
        public event EventHandler<CustomSerialPort> serialPortNameAdded;

        [DllImport("user32.dll", SetLastError = true)]
        static extern IntPtr RegisterDeviceNotification(IntPtr hRecipient, IntPtr NotificationFilter, UInt32 Flags);

        public USBConnector()
        {
            myTimer.Elapsed += new ElapsedEventHandler(MyTimer_Elapsed);
            myTimer.Interval = 50; // 1000 ms is one second
            // The initial scan only adds ports and reports no removals; a failed query gives null,
            // which is treated here as an empty list.
            checkForNewHardware(getPortNames() ?? new List<String>());
        }
        /// <summary>
        /// Construction does not start the timer, so no polling or probing happens until this is
        /// called.
        /// </summary>
        public void StartTimer()
        {
            myTimer.Start();
        }

        protected virtual void OnSerialPortNameRemoved(string portName)
        {
            serialPortNameRemoved?.Invoke(this, portName);
        }

        protected virtual void OnSerialPortNameAdded(CustomSerialPort serialPort)
        {
            serialPortNameAdded?.Invoke(this, serialPort);
        }

        /// <summary>
        /// The timer stays stopped during the whole scan so ticks on pool threads cannot overlap,
        /// and the scan holds serialPorts, so a reboot or Cleanup on another thread waits for it.
        /// A failed port query skips the added and removed checks.
        /// </summary>
        private void MyTimer_Elapsed(object sender, ElapsedEventArgs e)
        {
            lock (serialPorts)
            {
                myTimer.Stop();
                List<String> portNames = getPortNames();
                if (portNames != null)
                {
                    checkForNewHardware(portNames);
                    checkForHardwareDC(portNames);
                }
                checkForFailedConnections();

                if (!myTimer.Enabled)
                {
                    myTimer.Start();
                }
            }
        }

        /// <summary>
        /// The handler detaches itself before raising serialPortNameAdded, so a port is announced
        /// at most once even if Connected fires again.
        /// </summary>
        private void newHardware(CustomSerialPort serialPort)
        {
            serialPort.Connected -= newHardware;
            OnSerialPortNameAdded(serialPort);
        }

        private void checkForFailedConnections()
        {
            // The counter goes 0 to 5 over five ticks, and the sixth tick runs the probe and
            // resets it, so probing happens on every sixth tick.
            if (checkForFailedConnectionsCount == 5)
            {

                // Iterates backwards so that RemoveAt(i) does not shift the entries still to be
                // visited.
                for (int i = serialPorts.Count - 1; i >= 0; i--)
                {
                    try
                    {
                        if (!serialPorts[i].connected)
                        {

                            // When more than one entry shares this port name, the unconnected one
                            // is dropped instead of probed, and the other entries keep the name
                            // tracked.
                            if (serialPorts.FindAll(x => x.getPortName() == serialPorts[i].getPortName()).Count > 1)
                            {
                                serialPorts.RemoveAt(i);
                            }
                            else
                            {
                                // An unconnected port gets two probes: the text command "$CHEC",
                                // then a two-byte message that starts with USB_TRANSFER_SHAKE.
                                if (serialPorts.Count - 1 >= i && serialPorts[i] != null)
                                {
                                    serialPorts[i].SendData("$CHEC");
                                }

                                byte[] data = new byte[2];
                                data[0] = USB_TRANSFER_SHAKE;
                                data[1] = 0x6F;
                                if (serialPorts.Count - 1 >= i && serialPorts[i] != null)
                                {
                                    serialPorts[i].SendData(data, 0, 2);
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }
                checkForFailedConnectionsCount = 0;
            }
            else
            {
                checkForFailedConnectionsCount++;
            }
        }

        /// <summary>
        /// Every tracked port missing from the list is reported removed.
        /// </summary>
        private void checkForHardwareDC(List<String> portNames)
        {
            // Each tracked port whose name is absent is first announced, then cleaned up, then
            // removed; the backwards loop keeps RemoveAt from skipping entries.
            for (int i = serialPorts.Count - 1; i >= 0; i--)
            {
                try
                {
                    if (!portNames.Contains(serialPorts[i].getPortName()))
                    {
                        // A port in software update mode is reported with "softwareUpdate"
                        // appended, so "COM5" is reported as "COM5softwareUpdate".
                        if (serialPorts[i].softwareUpdateMode)
                        {
                            OnSerialPortNameRemoved(serialPorts[i].getPortName() + "softwareUpdate");
                        }
                        else
                        {
                            OnSerialPortNameRemoved(serialPorts[i].getPortName());
                        }
                        serialPorts[i].Cleanup();
                        serialPorts.RemoveAt(i);
                    }
                }
                catch
                {

                }
            }
        }

        private void checkForNewHardware(List<String> portNames)
        {
            foreach (string portName in portNames)
            {
                // Null, empty and already tracked names are skipped, so a name seen on every scan
                // gets only one CustomSerialPort.
                if (portName != null && portName != "" && !serialPorts.Exists(x => x.getPortName() == portName))
                {
                    CustomSerialPort serialPort = new CustomSerialPort(portName);
                    serialPort.Connected += newHardware;
                    serialPorts.Add(serialPort);
                }
            }
        }

        private List<String> getPortNames()
        {
            List<String> portNames = new List<string>();
            try
            {
                // Asks WMI for Win32_SerialPort entries whose PNPDeviceID contains one fixed
                // vendor and product ID pair, and collects their DeviceID values as port names.
                using (var search = new ManagementObjectSearcher("root\\CIMV2", "SELECT DeviceID FROM Win32_SerialPort WHERE PNPDeviceID LIKE \"%VID_1FC9&PID_0083%\""))
                {
                    foreach (var port in search.Get())
                    {
                        portNames.Add(port["DeviceID"].ToString());
                    }
                }
            }
            catch (ManagementException)
            {
                // The query failed: null, so that no tracked port is taken for unplugged.
                return null;
            }
            // An empty list means the query succeeded but found no device, so every tracked port
            // will be reported removed.
            return portNames;
        }

        /// <summary>
        /// Expects portName to be tracked, because Find returns null otherwise and the chained call
        /// throws. It reports the removal without the suffix, switches the device to update mode,
        /// waits for the send buffer to empty, then cleans up and drops the entry.
        /// </summary>
        public void rebootForFirmwareUpdate(string portName)
        {
            lock (serialPorts)
            {
                myTimer.Stop();
                OnSerialPortNameRemoved(portName);
                serialPorts.Find(x => x.getPortName() == portName).putInSoftwareUpdateMode();

                while (serialPorts.Find(x => x.getPortName() == portName)._serialPort.BytesToWrite > 0) ;//wait for commands to be sent

                serialPorts.Find(x => x.getPortName() == portName).Cleanup();
                // Once the entry is dropped, a later scan that sees this name again creates a new
                // CustomSerialPort for it.
                serialPorts.Remove(serialPorts.Find(x => x.getPortName() == portName));
                if (!myTimer.Enabled)
                {
                    myTimer.Start();
                }
            }
        }

        /// <summary>
        /// Reports the removal with the same "softwareUpdate" suffix that checkForHardwareDC uses,
        /// then cleans up and drops the entry without sending anything to the device.
        /// </summary>
        public void removeAfterFirmwareUpdate(string portName)
        {
            lock (serialPorts)
            {
                myTimer.Stop();
                OnSerialPortNameRemoved(portName + "softwareUpdate");
                serialPorts.Find(x => x.getPortName() == portName).Cleanup();
                serialPorts.Remove(serialPorts.Find(x => x.getPortName() == portName));
                if (!myTimer.Enabled)
                {
                    myTimer.Start();
                }
            }
        }

        /// <summary>
        /// Follows the same order as rebootForFirmwareUpdate, but sends the "$REBO" text command in
        /// place of the switch to update mode.
        /// </summary>
        public void reboot(String portName)
        {
            lock (serialPorts)
            {
                myTimer.Stop();
                OnSerialPortNameRemoved(portName);
                serialPorts.Find(x => x.getPortName() == portName).SendData("$REBO");

                while (serialPorts.Find(x => x.getPortName() == portName)._serialPort.BytesToWrite > 0) ;//wait for commands to be sent

                serialPorts.Find(x => x.getPortName() == portName).Cleanup();
                serialPorts.Remove(serialPorts.Find(x => x.getPortName() == portName));
                if (!myTimer.Enabled)
                {
                    myTimer.Start();
                }
            }
        }

        /// <summary>
        /// Unhooks this connector from the shared timer and leaves the timer stopped; a new
        /// connector's StartTimer resumes scanning.
        /// </summary>
        public void Cleanup()
        {
            lock (serialPorts)
            {
                myTimer.Stop();
                // Only this instance's handler is removed, so handlers added by other instances
                // stay attached to the shared timer.
                myTimer.Elapsed -= MyTimer_Elapsed;

                // Clean up each serial port
                foreach (CustomSerialPort serialPort in serialPorts)
                {
                    // Ports are disposed here rather than passed to CustomSerialPort.Cleanup, and
                    // no removal events are raised for them.
                    serialPort.Dispose(); // Ensure each CustomSerialPort is disposed of properly
                }
                serialPorts.Clear();
            }
        }
    }
}
