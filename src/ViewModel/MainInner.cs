/*
 * Builds the tabbed view for one connected device, or for the home landing page when no port is
 * given. The port constructor maps the hardware ID and update mode to a display name and one setup
 * routine. That routine registers per-port view models in SimpleIoc, fills TabItems, selects the
 * first tab, and subscribes to the device model's availability, firmware-version and
 * settings-saved events. The setup string it records is what saveSettings and Cleanup branch on
 * later, so teardown and saving always act on the same registrations the setup made. Device events
 * are marshalled onto the WPF dispatcher before they touch bound properties or show toasts.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.Other;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using ToastNotifications;
using ToastNotifications.Lifetime;
using ToastNotifications.Messages;
using ToastNotifications.Position;

namespace DalteNo.ViewModel
{
    public class MainInner : ViewModelBase
    {
        /// <summary>
        /// Last major and minor firmware values reported by the device; each handler keeps its own
        /// value and adds the other's latest one, so the displayed version is always their sum.
        /// </summary>
        private double firmwareVersion;
        private double minorFirmwareVersion;
        private string portName = string.Empty;
        private string hardwareName = "Unknown";
        /// <summary>
        /// Names the setup routine that ran ("copterRx", "TX", "OSD", "New RX", "softwareUpdate",
        /// "LandingPage"); saveSettings and Cleanup compare against these exact strings, and it
        /// stays null when the constructor rejects unknown hardware.
        /// </summary>
        private string setup;
        private bool _Enabled = true;
        private bool _SaveButtonEnabled = false;
        /// <summary>
        /// Moves from "Save" to "saving" in saveSettings and to "saved" when the device raises
        /// SettingsSaved.
        /// </summary>
        private string _SaveButtonTagValue = "Save";
        private string _LatestBetaVersion;
        /// <summary>
        /// Starts as "Loading..." while the beta value starts null; both change only through their
        /// setters.
        /// </summary>
        private string _LatestStableVersion = "Loading...";
        private string _Firmwareversion;
        /// <summary>
        /// Toasts appear at the top-right of the main window, offset 10 by 40 pixels, each living
        /// two seconds with at most three shown at once. As a field initializer it runs before
        /// either constructor body, so Application.Current.MainWindow and its Dispatcher must
        /// already exist when a MainInner is created.
        /// </summary>
        Notifier notifier = new Notifier(cfg =>
        {
            cfg.PositionProvider = new WindowPositionProvider(
                parentWindow: Application.Current.MainWindow,
                corner: Corner.TopRight,
                offsetX: 10,
                offsetY: 40);

            cfg.LifetimeSupervisor = new TimeAndCountBasedLifetimeSupervisor(
                notificationLifetime: TimeSpan.FromSeconds(2),
                maximumNotificationCount: MaximumNotificationCount.FromCount(3));

            cfg.Dispatcher = Application.Current.Dispatcher;
        });

        /// <summary>
        /// Also raises UseLoadingSymbol because that property is the negation of this one;
        /// assigning the current value raises nothing.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _Enabled;
            }
            set
            {
                if (_Enabled != value)
                {
                    _Enabled = value;
                    OnPropertyChanged("Enabled");
                    OnPropertyChanged("UseLoadingSymbol");
                }
            }
        }

        /// <summary>
        /// True while the device has reported itself unavailable through AvailableUpdate.
        /// </summary>
        public bool UseLoadingSymbol
        {
            get
            {
                return !_Enabled;

            }
        }

        public bool SaveButtonEnabled
        {
            get
            {
                return _SaveButtonEnabled;
            }
            set
            {
                if (_SaveButtonEnabled != value)
                {
                    _SaveButtonEnabled = value;
                    OnPropertyChanged("SaveButtonEnabled");
                }
            }
        }

        public string SaveButtonTagValue
        {
            get
            {
                return _SaveButtonTagValue;
            }
            set
            {
                if (_SaveButtonTagValue != value)
                {
                    _SaveButtonTagValue = value;
                    OnPropertyChanged("SaveButtonTagValue");
                }
            }
        }

        /// <summary>
        /// Computed from _SaveButtonEnabled: Visible when true, Collapsed when false.
        /// </summary>
        public Visibility ShowSaveButton
        {
            get
            {
                return _SaveButtonEnabled ? Visibility.Visible : Visibility.Collapsed;
            }
        }

        public string LatestBetaVersion
        {
            get
            {
                return _LatestBetaVersion;
            }
            set
            {
                if (value != _LatestBetaVersion)
                {
                    _LatestBetaVersion = value;
                    OnPropertyChanged("LatestBetaVersion");
                }
            }
        }

        public string LatestStableVersion
        {
            get
            {
                return _LatestStableVersion;
            }
            set
            {
                if (value != _LatestStableVersion)
                {
                    _LatestStableVersion = value;
                    OnPropertyChanged("LatestStableVersion");
                }
            }
        }

        /// <summary>
        /// Set only by the two firmware-version handlers, which format the summed major and minor
        /// values.
        /// </summary>
        public string Firmwareversion
        {
            get
            {
                return _Firmwareversion;
            }
            set
            {
                if (value != _Firmwareversion)
                {
                    _Firmwareversion = value;
                    OnPropertyChanged("Firmwareversion");
                }
            }
        }



        /// <summary>
        /// Landing-page instance: portName stays empty, and the landing page is registered under
        /// the fixed key "LandingPage" instead of a port name.
        /// </summary>
        public MainInner()
        {
            hardwareName = "Home";
            setupLandingPage();
        }

        /// <summary>
        /// Each else-if chain stops at the first GlobalVariables check that accepts the ID, so the
        /// order of checks decides the name for any ID more than one check accepts. In update mode
        /// every device gets only the update tab, and an ID no check accepts keeps the name
        /// "Unknown" but still goes through setupSoftwareUpdate.
        /// </summary>
        public MainInner(CustomSerialPort serialPort)
        {
            portName = serialPort.getPortName();
            if (serialPort.softwareUpdateMode)
            {
                if (GlobalVariables.IsMicroRX(serialPort.getHardwareID()))
                {
                    hardwareName = "MicroRx";
                }
                else if (GlobalVariables.IsSlimRX(serialPort.getHardwareID()))
                {
                    // Slim receivers carry the MicroRx label here and in the normal branch below.
                    hardwareName = "MicroRx";
                }
                else if (GlobalVariables.IsCopterRX(serialPort.getHardwareID()))
                {
                    hardwareName = "CopterRx";
                }
                else if (GlobalVariables.IsAdvancedRX(serialPort.getHardwareID()))
                {
                    hardwareName = "AdvancedRx";
                }
                else if (GlobalVariables.IsTX(serialPort.getHardwareID()))
                {
                    hardwareName = "TX";
                }
                else if (GlobalVariables.IsOSD(serialPort.getHardwareID()))
                {
                    hardwareName = "OSD";
                }
                else if (GlobalVariables.IsNanoRX(serialPort.getHardwareID()))
                {
                    hardwareName = "NanoRx";
                }
                else if (GlobalVariables.IsAdvancedRX2(serialPort.getHardwareID()))
                {
                    hardwareName = "AdvancedRx V2";
                }
                else if (GlobalVariables.IsMicroRX2(serialPort.getHardwareID()))
                {
                    hardwareName = "MicroRx V2";
                }

                setupSoftwareUpdate(serialPort);
            }
            else
            {
                // Normal mode: every receiver variant, including the dummy ID, goes through
                // setupCopterRx; only the display name differs between them.
                if (GlobalVariables.IsMicroRX(serialPort.getHardwareID()))
                {
                    hardwareName = "MicroRx";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsMicroRX2(serialPort.getHardwareID()))
                {
                    hardwareName = "MicroRx V2";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsSlimRX(serialPort.getHardwareID()))
                {
                    hardwareName = "MicroRx";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsCopterRX(serialPort.getHardwareID()))
                {
                    hardwareName = "CopterRx";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsAdvancedRX(serialPort.getHardwareID()))
                {
                    hardwareName = "AdvancedRx";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsTX(serialPort.getHardwareID()))
                {
                    hardwareName = "TX";
                    setupTX(serialPort);
                }
                else if (GlobalVariables.IsOSD(serialPort.getHardwareID()))
                {
                    hardwareName = "OSD";
                    setupOSD(serialPort);
                }
                else if (serialPort.getHardwareID() == 101)
                {
                    serialPort.setHardwareID(51);
                    hardwareName = "CopterRx - Dummy";
                    setupCopterRx(serialPort);
                    SaveButtonEnabled = false;
                    Enabled = true;
                }
                else if (GlobalVariables.IsNewRX(serialPort.getHardwareID()))
                {
                    // Only the hardware-ID tab is set up; no device events are subscribed, so
                    // Enabled and the firmware version change only through other paths.
                    hardwareName = "New RX";
                    setupNewRx(serialPort);
                    SaveButtonEnabled = false;
                }
                else if (GlobalVariables.IsNanoRX(serialPort.getHardwareID()))
                {
                    hardwareName = "NanoRx";
                    setupCopterRx(serialPort);
                }
                else if (GlobalVariables.IsAdvancedRX2(serialPort.getHardwareID()))
                {
                    hardwareName = "AdvancedRx V2";
                    setupCopterRx(serialPort);
                }
                else
                {
                    // No setup routine runs here, so TabItems stays empty, SelectedTab stays null
                    // and setup stays null; Cleanup then only disposes the notifier.
                    new DalteNo.Other.MessageBox("Unknown hardware type.").ShowDialog();
                    serialPort.putInSoftwareUpdateMode();
                }
            }
        }

        private void setupNewRx(CustomSerialPort serialPort)
        {
            setup = "New RX";
            TabItems.Clear();
            // Registrations are keyed by portName, so each connected port gets its own instances.
            // The third argument makes SimpleIoc create the instance at once, and GetInstance with
            // the same type and key returns that same instance.
            SimpleIoc.Default.Register<SetHardwareId>(() => { return new SetHardwareId(serialPort); }, portName, true);
            TabItems.Add(SimpleIoc.Default.GetInstance<SetHardwareId>(portName));
            SelectedTab = TabItems[0];
        }

        /// <summary>
        /// The communicator is registered but not shown; only the Update view model becomes a tab,
        /// and both are cleaned up and unregistered in Cleanup.
        /// </summary>
        private void setupSoftwareUpdate(CustomSerialPort serialPort)
        {
            setup = "softwareUpdate";
            TabItems.Clear();
            SimpleIoc.Default.Register<USBCommunicatorSoftwareUpdate>(() => { return new USBCommunicatorSoftwareUpdate(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Update>(() => { return new Update(serialPort); }, portName, true);
            TabItems.Add(SimpleIoc.Default.GetInstance<Update>(portName));
            SelectedTab = TabItems[0];
        }

        /// <summary>
        /// MinorFirmwareVersion is not subscribed for OSD, so minorFirmwareVersion stays 0 and the
        /// version always shows two decimals. The OSD model is registered for its events and saving
        /// but is not itself a tab.
        /// </summary>
        private void setupOSD(CustomSerialPort serialPort)
        {
            setup = "OSD";
            TabItems.Clear();
            SimpleIoc.Default.Register<OSD>(() => { return new OSD(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Settings>(() => { return new Settings(serialPort); }, portName, true);
            SimpleIoc.Default.Register<InitiateUpdate>(() => { return new InitiateUpdate(portName); }, portName, true);
            TabItems.Add(SimpleIoc.Default.GetInstance<Settings>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<InitiateUpdate>(portName));

            SelectedTab = TabItems[0];

            OSD usb = SimpleIoc.Default.GetInstance<OSD>(portName);
            // Available and FirmwareVersion are attached before getConfig, so events raised in
            // response to the config request reach this view model; SettingsSaved is attached
            // afterwards.
            usb.Available += AvailableUpdate;
            usb.FirmwareVersion += Usb_FirmwareVersion;
            usb.getConfig();
            usb.SettingsSaved += Usb_SettingsSaved;
            SaveButtonEnabled = true;
        }

        /// <summary>
        /// Formats with two decimals. Example: major 2.1 with stored minor 0.03 gives "2.13"; if
        /// minor later reports 0.03 again, its handler shows "2.130", so the event that arrives
        /// last decides the number of digits.
        /// </summary>
        private void Usb_FirmwareVersion(object sender, double e)
        {
            firmwareVersion = e;
            Firmwareversion = (firmwareVersion+minorFirmwareVersion).ToString("0.00");
        }

        /// <summary>
        /// The TX tab set has Settings, Status, the TX spectrum analyzer, remote output settings
        /// and update, in that order; the TX model itself serves only for events and saving.
        /// </summary>
        private void setupTX(CustomSerialPort serialPort)
        {
            setup = "TX";
            TabItems.Clear();
            SimpleIoc.Default.Register<DalteNo.Model.Hardware.TX>(() => { return new DalteNo.Model.Hardware.TX(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Settings>(() => { return new Settings(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Status>(() => { return new Status(serialPort); }, portName, true);
            SimpleIoc.Default.Register<TXSpectrumAnalyzer>(() => { return new TXSpectrumAnalyzer(portName); }, portName, true);
            SimpleIoc.Default.Register<OutputsRemoteSettings>(() => { return new OutputsRemoteSettings(portName); }, portName, true);
            SimpleIoc.Default.Register<InitiateUpdate>(() => { return new InitiateUpdate(portName); }, portName, true);
            TabItems.Add(SimpleIoc.Default.GetInstance<Settings>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Status>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<TXSpectrumAnalyzer>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<OutputsRemoteSettings>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<InitiateUpdate>(portName));

            SelectedTab = TabItems[0];

            DalteNo.Model.Hardware.TX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.TX>(portName);
            usb.Available += AvailableUpdate;
            usb.FirmwareVersion += Usb_FirmwareVersion;
            usb.MinorFirmwareVersion += Usb_MinorFirmwareVersion;
            usb.getConfig();
            usb.SettingsSaved += Usb_SettingsSaved;
            SaveButtonEnabled = true;
        }

        /// <summary>
        /// The landing page is the only tab. Its Available event drives Enabled, and the save
        /// button stays hidden.
        /// </summary>
        private void setupLandingPage()
        {
            setup = "LandingPage";
            TabItems.Clear();
            SimpleIoc.Default.Register<LandingPage>(() => { return new LandingPage(); }, "LandingPage", true);
            SimpleIoc.Default.GetInstance<LandingPage>("LandingPage").Available += AvailableUpdate;
            TabItems.Add(SimpleIoc.Default.GetInstance<LandingPage>("LandingPage"));
            SelectedTab = TabItems[0];

            SaveButtonEnabled = false;
        }

        /// <summary>
        /// The receiver model is registered as IRX with a CopterRX implementation; saveSettings and
        /// Cleanup fetch it under that interface type, so it must stay registered as IRX.
        /// </summary>
        private void setupCopterRx(CustomSerialPort serialPort)
        {
            setup = "copterRx";
            TabItems.Clear();
            SimpleIoc.Default.Register<DalteNo.Model.Hardware.IRX>(() => { return new CopterRX(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Settings>(() => { return new Settings(serialPort); }, portName, true);
            SimpleIoc.Default.Register<Stabilization>(() => { return new Stabilization(serialPort.getPortName()); }, portName, true);
            SimpleIoc.Default.Register<Status>(() => { return new Status(serialPort); }, portName, true);
            SimpleIoc.Default.Register<SpectrumAnalyzer>(() => { return new SpectrumAnalyzer(portName); }, portName, true);
            SimpleIoc.Default.Register<InitiateUpdate>(() => { return new InitiateUpdate(portName); }, portName, true);
            TabItems.Add(SimpleIoc.Default.GetInstance<Settings>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Stabilization>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Status>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<SpectrumAnalyzer>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<InitiateUpdate>(portName));

            SelectedTab = TabItems[0];

            DalteNo.Model.Hardware.IRX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.IRX>(portName);
            usb.Available += AvailableUpdate;
            usb.FirmwareVersion += Usb_FirmwareVersion;
            usb.MinorFirmwareVersion += Usb_MinorFirmwareVersion;
            usb.getConfig();
            usb.SettingsSaved += Usb_SettingsSaved;
            SaveButtonEnabled = true;
        }

        /// <summary>
        /// Formats with three decimals. Example: stored major 2.1 plus minor 0.05 gives "2.150".
        /// </summary>
        private void Usb_MinorFirmwareVersion(object sender, double e)
        {
            minorFirmwareVersion = e;
            Firmwareversion = (firmwareVersion + minorFirmwareVersion).ToString("0.000");
        }

        /// <summary>
        /// Maps an ID to a family label by checking RX, then TX, then OSD; an ID that matches none
        /// returns an empty string.
        /// </summary>
        private string getHardwareType(int hardwareType)
        {
            string type = "";

            if (GlobalVariables.IsRX(hardwareType))
            {
                type = "RX";
            }
            else if (GlobalVariables.IsTX(hardwareType))
            {
                type = "TX";
            }
            else if (GlobalVariables.IsOSD(hardwareType))
            {
                type = "OSD";
            }

            return type;
        }

        /// <summary>
        /// Queues the change on the WPF dispatcher with BeginInvoke. Enabled and the notifications
        /// it raises therefore run on the UI thread after this handler returns, not during it.
        /// </summary>
        private void AvailableUpdate(object sender, Boolean value)
        {
            Application.Current.Dispatcher.BeginInvoke(
                   (Action)(() => { this.Enabled = value; }));
        }

        /// <summary>
        /// Each branch unsubscribes this view model's handlers, calls Cleanup on every registered
        /// view model and device model for the port, and only then unregisters them, because
        /// GetInstance is used to reach the instances before they are removed. Branches must list
        /// the same types the matching setup routine registered.
        /// </summary>
        public override void Cleanup()
        {
            if (setup == "copterRx")
            {
                // Handlers come off first so the device model stops calling into this view model
                // while its tabs are being torn down.
                DalteNo.Model.Hardware.IRX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.IRX>(portName);
                usb.Available -= AvailableUpdate;
                usb.FirmwareVersion -= Usb_FirmwareVersion;
                usb.MinorFirmwareVersion -= Usb_MinorFirmwareVersion;
                usb.SettingsSaved -= Usb_SettingsSaved;
                SimpleIoc.Default.GetInstance<Settings>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Stabilization>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Status>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<SpectrumAnalyzer>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<InitiateUpdate>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.IRX>(portName).Cleanup();

                SimpleIoc.Default.Unregister<Settings>(portName);
                SimpleIoc.Default.Unregister<Stabilization>(portName);
                SimpleIoc.Default.Unregister<Status>(portName);
                SimpleIoc.Default.Unregister<SpectrumAnalyzer>(portName);
                SimpleIoc.Default.Unregister<InitiateUpdate>(portName);
                SimpleIoc.Default.Unregister<DalteNo.Model.Hardware.IRX>(portName);
            }
            else if (setup == "softwareUpdate")
            {
                SimpleIoc.Default.GetInstance<Update>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName).Cleanup();

                GC.Collect();

                SimpleIoc.Default.Unregister<Update>(portName);
                SimpleIoc.Default.Unregister<USBCommunicatorSoftwareUpdate>(portName);
            }
            else if (setup == "TX")
            {
                DalteNo.Model.Hardware.TX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.TX>(portName);
                usb.Available -= AvailableUpdate;
                usb.FirmwareVersion -= Usb_FirmwareVersion;
                usb.MinorFirmwareVersion -= Usb_MinorFirmwareVersion;
                usb.SettingsSaved -= Usb_SettingsSaved;
                SimpleIoc.Default.GetInstance<Settings>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<OutputsRemoteSettings>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Status>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<InitiateUpdate>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<TXSpectrumAnalyzer>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.TX>(portName).Cleanup();

                SimpleIoc.Default.Unregister<Settings>(portName);
                SimpleIoc.Default.Unregister<OutputsRemoteSettings>(portName);
                SimpleIoc.Default.Unregister<Status>(portName);
                SimpleIoc.Default.Unregister<InitiateUpdate>(portName);
                SimpleIoc.Default.Unregister<TXSpectrumAnalyzer>(portName);
                SimpleIoc.Default.Unregister<DalteNo.Model.Hardware.TX>(portName);
            }
            else if (setup == "OSD")
            {
                OSD usb = SimpleIoc.Default.GetInstance<OSD>(portName);
                usb.Available -= AvailableUpdate;
                usb.FirmwareVersion -= Usb_FirmwareVersion;
                usb.SettingsSaved -= Usb_SettingsSaved;
                SimpleIoc.Default.GetInstance<Settings>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<InitiateUpdate>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<OSD>(portName).Cleanup();

                SimpleIoc.Default.Unregister<Settings>(portName);
                SimpleIoc.Default.Unregister<InitiateUpdate>(portName);
                SimpleIoc.Default.Unregister<OSD>(portName);
            }
            else if (setup == "New RX")
            {
                SimpleIoc.Default.GetInstance<SetHardwareId>(portName).Cleanup();

                SimpleIoc.Default.Unregister<SetHardwareId>(portName);
            }
            else if (setup == "LandingPage")
            {
                // The landing page is keyed by the constant "LandingPage", not by portName, which
                // is empty for this instance.
                SimpleIoc.Default.GetInstance<LandingPage>("LandingPage").Available -= AvailableUpdate;

                SimpleIoc.Default.Unregister<LandingPage>("LandingPage");
            }

            // Reached for every setup value, including null after unknown hardware, so the
            // notifier is disposed on every Cleanup.
            notifier.Dispose();

            base.Cleanup();
        }
        
        /// <summary>
        /// Runs on the UI thread via BeginInvoke: sets the tag to "saved" and shows a success
        /// toast.
        /// </summary>
        private void Usb_SettingsSaved(object sender, EventArgs e)
        {
            Application.Current.Dispatcher.BeginInvoke(
                   (Action)(() => {
                       SaveButtonTagValue = "saved";
                       notifier.ShowSuccess("Settings saved");
                   }));
        }

        ICommand _SaveSettings;
        public ICommand SaveSettings
        {
            get
            {
                // Created on first read and then reused. CommandHandler receives the value
                // _canExecute has at that moment, because a bool is passed by value.
                return _SaveSettings ?? (_SaveSettings = new CommandHandler(() => saveSettings(), _canExecute));
            }
        }
        bool _canExecute = true;
        /// <summary>
        /// The tag becomes "saving" for every setup, but only copterRx, TX and OSD send a save to
        /// the device; for TX the call is SaveExternalConnections. The tag turns to "saved" only
        /// when that device raises SettingsSaved.
        /// </summary>
        private void saveSettings()
        {
            SaveButtonTagValue = "saving";
            if (setup == "copterRx")
            {
                DalteNo.Model.Hardware.IRX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.IRX>(portName);
                usb.saveSettings();
            }
            else if (setup == "TX")
            {
                DalteNo.Model.Hardware.TX usb = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.TX>(portName);
                usb.SaveExternalConnections();
            }
            else if (setup == "OSD")
            {
                OSD usb = SimpleIoc.Default.GetInstance<OSD>(portName);
                usb.SaveSettings();
            }
        }

        /// <summary>
        /// Setup routines rebuild it in place with Clear and Add. The same collection instance is
        /// kept, and changes are announced through the collection's own change events rather than
        /// through the TabItems property.
        /// </summary>
        private ObservableCollection<ViewModelBase> _tabItems = new ObservableCollection<ViewModelBase>();
        public ObservableCollection<ViewModelBase> TabItems
        {
            get { return _tabItems; }
            private set
            {
                _tabItems = value;
                OnPropertyChanged("TabItems");
            }
        }

        /// <summary>
        /// Each setup routine sets this to TabItems[0]. It stays null when the constructor rejects
        /// unknown hardware.
        /// </summary>
        private ViewModelBase _selectedTab = null;
        public ViewModelBase SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                if (value != _selectedTab)
                {
                    _selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// "Home" for the landing page, the device name after the ID checks, or "Unknown" in update
        /// mode when no check accepts the ID.
        /// </summary>
        public string Name
        {
            get { return this.hardwareName; }
        }
    }
}
