/*
 * Backs the general settings page for the receiver on one serial port. The constructor resolves
 * the receiver object stored in SimpleIoc under the port name. It subscribes to that object's id,
 * firmware version, voltage calibration, RF band and power events, and each handler copies the
 * reported value into a bindable property. It also sets the shown hardware type from the port's
 * hardware ID. Two commands ask the same receiver object to reset or to store a new hardware ID.
 * Cleanup detaches every handler the constructor attached and must run when the page is dropped.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace DalteNo.ViewModel
{
    public class General : ViewModelBase
    {
        /// <summary>
        /// Key under which the receiver object is stored in SimpleIoc; the commands and Cleanup
        /// resolve the device through it instead of holding a reference.
        /// </summary>
        private string portName;

        /// <summary>
        /// Last major and minor parts reported by the device. Both start at 0 and are summed for
        /// display, so whichever part arrives first is shown alone.
        /// </summary>
        private double firmwareVersion;
        private double minorFirmwareVersion;

        public ObservableCollection<string> HardwareIdContent { get; set; }
        public ObservableCollection<string> MaxPowerContent { get; set; }

        public Visibility DisplayHardwareId { get; set; }

        private Brush _failsafeComboBoxColor = Brushes.Black;

        public Brush failsafeComboBoxColor
        {
            get { return _failsafeComboBoxColor; }
            private set
            {
                _failsafeComboBoxColor = value;
                OnPropertyChanged("failsafeComboBoxColor");
            }
        }

        private string _IdTextBoxValue;

        public string IdTextBoxValue
        {
            get { return _IdTextBoxValue; }
            set
            {
                // Setters like this one raise PropertyChanged only when the string differs. A
                // repeated reading therefore causes no update in the view.
                if (_IdTextBoxValue != value)
                {
                    _IdTextBoxValue = value;
                    OnPropertyChanged("IdTextBoxValue");
                }
            }
        }

        private string _HardwareIdValue;

        public string HardwareIdValue
        {
            get { return _HardwareIdValue; }
            set
            {
                if (_HardwareIdValue != value)
                {
                    _HardwareIdValue = value;
                    OnPropertyChanged("HardwareIdValue");
                }
            }
        }

        private string _FirmwareVersionTextBoxValue;

        public string FirmwareVersionTextBoxValue
        {
            get { return _FirmwareVersionTextBoxValue; }
            set
            {
                if (_FirmwareVersionTextBoxValue != value)
                {
                    _FirmwareVersionTextBoxValue = value;
                    OnPropertyChanged("FirmwareVersionTextBoxValue");
                }
            }
        }
        
        private int _VoltCalValue;

        public int VoltCalValue
        {
            get { return _VoltCalValue; }
            set
            {
                if (_VoltCalValue != value)
                {
                    // Zero is stored as 1. If the value is 5 and the device reports 0, the view
                    // shows 1. If the value is already 1, a report of 0 still passes the check
                    // above, stores 1 again and raises the change notice.
                    if (value == 0)
                    {
                        value = 1;
                    }
                    _VoltCalValue = value;
                    OnPropertyChanged("VoltCalValue");
                }
            }
        }


        private string _RfbandValue;

        public string RfbandValue
        {
            get { return _RfbandValue; }
            set
            {
                if (_RfbandValue != value)
                {
                    _RfbandValue = value;
                    OnPropertyChanged("RfbandValue");
                }
            }
        }

        private string _MaxPowerValue;

        public string MaxPowerValue
        {
            get { return _MaxPowerValue; }
            set
            {
                if (_MaxPowerValue != value)
                {
                    _MaxPowerValue = value;
                    OnPropertyChanged("MaxPowerValue");
                }
            }
        }


        public General(CustomSerialPort serialPort)
        {
            // The port name is read once here, because every later call reaches the device through
            // it.
            portName = serialPort.getPortName();

            // Fixed choices for the hardware type and the maximum power, filled once here.
            HardwareIdContent = new ObservableCollection<string> { "MicroRx", "CopterRx" };

            MaxPowerContent = new ObservableCollection<string> {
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

            // The device object is resolved by the port name as key. Cleanup resolves it the same
            // way to remove these same handlers.
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);

            usb.Id += idUpdate;
            usb.FirmwareVersion += FirmwareVersionUpdate;

            usb.MinorFirmwareVersion += Usb_MinorFirmwareVersion;

            usb.VoltCal += VoltCalUpdate;
            usb.RfSelBand += RfSelBandUpdate;
            usb.Power += Usb_Power;

            // The hardware ID is tested against the three types in this order. MicroRx and
            // CopterRx show the selector and AdvancedRx hides it. If none matches, HardwareIdValue
            // stays null and DisplayHardwareId keeps its default value, Visible.
            if (GlobalVariables.IsMicroRX(serialPort.getHardwareID()))
            {
                HardwareIdValue = "MicroRx";
                DisplayHardwareId = Visibility.Visible;
            }
            else if (GlobalVariables.IsCopterRX(serialPort.getHardwareID()))
            {
                HardwareIdValue = "CopterRx";
                DisplayHardwareId = Visibility.Visible;
            }
            else if (GlobalVariables.IsAdvancedRX(serialPort.getHardwareID()))
            {
                HardwareIdValue = "AdvancedRx";
                DisplayHardwareId = Visibility.Hidden;
            }
        }

        private void Usb_Power(object sender, PowerRx e)
        {
            // Only the MAX field of the power report is kept.
            MaxPowerValue = e.MAX;
        }

        private void Usb_MinorFirmwareVersion(object sender, double e)
        {
            minorFirmwareVersion = e;
            // For example, major 1 and then minor 0.25 gives "1.250". The "0.000" format always
            // shows three decimals and rounds any further digits.
            FirmwareVersionTextBoxValue = (firmwareVersion + minorFirmwareVersion).ToString("0.000");
        }

        private void VoltCalUpdate(object sender, int value)
        {
            VoltCalValue = value;
        }

        private void RfSelBandUpdate(object sender, string arg)
        {
            RfbandValue = arg;
        }

        private void idUpdate(object sender, int id)
        {
            IdTextBoxValue = id.ToString();
        }

        private void FirmwareVersionUpdate(object sender, double version)
        {
            firmwareVersion = version;
            FirmwareVersionTextBoxValue = (firmwareVersion + minorFirmwareVersion).ToString("0.000");
        }

        private bool _canExecute = true;
        
        private ICommand _ResetHardware;

        public ICommand ResetHardware
        {
            get
            {
                // The command is built on first access and then reused. _canExecute is true and is
                // never changed in this class, so the command is always enabled.
                return _ResetHardware ?? (_ResetHardware = new CommandHandler(() => resetHardware(), _canExecute));
            }
        }

        private ICommand _SaveHardwareId;

        public ICommand SaveHardwareId
        {
            get
            {
                return _SaveHardwareId ?? (_SaveHardwareId = new CommandHandler(() => saveHardwareId(), _canExecute));
            }
        }
       
        private void resetHardware()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.resetHardware();
        }

        private void saveHardwareId()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);

            // Each type name maps to the character sent to the device: MicroRx '2', CopterRx '3',
            // AdvancedRx '4'. Any other value, including null, falls back to '2'.
            if (HardwareIdValue == "MicroRx")
            {

                usb.setHardwareId('2');
            }
            else if (HardwareIdValue == "CopterRx")
            {
                usb.setHardwareId('3');
            }
            else if (HardwareIdValue == "AdvancedRx")
            {
                usb.setHardwareId('4');
            }
            else
            {
                usb.setHardwareId('2');
            }
        }

        public override void Cleanup()
        {
            // This must resolve the same port name as the constructor. The device's events hold
            // delegates to this view model, so skipping this step keeps it receiving updates after
            // the page is gone.
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);

            usb.Id -= idUpdate;
            usb.FirmwareVersion -= FirmwareVersionUpdate;
            usb.MinorFirmwareVersion -= Usb_MinorFirmwareVersion;
            usb.VoltCal -= VoltCalUpdate;
            usb.RfSelBand -= RfSelBandUpdate;
            usb.Power -= Usb_Power;

            base.Cleanup();

        }

        public string Name
        {
            get { return "General settings"; }
        }
    }
}
