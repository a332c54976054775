/*
 * Backs the GPS settings page for the receiver on one port. The constructor resolves the receiver
 * object stored under the port name and subscribes to its GPS data and baud rate events. Each GPS
 * packet is copied field by field into thirteen string properties, and each baud report sets the
 * selected combo box value. Three commands ask the same device object to start or stop the data
 * stream or to save the GPS baud setting. Cleanup detaches both handlers and must run when the
 * page is dropped.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class Gps : ViewModelBase
    {
        /// <summary>
        /// Fixed baud rates offered in the combo box, filled in the constructor. The private setter
        /// keeps code outside this class from replacing the list.
        /// </summary>
        public ObservableCollection<int> GpsBaudCmbContent { get; private set; }

        /// <summary>
        /// Key used with SimpleIoc to reach the device in every command and in Cleanup.
        /// </summary>
        private string portName;

        public bool errors = false;

        /// <summary>
        /// Backing fields hold each reading as text, exactly as the device event delivered it.
        /// Nothing in this class parses or converts them.
        /// </summary>
        private string _satsContent;
        private string _fixContent;
        private string _speedContent;
        private string _altContent;
        private string _headContent;
        private string _latContent;
        private string _lonContent;
        private string _voltContent;
        private string _currentContent;
        private string _tempContent;
        private string _rollContent;
        private string _pitchContent;
        private string _yawContent;
        
        public string satsContent
        {
            get
            {
                return _satsContent;
            }
            set
            {
                // String comparison is by value, so a packet that repeats the previous reading
                // raises no PropertyChanged for this field. All thirteen reading setters follow
                // this rule.
                if (_satsContent != value)
                {
                    _satsContent = value;
                    OnPropertyChanged("satsContent");
                }
            }
        }
        
        public string latContent
        {
            get
            {
                return _latContent;
            }
            set
            {
                if (_latContent != value)
                {
                    _latContent = value;
                    OnPropertyChanged("latContent");
                }
            }
        }

        public string fixContent
        {
            get
            {
                return _fixContent;
            }
            set
            {
                if (_fixContent != value)
                {
                    _fixContent = value;
                    OnPropertyChanged("fixContent");
                }
            }
        }

        public string speedContent
        {
            get
            {
                return _speedContent;
            }
            set
            {
                if (_speedContent != value)
                {
                    _speedContent = value;
                    OnPropertyChanged("speedContent");
                }
            }
        }

        public string altContent
        {
            get
            {
                return _altContent;
            }
            set
            {
                if (_altContent != value)
                {
                    _altContent = value;
                    OnPropertyChanged("altContent");
                }
            }
        }

        public string headContent
        {
            get
            {
                return _headContent;
            }
            set
            {
                if (_headContent != value)
                {
                    _headContent = value;
                    OnPropertyChanged("headContent");
                }
            }
        }

        public string lonContent
        {
            get
            {
                return _lonContent;
            }
            set
            {
                if (_lonContent != value)
                {
                    _lonContent = value;
                    OnPropertyChanged("lonContent");
                }
            }
        }

        public int GpsBaudComboBoxValue
        {
            get {return _gpsBaudComboBoxValue ; }
            set
            {
                // The value comes from the BaudRate event. A reported rate that is not in
                // GpsBaudCmbContent is still stored and notified.
                if (_gpsBaudComboBoxValue != value)
                {
                    _gpsBaudComboBoxValue = value;
                    OnPropertyChanged("GpsBaudComboBoxValue");
                }
            }
        }

        public string voltContent
        {
            get
            {
                return _voltContent;
            }
            set
            {
                if (_voltContent != value)
                {
                    _voltContent = value;
                    OnPropertyChanged("voltContent");
                }
            }
        }

        public string currentContent
        {
            get
            {
                return _currentContent;
            }
            set
            {
                if (_currentContent != value)
                {
                    _currentContent = value;
                    OnPropertyChanged("currentContent");
                }
            }
        }

        public string tempContent
        {
            get
            {
                return _tempContent;
            }
            set
            {
                if (_tempContent != value)
                {
                    _tempContent = value;
                    OnPropertyChanged("tempContent");
                }
            }
        }

        public string rollContent
        {
            get
            {
                return _rollContent;
            }
            set
            {
                if (_rollContent != value)
                {
                    _rollContent = value;
                    OnPropertyChanged("rollContent");
                }
            }
        }

        public string pitchContent
        {
            get
            {
                return _pitchContent;
            }
            set
            {
                if (_pitchContent != value)
                {
                    _pitchContent = value;
                    OnPropertyChanged("pitchContent");
                }
            }
        }

        public string yawContent
        {
            get
            {
                return _yawContent;
            }
            set
            {
                if (_yawContent != value)
                {
                    _yawContent = value;
                    OnPropertyChanged("yawContent");
                }
            }
        }

        

        /// <summary>
        /// Can-execute flags handed to the commands when they are first built. All start true. A
        /// bool is passed by value, so setting a flag after its command exists does not change that
        /// command.
        /// </summary>
        private bool _canStartGpsDataStream = true;

        private bool _canStopGpsDataStream = true;
        
        private bool _canSaveGPSB = true;

        public Gps(string portName)
        {
            this.portName = portName;

            // Resolved by port name. Cleanup uses the same key to reach the object these handlers
            // are attached to.
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(this.portName);
           
            usb.GpsData += GpsDataUpdate;
            usb.BaudRate += GpsBaudrateUpdate;

            GpsBaudCmbContent = new ObservableCollection<int>
             {
                 9600,
                 14400,
                 19200,
                 28800,
                 38400,
                 57600,
                 115200
             };
        }


        private void GpsBaudrateUpdate(object sender, int rate)
        {
            // The device's reported rate becomes the selected value. The setter skips the notice
            // if it already matches.
            GpsBaudComboBoxValue = rate;
        }

        private void GpsDataUpdate(object sender, GpsData e)
        {
            // Every field is assigned on each packet, but the equality checks in the setters mean
            // only changed fields notify the view. For example, a packet that differs only in
            // speed raises a single PropertyChanged.
            satsContent = e.sats;
            latContent = e.lat;
            fixContent = e.fix;
            speedContent = e.speed;
            altContent = e.alt;
            headContent = e.head;
            lonContent = e.lon;
            voltContent = e.voltage;
            currentContent = e.current;
            tempContent = e.temp;
            rollContent = e.roll;
            pitchContent = e.pitch;
            yawContent = e.yaw;
        }


        public string Name
        {
            get { return "GPS settings"; }
        }

        private ICommand _StartGpsDataStream;

        public ICommand StartGpsDataStream
        {
            get
            {
                // Built once on first access and cached in the field, so the view always binds to
                // the same command object.
                return _StartGpsDataStream ?? (_StartGpsDataStream = new CommandHandler(() => startGpsDataStream(), _canStartGpsDataStream));
            }
        }

        private ICommand _StopGpsDataStream;

        public ICommand StopGpsDataStream
        {
            get
            {
                return _StopGpsDataStream ?? (_StopGpsDataStream = new CommandHandler(() => stopGpsDataStream(), _canStopGpsDataStream));
            }
        }

        private ICommand _SaveGPSB;

        public ICommand SaveGPSB
        {
            get
            {
                return _SaveGPSB ?? (_SaveGPSB = new CommandHandler(() => saveGPSB(), _canSaveGPSB));
            }
        }

        private int _gpsBaudComboBoxValue;
        

        private void startGpsDataStream()
        {
            // Each command resolves the device again by port name instead of keeping the instance
            // from the constructor.
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.startGpsDataStream();
        }

        private void stopGpsDataStream()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.stopGpsDataStream();
        }

        private void saveGPSB()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.saveGPSB();
        }

        public override void Cleanup()
        {

            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);

            // Removes exactly the two handlers the constructor added. Without this, the device
            // keeps delegates to this view model and keeps updating it.
            usb.GpsData -= GpsDataUpdate;
            usb.BaudRate -= GpsBaudrateUpdate;

            base.Cleanup();
        }
    }
}
