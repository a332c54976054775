/*
 * Builds the status tab list for one connected device, choosing a tab set by hardware ID. A
 * receiver gets Gps, Log, LogViewer and RSSI; a transmitter gets SDLogging, RSSI and Telementery.
 * Each view is registered in SimpleIoc with a factory keyed by the port name and resolved once
 * into TabItems, and the first tab is selected. Cleanup runs each view's Cleanup and then
 * unregisters it, which also detaches the RSSI view from the device events it subscribed to.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace DalteNo.ViewModel
{
    public class Status : ViewModelBase
    {
        private string portName;
        private int hardwareID;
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
        /// Only RX and TX IDs build tabs; for any other ID TabItems stays empty and the TabItems[0]
        /// read throws ArgumentOutOfRangeException.
        /// </summary>
        public Status(CustomSerialPort serialPort)
        {

            portName = serialPort.getPortName();
            hardwareID = serialPort.getHardwareID();
            if (GlobalVariables.IsRX(hardwareID))
            {
                SimpleIoc.Default.Register<Gps>(() =>
                {
                    return new Gps(portName);
                },
                portName);

                SimpleIoc.Default.Register<Log>(() =>
                {
                    return new Log(portName);
                },
                portName);
                SimpleIoc.Default.Register<LogViewer>(() =>
                {
                    return new LogViewer();
                },
                portName);
                // RSSI receives the full serialPort because its constructor reads both the port
                // name and the hardware ID to pick its RX or TX event source.
                SimpleIoc.Default.Register<RSSI>(() =>
                {
                    return new RSSI(serialPort);
                },
                portName);


                TabItems.Add(SimpleIoc.Default.GetInstance<Gps>(portName));
                TabItems.Add(SimpleIoc.Default.GetInstance<Log>(portName));
                TabItems.Add(SimpleIoc.Default.GetInstance<LogViewer>(portName));
                TabItems.Add(SimpleIoc.Default.GetInstance<RSSI>(portName));

            }
            else if(GlobalVariables.IsTX(hardwareID))
            {
                SimpleIoc.Default.Register<SDLogging>(() =>
                {
                    return new SDLogging(portName);
                },
                portName);
                SimpleIoc.Default.Register<RSSI>(() =>
                {
                    return new RSSI(serialPort);
                },
                portName);
                SimpleIoc.Default.Register<Telementery>(() =>
                {
                    return new Telementery(portName);
                },
                portName);

                TabItems.Add(SimpleIoc.Default.GetInstance<SDLogging>(portName));
                TabItems.Add(SimpleIoc.Default.GetInstance<RSSI>(portName));
                TabItems.Add(SimpleIoc.Default.GetInstance<Telementery>(portName));
            }

            // The first view added in the chosen branch, Gps or SDLogging, becomes the selected
            // tab.
            SelectedTab = TabItems[0];

        }

       

        private ViewModelBase _selectedTab;

        public ViewModelBase SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                // Notifies only when the tab actually changes.
                if (value != _selectedTab)
                {
                    _selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }

        /// <summary>
        /// Fixed label, the same for every device.
        /// </summary>
        public string Name
        {
            get { return "Status"; }
        }

        /// <summary>
        /// Any hardware ID other than RX takes the second branch, which resolves and tears down the
        /// transmitter views. Each Cleanup runs before its Unregister because GetInstance needs the
        /// registration to return the existing instance.
        /// </summary>
        public override void Cleanup()
        {
            if (GlobalVariables.IsRX(hardwareID))
            {
                SimpleIoc.Default.GetInstance<Gps>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Log>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<LogViewer>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<RSSI>(portName).Cleanup();

                SimpleIoc.Default.Unregister<Gps>(portName);
                SimpleIoc.Default.Unregister<Log>(portName);
                SimpleIoc.Default.Unregister<LogViewer>(portName);
                SimpleIoc.Default.Unregister<RSSI>(portName);
            }
            else
            {
                SimpleIoc.Default.GetInstance<SDLogging>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<RSSI>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<Telementery>(portName).Cleanup();

                SimpleIoc.Default.Unregister<SDLogging>(portName);
                SimpleIoc.Default.Unregister<RSSI>(portName);
                SimpleIoc.Default.Unregister<Telementery>(portName);
            }
            base.Cleanup();
        }
    }

}
