/*
 * Backs the transmitter power page. It lists the power levels and the inputs that can switch
 * between them, and fills the low, mid and high levels and the switch input from the Power event
 * of the TX device object. It takes the serial port itself: the port name becomes the lookup key,
 * and the hardware ID decides whether two extra switch sources are offered. No command here sends
 * values back to the device, and Cleanup detaches the event handler.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace DalteNo.ViewModel
{
    public class Power : ViewModelBase
    {
        private string portName;
        public Power(CustomSerialPort serialPort)
        {
            portName = serialPort.getPortName();
            // Twelve levels from Auto through Max. Each of the three level properties holds one of
            // these texts as sent by the device.
            PowerContent = new ObservableCollection<string>
            {
                "Auto",
                "25 mW",
                "50 mW",
                "100 mW",
                "200 mW",
                "300 mW",
                "400 mW",
                "500 mW",
                "600 mW",
                "700 mW",
                "800 mW",
                "Max"
            };

            // Twelve channels for each of two inputs, plus Switch 1, for 25 entries.
            PowerSwitchContent = new ObservableCollection<string>
            {
                "Input 1 ch 1",
                "Input 1 ch 2",
                "Input 1 ch 3",
                "Input 1 ch 4",
                "Input 1 ch 5",
                "Input 1 ch 6",
                "Input 1 ch 7",
                "Input 1 ch 8",
                "Input 1 ch 9",
                "Input 1 ch 10",
                "Input 1 ch 11",
                "Input 1 ch 12",
                "Input 2 ch 1",
                "Input 2 ch 2",
                "Input 2 ch 3",
                "Input 2 ch 4",
                "Input 2 ch 5",
                "Input 2 ch 6",
                "Input 2 ch 7",
                "Input 2 ch 8",
                "Input 2 ch 9",
                "Input 2 ch 10",
                "Input 2 ch 11",
                "Input 2 ch 12",
                "Switch 1"
            };
            // A hardware ID of 65 appends Switch 2 and Rotary pot, for 27 entries; any other ID
            // keeps 25. This is decided once, at construction.
            if (serialPort.getHardwareID () == 65)
            {
                PowerSwitchContent.Add("Switch 2");
                PowerSwitchContent.Add("Rotary pot");
            }
            // The lookup uses the port name read above, so Cleanup reaches the same instance and
            // can remove this handler.
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Power += powerUpdate;
        }

        public ObservableCollection<string> PowerContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> PowerSwitchContent
        {
            get;
            private set;
        }

        private string _LowPowerValue;
        public string LowPowerValue
        {
            get
            {
                return _LowPowerValue;
            }
            set
            {
                if (_LowPowerValue != value)
                {
                    _LowPowerValue = value;
                    OnPropertyChanged("LowPowerValue");
                }
            }
        }

        private string _MidPowerValue;
        public string MidPowerValue
        {
            get
            {
                return _MidPowerValue;
            }
            set
            {
                if (_MidPowerValue != value)
                {
                    _MidPowerValue = value;
                    OnPropertyChanged("MidPowerValue");
                }
            }
        }

        private string _HighPowerValue;
        public string HighPowerValue
        {
            get
            {
                return _HighPowerValue;
            }
            set
            {
                if (_HighPowerValue != value)
                {
                    _HighPowerValue = value;
                    OnPropertyChanged("HighPowerValue");
                }
            }
        }

        private string _PowerSwitchValue;
        public string PowerSwitchValue
        {
            get
            {
                return _PowerSwitchValue;
            }
            set
            {
                if (_PowerSwitchValue != value)
                {
                    _PowerSwitchValue = value;
                    OnPropertyChanged("PowerSwitchValue");
                }
            }
        }

        /// <summary>
        /// Copies the four texts through their setters, so unchanged values raise nothing. A text
        /// missing from the lists is still stored.
        /// </summary>
        private void powerUpdate(object sender, PowerEventArg arg)
        {
            LowPowerValue = arg.low;
            MidPowerValue = arg.mid;
            HighPowerValue = arg.high;
            PowerSwitchValue = arg.powerSwitch;
        }

        /// <summary>
        /// Detaches powerUpdate from the same TX instance and then runs the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Power -= powerUpdate;
            base.Cleanup();
        }

        /// <summary>
        /// Fixed title for this page.
        /// </summary>
        public string Name
        {
            get { return "Power"; }
        }
    }
}
