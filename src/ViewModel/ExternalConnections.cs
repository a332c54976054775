/*
 * Holds the transmitter's external-connection settings. The constructor reads the port name from
 * the serial port and subscribes to the TX instance that SimpleIoc keeps under that name, and each
 * ExternalConnections event overwrites all six properties. The four content lists are the choices
 * offered, and ValidateSettings reads the three port roles to spot a clash before settings are
 * saved. Cleanup resolves the same keyed TX and removes the handler, so it must run before this
 * view model is discarded.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using System.Linq;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// What the transmitter's Bluetooth, expansion connector and USB port carry, the external baud
    /// and the two idle and MavLink flags.
    /// </summary>
    public class ExternalConnections : ViewModelBase
    {
        /// <summary>
        /// Only the name is kept, not the serial port, so Cleanup finds the TX by this key alone.
        /// </summary>
        private string portName;

        public ExternalConnections(CustomSerialPort serialPort)
        {
            // The name is read once here. Cleanup uses this stored value, so it reaches the same
            // TX even if the serial port object is gone by then.
            portName = serialPort.getPortName();
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.ExternalConnections += externalConnectionsUpdate;
        }

        public ObservableCollection<string> BluetoothContent { get; private set; } = new ObservableCollection<string> { "Radio modem", "DalteNo Mavlink" };
        public ObservableCollection<string> ExpansionConContent { get; private set; } = new ObservableCollection<string> { "Radio modem", "Taranis telemetry", "DalteNo Mavlink" };
        public ObservableCollection<string> UsbFunctionContent { get; private set; } = new ObservableCollection<string> { "GUI config", "Radio modem", "DalteNo Mavlink" };
        /// <summary>
        /// The baud is held as the number itself, not as an index as in Rf. An event baud missing
        /// from this list is therefore still stored in BaudrateValue.
        /// </summary>
        public ObservableCollection<int> BaudrateContent { get; private set; } = new ObservableCollection<int> { 9600, 19200, 38400, 57600, 115200 };

        private string _BluetoothValue;
        public string BluetoothValue
        {
            get
            {
                return _BluetoothValue;
            }
            set
            {
                if (_BluetoothValue != value)
                {
                    _BluetoothValue = value;
                    OnPropertyChanged("BluetoothValue");
                }
            }
        }

        private string _ExpansionConValue;
        public string ExpansionConValue
        {
            get
            {
                return _ExpansionConValue;
            }
            set
            {
                if (_ExpansionConValue != value)
                {
                    _ExpansionConValue = value;
                    OnPropertyChanged("ExpansionConValue");
                }
            }
        }

        private string _UsbFunctionValue;
        public string UsbFunctionValue
        {
            get
            {
                return _UsbFunctionValue;
            }
            set
            {
                if (_UsbFunctionValue != value)
                {
                    _UsbFunctionValue = value;
                    OnPropertyChanged("UsbFunctionValue");
                }
            }
        }

        private int _BaudrateValue;
        public int BaudrateValue
        {
            get
            {
                return _BaudrateValue;
            }
            set
            {
                if (_BaudrateValue != value)
                {
                    _BaudrateValue = value;
                    OnPropertyChanged("BaudrateValue");
                }
            }
        }

        private bool _AutoDetectRXIdleChecked;
        public bool AutoDetectRXIdleChecked
        {
            get
            {
                return _AutoDetectRXIdleChecked;
            }
            set
            {
                if (_AutoDetectRXIdleChecked != value)
                {
                    _AutoDetectRXIdleChecked = value;
                    OnPropertyChanged("AutoDetectRXIdleChecked");
                }
            }
        }

        private bool _MavlinkDecodingChecked;
        public bool MavlinkDecodingChecked
        {
            get
            {
                return _MavlinkDecodingChecked;
            }
            set
            {
                if (_MavlinkDecodingChecked != value)
                {
                    _MavlinkDecodingChecked = value;
                    OnPropertyChanged("MavlinkDecodingChecked");
                }
            }
        }

        /// <summary>
        /// True when the settings must not be saved: the radio modem can serve one port only.
        /// </summary>
        public bool ValidateSettings()
        {
            // Counts how many of the three roles equal "Radio modem". With Bluetooth and USB both
            // set to it, the count is 2 and the result is true; with one or none, the result is
            // false. Roles that are still null before the first event count as no modem.
            return new[] { BluetoothValue, ExpansionConValue, UsbFunctionValue }.Count(v => v == "Radio modem") > 1;
        }

        /// <summary>
        /// The event's names differ from the properties' names: usbProtocol feeds UsbFunctionValue,
        /// bluetoothDetRxIdle feeds AutoDetectRXIdleChecked, and mavLinkEnableTxDecode feeds
        /// MavlinkDecodingChecked. Each setter notifies only if its value changed.
        /// </summary>
        private void externalConnectionsUpdate(object sender, ExternalConnectionsEventArg arg)
        {
            BluetoothValue = arg.bluetooth;
            ExpansionConValue = arg.expansionCon;
            UsbFunctionValue = arg.usbProtocol;
            BaudrateValue = arg.baudrate;
            AutoDetectRXIdleChecked = arg.bluetoothDetRxIdle;
            MavlinkDecodingChecked = arg.mavLinkEnableTxDecode;
        }

        /// <summary>
        /// Must resolve with the same key as the constructor; otherwise the TX event keeps this
        /// object reachable.
        /// </summary>
        public override void Cleanup()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.ExternalConnections -= externalConnectionsUpdate;
            base.Cleanup();
        }

        public string Name
        {
            get { return "External connections"; }
        }
    }
}
