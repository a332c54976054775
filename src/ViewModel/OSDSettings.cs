/*
 * Backs the OSD settings page. The constructor fills the fixed option lists the view binds to,
 * then subscribes to the OSD device object registered in SimpleIoc under the port name. That
 * object's OSDConfig event pushes the device settings into the bound properties. Numeric codes are
 * turned into display strings by the intTostring helpers, and the satellite auto-hide code becomes
 * a bool. A FirmwareVersion event replaces the stored version, which the multi-screen and
 * call-sign setters check through checkFirmwareCompatibility. Cleanup detaches both handlers from
 * the shared device object.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using DalteNo.Other;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class OSDSettings : ViewModelBase
    {
        /// <summary>
        /// Starts at 0.6 and changes only when the device raises FirmwareVersion. Until then, every
        /// user edit to the multi-screen or call-sign properties opens the firmware dialog, because
        /// checkFirmwareCompatibility compares against exactly this value.
        /// </summary>
        double firmwareVersion = 0.6;
        /// <summary>
        /// Key used to look up the OSD instance in SimpleIoc. The constructor, loadFactorySettings
        /// and Cleanup all pass it, so they reach the same device object and the handlers added
        /// here can be removed later.
        /// </summary>
        private string portName;
        public OSDSettings(string portName)
        {
            this.portName = portName;
            // The option lists are assigned once, here, and their private setters stop them from
            // being replaced later. The view binds to these exact collection instances.
            UEXP1Content = new ObservableCollection<string>()
            {
                "MicroRx"
            };
            UEXP2Content = new ObservableCollection<string>()
            {
                "GPS",
                "Mavlink"
            };
            // Order matches the codes in intTostringCurrentSensor: 0 is 25A, 1 is 50A, 2 is 100A.
            currentSensorContent = new ObservableCollection<string>
            {
                "25A",
                "50A",
                "100A"
            };
            // Baud rates are held as ints rather than strings. GpsBaudrate receives the device
            // number directly with no mapping, so a rate missing from this list is still stored.
            gpsBaudrateContent = new ObservableCollection<int>
            {
                4800,
                9600,
                14400,
                19200,
                28800,
                38400,
                57600,
                115200
            };
            // Order matches intTostringAltitudeFrom: codes 0, 1 and 2 give these three texts.
            altitudeFromContent = new ObservableCollection<string>
            {
                "auto",
                "GPS",
                "pressure"
            };
            // Code 0 maps to metric and 1 to imperial in intTostringUnits.
            unitsContent = new ObservableCollection<string>
            {
                "metric",
                "imperial"
            };
            // Order matches intTostringBoardOrientation codes 0 to 3.
            boardOrientationContent = new ObservableCollection<string>
            {
                "USB left",
                "USB back",
                "USB right",
                "USB front"
            };
            // Order matches intTostringGpsTypeUsed codes 0 to 2.
            gpsTypeUsedContent = new ObservableCollection<string>
            {
                "Custom GPS",
                "DalteNo Nano GPS",
                "DalteNo Large GPS"
            };
            // Twelve channel names for the screen-switch selector. ChannelToSwitchScreenContent
            // receives channelForMultiScreen from the device as a string, with no mapping.
            ChannelToSwitchScreen = new ObservableCollection<string>
            {
                "Channel 1",
                "Channel 2",
                "Channel 3",
                "Channel 4",
                "Channel 5",
                "Channel 6",
                "Channel 7",
                "Channel 8",
                "Channel 9",
                "Channel 10",
                "Channel 11",
                "Channel 12"
            };
            // From here on, configuration reports from the device fill this view model. The
            // subscription holds a reference to this instance from the device object until Cleanup
            // removes it.
            OSD usb = SimpleIoc.Default.GetInstance<OSD>(this.portName);
            usb.OSDConfig += Usb_OSDConfig;
            usb.FirmwareVersion += Usb_FirmwareVersion;
        }

        /// <summary>
        /// Copies one configuration report into the properties. The first group goes through the
        /// public setters, so an unchanged value raises no notification and an out-of-range
        /// brightness is silently dropped. The last five settings are written to their backing
        /// fields, followed by an explicit OnPropertyChanged. This refreshes the view without
        /// running those setters, so loading from the device never opens the firmware dialog.
        /// </summary>
        private void Usb_OSDConfig(object sender, OSDConfigEventArgs e)
        {
            WhiteBrightness = e.whiteBrightness;
            BlackBrightness = e.blackBrightness;
            // Both expansion ports are decoded with the same code table. For example, uexp2Out of
            // 2 shows as GPS.
            UEXP1 = intTostringUEXP(e.uexp1Out);
            UEXP2 = intTostringUEXP(e.uexp2Out);
            UseAltitudeOffset = e.useAltitudeOffset;
            CurrentSensor = intTostringCurrentSensor(e.currentSensor);
            // Stored as sent; no check against gpsBaudrateContent.
            GpsBaudrate = e.gpsBaudrate;
            AltitudeFrom = intTostringAltitudeFrom(e.altitudeFrom);
            Units = intTostringUnits(e.units);
            BoardOrientation = intTostringBoardOrientation(e.boardOrientation);
            UseMavlinkSensor = e.useMavlinkSensor;
            GpsTypeUsed = intTostringGpsTypeUsed(e.gpsTypeUsed);
            SwapTxRxPins = e.swapTxRxPins;
            // Any non-zero code counts as enabled: 0 gives false, while 1, 2 or 255 all give true.
            if(e.SatsAutoHide == 0)
            {
                AutoHideSats = false;
            }
            else
            {
                AutoHideSats = true;
            }
            _UseMultiScreen = e.useMultiScreen;
            OnPropertyChanged("UseMultiScreen");
            _ChannelToSwitchScreenContent = e.channelForMultiScreen;
            OnPropertyChanged("ChannelToSwitchScreenContent");
            _CallSignTimeoutShow = e.callSigntimeoutShow;
            OnPropertyChanged("CallSignTimeoutShow");
            _CallSignTimeoutHide = e.callSigntimeoutHide;
            OnPropertyChanged("CallSignTimeoutHide");
            // Underscores in the received call sign are shown as spaces; for example AB_12 appears
            // as AB 12.
            _CallSign = e.callSign.Replace('_', ' ');
            OnPropertyChanged("CallSign");
            
        }

        /// <summary>
        /// Replaces the version that the firmware check compares against. Once a value other than
        /// 0.6 arrives, the call-sign and multi-screen setters stop showing the dialog.
        /// </summary>
        private void Usb_FirmwareVersion(object sender, double e)
        {
            firmwareVersion = e;
        }

        public ObservableCollection<string> UEXP1Content
        {
            get;
            private set;
        }

        public ObservableCollection<string> UEXP2Content
        {
            get;
            private set;
        }

        public ObservableCollection<string> currentSensorContent
        {
            get;
            private set;
        }

        public ObservableCollection<Int32> gpsBaudrateContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> altitudeFromContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> unitsContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> boardOrientationContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> showUnitsContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> gpsTypeUsedContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> ChannelToSwitchScreen
        {
            get;
            private set;
        }

        private int _WhiteBrightness;
        /// <summary>
        /// Accepts only 750 through 2250. Any other value, from the view or the device, is ignored
        /// and no notification is raised, so the view keeps showing the previous value. For
        /// example, 749 is dropped and 750 is stored. The field is 0 until a value is accepted.
        /// </summary>
        public int WhiteBrightness
        {
            get
            {
                return _WhiteBrightness;
            }
            set
            {
                if (_WhiteBrightness != value)
                {
                    if (value > 749 && value < 2251)
                    {
                        _WhiteBrightness = value;
                        OnPropertyChanged("WhiteBrightness");
                    }
                }
            }
        }

        private int _BlackBrightness;
        /// <summary>
        /// Accepts only 1 through 50. A value of 0 or 51 is dropped and the last accepted value
        /// stays, which is 0 before any arrives.
        /// </summary>
        public int BlackBrightness
        {
            get
            {
                return _BlackBrightness;
            }
            set
            {
                if (_BlackBrightness != value)
                {
                    if (value > 0 && value < 51)
                    {
                        _BlackBrightness = value;
                        OnPropertyChanged("BlackBrightness");
                    }
                }
            }
        }

        private int _UseAltitudeOffset;
        /// <summary>
        /// Int flag copied from the device with no range check; any number is stored.
        /// </summary>
        public int UseAltitudeOffset
        {
            get
            {
                return _UseAltitudeOffset;
            }
            set
            {
                if (_UseAltitudeOffset != value)
                {
                    _UseAltitudeOffset = value;
                    OnPropertyChanged("UseAltitudeOffset");
                }
            }
        }

        private int _GpsBaudrate;
        public int GpsBaudrate
        {
            get
            {
                return _GpsBaudrate;
            }
            set
            {
                if (_GpsBaudrate != value)
                {
                    _GpsBaudrate = value;
                    OnPropertyChanged("GpsBaudrate");
                }
            }
        }

        private int _UseMavlinkSensor;
        /// <summary>
        /// Int flag stored as received, like UseAltitudeOffset.
        /// </summary>
        public int UseMavlinkSensor
        {
            get
            {
                return _UseMavlinkSensor;
            }
            set
            {
                if (_UseMavlinkSensor != value)
                {
                    _UseMavlinkSensor = value;
                    OnPropertyChanged("UseMavlinkSensor");
                }
            }
        }

        private int _SwapTxRxPins;
        /// <summary>
        /// Int flag stored as received. The equality test keeps a repeated value from raising a
        /// notification.
        /// </summary>
        public int SwapTxRxPins
        {
            get
            {
                return _SwapTxRxPins;
            }
            set
            {
                if (_SwapTxRxPins != value)
                {
                    _SwapTxRxPins = value;
                    OnPropertyChanged("SwapTxRxPins");
                }
            }
        }

        private int _CallSignTimeoutShow;
        /// <summary>
        /// When the user edits this, the new value is stored and announced first, and only then is
        /// the firmware check run. The dialog therefore informs the user, but the change is kept.
        /// </summary>
        public int CallSignTimeoutShow
        {
            get
            {
                return _CallSignTimeoutShow;
            }
            set
            {
                if (_CallSignTimeoutShow != value)
                {
                    _CallSignTimeoutShow = value;
                    OnPropertyChanged("CallSignTimeoutShow");
                    checkFirmwareCompatibility();
                }
            }
        }

        private int _CallSignTimeoutHide;
        /// <summary>
        /// Same store, notify, then firmware check sequence as CallSignTimeoutShow.
        /// </summary>
        public int CallSignTimeoutHide
        {
            get
            {
                return _CallSignTimeoutHide;
            }
            set
            {
                if (_CallSignTimeoutHide != value)
                {
                    _CallSignTimeoutHide = value;
                    OnPropertyChanged("CallSignTimeoutHide");
                    checkFirmwareCompatibility();
                }
            }
        }

        private string _UEXP1;
        /// <summary>
        /// Selector text set either from the device through intTostringUEXP or by the view when the
        /// user picks an entry. The same applies to the other string settings below.
        /// </summary>
        public string UEXP1
        {
            get
            {
                return _UEXP1;
            }
            set
            {
                if (_UEXP1 != value)
                {
                    _UEXP1 = value;
                    OnPropertyChanged("UEXP1");
                }
            }
        }

        private string _UEXP2;
        public string UEXP2
        {
            get
            {
                return _UEXP2;
            }
            set
            {
                if (_UEXP2 != value)
                {
                    _UEXP2 = value;
                    OnPropertyChanged("UEXP2");
                }
            }
        }

        private string _CurrentSensor;
        /// <summary>
        /// Set from intTostringCurrentSensor, so device values outside 0 to 2 appear as 100A.
        /// </summary>
        public string CurrentSensor
        {
            get
            {
                return _CurrentSensor;
            }
            set
            {
                if (_CurrentSensor != value)
                {
                    _CurrentSensor = value;
                    OnPropertyChanged("CurrentSensor");
                }
            }
        }

        private string _AltitudeFrom;
        /// <summary>
        /// Set from intTostringAltitudeFrom, so unknown codes appear as pressure.
        /// </summary>
        public string AltitudeFrom
        {
            get
            {
                return _AltitudeFrom;
            }
            set
            {
                if (_AltitudeFrom != value)
                {
                    _AltitudeFrom = value;
                    OnPropertyChanged("AltitudeFrom");
                }
            }
        }

        private string _Units;
        public string Units
        {
            get
            {
                return _Units;
            }
            set
            {
                if (_Units != value)
                {
                    _Units = value;
                    OnPropertyChanged("Units");
                }
            }
        }

        private string _BoardOrientation;
        public string BoardOrientation
        {
            get
            {
                return _BoardOrientation;
            }
            set
            {
                if (_BoardOrientation != value)
                {
                    _BoardOrientation = value;
                    OnPropertyChanged("BoardOrientation");
                }
            }
        }

        private string _GpsTypeUsed;
        /// <summary>
        /// Set from intTostringGpsTypeUsed, so unknown codes appear as the last GPS type.
        /// </summary>
        public string GpsTypeUsed
        {
            get
            {
                return _GpsTypeUsed;
            }
            set
            {
                if (_GpsTypeUsed != value)
                {
                    _GpsTypeUsed = value;
                    OnPropertyChanged("GpsTypeUsed");
                }
            }
        }

        private string _ChannelToSwitchScreenContent;
        /// <summary>
        /// User edits trigger the firmware check after the change notification. Device reports
        /// bypass this setter in Usb_OSDConfig.
        /// </summary>
        public string ChannelToSwitchScreenContent
        {
            get
            {
                return _ChannelToSwitchScreenContent;
            }
            set
            {
                if (_ChannelToSwitchScreenContent != value)
                {
                    _ChannelToSwitchScreenContent = value;
                    OnPropertyChanged("ChannelToSwitchScreenContent");
                    checkFirmwareCompatibility();
                }
            }
        }

        private string _CallSign;
        /// <summary>
        /// Same pattern: the user's text is kept and the firmware check runs afterwards. Device
        /// reports write the field directly after replacing underscores with spaces.
        /// </summary>
        public string CallSign
        {
            get
            {
                return _CallSign;
            }
            set
            {
                if (_CallSign != value)
                {
                    _CallSign = value;
                    OnPropertyChanged("CallSign");
                    checkFirmwareCompatibility();
                }
            }
        }

        private bool _AutoHideSats;
        /// <summary>
        /// Bool derived in Usb_OSDConfig from the device's SatsAutoHide code.
        /// </summary>
        public bool AutoHideSats
        {
            get
            {
                return _AutoHideSats;
            }
            set
            {
                if (_AutoHideSats != value)
                {
                    _AutoHideSats = value;
                    OnPropertyChanged("AutoHideSats");
                }
            }
        }

        private bool _UseMultiScreen;
        /// <summary>
        /// Also opens the firmware dialog on user edits. Usb_OSDConfig writes the field directly so
        /// loading does not.
        /// </summary>
        public bool UseMultiScreen
        {
            get
            {
                return _UseMultiScreen;
            }
            set
            {
                if (_UseMultiScreen != value)
                {
                    _UseMultiScreen = value;
                    OnPropertyChanged("UseMultiScreen");
                    checkFirmwareCompatibility();
                }
            }
        }

        /// <summary>
        /// Shows a modal dialog that blocks the UI thread until it is closed. The only test is
        /// firmwareVersion == 0.6.
        /// </summary>
        private void checkFirmwareCompatibility()
        {
            if(firmwareVersion == 0.6)
            {
                Other.MessageBox msgbox = new Other.MessageBox("This feature is only available from firmware version 2.8 and above. Please update firmware to use this feature.");
                msgbox.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                msgbox.ShowDialog();
            }
        }

        private ICommand _LoadFactorySettings;
        /// <summary>
        /// Built on first read and cached in the field, so every binding receives the same command
        /// object.
        /// </summary>
        public ICommand LoadFactorySettings
        {
            get
            {
                return _LoadFactorySettings ?? (_LoadFactorySettings = new CommandHandler(() => loadFactorySettings(), true));
            }
        }

        /// <summary>
        /// Looks up the same OSD instance by port name and asks it to reset. Nothing here touches
        /// the properties; they change only when a new OSDConfig report is handled.
        /// </summary>
        private void loadFactorySettings()
        {
            OSD usb = SimpleIoc.Default.GetInstance<OSD>(portName);
            usb.resetHardware();
        }

        /// <summary>
        /// Codes 0 to 3 each have their own text. Every other value, negative or above 3, falls to
        /// Mavlink, the same as 3. For example, 7 gives Mavlink.
        /// </summary>
        private string intTostringUEXP(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "MicroRx";
                case 1:
                    return "PPM";
                case 2:
                    return "GPS";
                case 3:
                    return "Mavlink";
                default:
                    return "Mavlink";
            }
        }

        /// <summary>
        /// Codes 0, 1 and 2 give 25A, 50A and 100A. Any other code, such as -1 or 5, is shown as
        /// 100A.
        /// </summary>
        private string intTostringCurrentSensor(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "25A";
                case 1:
                    return "50A";
                case 2:
                    return "100A";
                default:
                    return "100A";
            }
        }

        /// <summary>
        /// Any code other than 0, 1 or 2 is shown as pressure.
        /// </summary>
        private string intTostringAltitudeFrom(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "auto";
                case 1:
                    return "GPS";
                case 2:
                    return "pressure";
                default:
                    return "pressure";
            }
        }

        /// <summary>
        /// Only 0 gives metric; 1 and every other value give imperial.
        /// </summary>
        private string intTostringUnits(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "metric";
                case 1:
                    return "imperial";
                default:
                    return "imperial";
            }
        }

        /// <summary>
        /// Codes 0 to 3 follow the list order. Anything else becomes USB front, the same as 3.
        /// </summary>
        private string intTostringBoardOrientation(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "USB left";
                case 1:
                    return "USB back";
                case 2:
                    return "USB right";
                case 3:
                    return "USB front";
                default:
                    return "USB front";
            }
        }

        /// <summary>
        /// Codes 0 and 1 have their own texts. Every other value, including 2, yields Units.
        /// </summary>
        private string intTostringShowunits(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "Plain numbers";
                case 1:
                    return "Expression";
                case 2:
                    return "Units";
                default:
                    return "Units";
            }
        }

        /// <summary>
        /// Codes outside 0 to 2 yield the same text as 2.
        /// </summary>
        private string intTostringGpsTypeUsed(Int32 val)
        {
            switch (val)
            {
                case 0:
                    return "Custom GPS";
                case 1:
                    return "DalteNo Nano GPS";
                case 2:
                    return "DalteNo Large GPS";
                default:
                    return "DalteNo Large GPS";
            }
        }

        /// <summary>
        /// Fetches the OSD under the same port name the constructor used, so the -= calls remove
        /// exactly the handlers added there. It then lets the base class finish its own cleanup.
        /// </summary>
        public override void Cleanup()
        {
            OSD usb = SimpleIoc.Default.GetInstance<OSD>(portName);
            usb.OSDConfig -= Usb_OSDConfig;
            usb.FirmwareVersion -= Usb_FirmwareVersion;
            base.Cleanup();
        }

        /// <summary>
        /// Fixed title for this settings page.
        /// </summary>
        public string Name
        {
            get { return "OSD Settings"; }
        }
    }
}
