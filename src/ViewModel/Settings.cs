/*
 * Builds the settings tab list for one connected device, choosing a tab set by hardware ID:
 * receiver, transmitter or OSD. Each tab view model is registered in SimpleIoc with a factory
 * keyed by the port name, then resolved once and added to TabItems. Devices on different ports
 * therefore each get their own instances. SelectedTab starts at the first tab. Cleanup calls each
 * tab's Cleanup and then unregisters it under the same port key.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace DalteNo.ViewModel
{
    public class Settings : ViewModelBase
    {
        private ObservableCollection<ViewModelBase> _tabItems = new ObservableCollection<ViewModelBase>();

        /// <summary>
        /// Holds the tab view models in display order, which follows the Add calls rather than the
        /// order of registration.
        /// </summary>
        public ObservableCollection<ViewModelBase> TabItems
        {
            get { return _tabItems; }
            private set
            {
                _tabItems = value;
                OnPropertyChanged("TabItems");
            }
        }
        private string portName;
        private int hardwareID;
        /// <summary>
        /// The checks run RX, then TX, then OSD, and only the first match builds tabs. If none
        /// match, TabItems stays empty and the TabItems[0] read below throws
        /// ArgumentOutOfRangeException, so the hardware ID must be one of the three kinds.
        /// </summary>
        public Settings(CustomSerialPort serialPort)
        {
            portName = serialPort.getPortName();
            hardwareID = serialPort.getHardwareID();
            if (GlobalVariables.IsRX(hardwareID))
            {
                setupRX(serialPort);
            }
            else if(GlobalVariables.IsTX(hardwareID))
            {
                setupTX(serialPort);
            }
            else if (GlobalVariables.IsOSD(hardwareID))
            {
                setupOSD(serialPort);
            }
            // Selects the first tab added: ReceiverOutputs, TXChannelMixing or OSDPositions,
            // depending on the branch taken.
            SelectedTab = TabItems[0];
        }

        private void setupOSD(CustomSerialPort serialPort)
        {
            // The factory captures portName, so each instance is built for this port when the
            // GetInstance calls below first resolve it.
            SimpleIoc.Default.Register<OSDPositions>(() =>
            {
                return new OSDPositions(portName);
            },
            portName);
            SimpleIoc.Default.Register<OSDSettings>(() =>
            {
                return new OSDSettings(portName);
            },
            portName);
            TabItems.Add(SimpleIoc.Default.GetInstance<OSDPositions>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<OSDSettings>(portName));
        }

        /// <summary>
        /// Some receiver views take the whole serialPort and others only its name, and each lambda
        /// captures whichever its constructor needs. Beacon is registered first but added last, so
        /// it appears as the fourth tab.
        /// </summary>
        private void setupRX(CustomSerialPort serialPort)
        {
            SimpleIoc.Default.Register<Beacon>(() =>
            {
                return new Beacon(portName);
            },
            portName);
            SimpleIoc.Default.Register<ReceiverOutputs>(() =>
            {
                return new ReceiverOutputs(serialPort);
            },
            portName);
            SimpleIoc.Default.Register<General>(() =>
            {
                return new General(serialPort);
            },
            portName);
            SimpleIoc.Default.Register<RadioModem>(() =>
            {
                return new RadioModem(portName);
            },
            portName);
            TabItems.Add(SimpleIoc.Default.GetInstance<ReceiverOutputs>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<General>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<RadioModem>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Beacon>(portName));
        }

        /// <summary>
        /// Registers and adds seven transmitter views; the Add order sets their tab order.
        /// </summary>
        private void setupTX(CustomSerialPort serialPort)
        {
            SimpleIoc.Default.Register<TXChannelMixing>(() =>
            {
                return new TXChannelMixing(serialPort);
            },
            portName);
            SimpleIoc.Default.Register<Alarms>(() =>
            {
                return new Alarms(portName);
            },
            portName);
            SimpleIoc.Default.Register<Rf>(() =>
            {
                return new Rf(portName);
            },
            portName);
            SimpleIoc.Default.Register<Power>(() =>
            {
                return new Power(serialPort);
            },
            portName);
            SimpleIoc.Default.Register<TXGeneral>(() =>
            {
                return new TXGeneral(portName);
            },
            portName);
            SimpleIoc.Default.Register<ExternalConnections>(() =>
            {
                return new ExternalConnections(serialPort);
            },
            portName);
            SimpleIoc.Default.Register<Presets>(() =>
            {
                return new Presets(portName);
            },
            portName);
            TabItems.Add(SimpleIoc.Default.GetInstance<TXChannelMixing>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Alarms>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Rf>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Power>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<TXGeneral>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<ExternalConnections>(portName));
            TabItems.Add(SimpleIoc.Default.GetInstance<Presets>(portName));
        }

        /// <summary>
        /// Repeats the constructor's hardware-ID test so it tears down the same set that was built.
        /// Each view's Cleanup runs while its registration still exists, because GetInstance
        /// resolves the cached instance by key. Unregister then drops it, so a later Settings for
        /// the same port registers fresh factories.
        /// </summary>
        public override void Cleanup()
        {
            if (GlobalVariables.IsRX(hardwareID))
            {
                SimpleIoc.Default.GetInstance<Beacon>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<ReceiverOutputs>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<General>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<RadioModem>(portName).Cleanup();
                
                SimpleIoc.Default.Unregister<Beacon>(portName);
                SimpleIoc.Default.Unregister<ReceiverOutputs>(portName);
                SimpleIoc.Default.Unregister<General>(portName);
                SimpleIoc.Default.Unregister<RadioModem>(portName);
                
            }
            else if (GlobalVariables.IsTX(hardwareID))
            {
                SimpleIoc.Default.GetInstance<TXChannelMixing>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Alarms>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Rf>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Power>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<TXGeneral>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<ExternalConnections>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Presets>(portName).Cleanup();
                
                SimpleIoc.Default.Unregister<TXChannelMixing>(portName);
                SimpleIoc.Default.Unregister<Alarms>(portName);
                SimpleIoc.Default.Unregister<Rf>(portName);
                SimpleIoc.Default.Unregister<Power>(portName);
                SimpleIoc.Default.Unregister<TXGeneral>(portName);
                SimpleIoc.Default.Unregister<ExternalConnections>(portName);
                SimpleIoc.Default.Unregister<Presets>(portName);
                
            }
            else if(GlobalVariables.IsOSD(hardwareID))
            {
                SimpleIoc.Default.GetInstance<OSDPositions>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<OSDSettings>(portName).Cleanup();

                SimpleIoc.Default.Unregister<OSDPositions>(portName);
                SimpleIoc.Default.Unregister<OSDSettings>(portName);
            }
            base.Cleanup();
        }

        private ViewModelBase _selectedTab;

        /// <summary>
        /// Raises a change notification only when a different tab is assigned, so re-selecting the
        /// current tab raises nothing.
        /// </summary>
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
        /// Fixed label for this view model, the same for every device.
        /// </summary>
        public string Name
        {
            get { return "Settings"; }
        }

    }
}
