/*
 * Backs the receiver outputs page. It offers fixed option lists for the channel selectors and the
 * failsafe mode. It also moves the eight channel assignments, the failsafe mode and a voltage
 * alarm between the view and the TX device object registered under the port name. The constructor
 * subscribes to RemoteOutputs and then requests the current configuration, so device replies land
 * in RemoteOutputsUpdate. SaveSettings packs the properties into a RemoteOutputsEventArg and sends
 * it, Update requests the configuration again, and ResetReceiver asks the device to reset. Cleanup
 * detaches the handler.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class OutputsRemoteSettings : ViewModelBase
    {
        private string portName;
        public OutputsRemoteSettings(string portName)
        {
            this.portName = portName;
            // Three variants of the channel list share the twelve channels and the common protocol
            // entries but differ in extras and order. This one has 21 entries and has neither
            // Analog RSSI nor Voltage sensor.
            ChannelContent = new ObservableCollection<string>()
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
                "Channel 12",
                "Digital RSSI",
                "S-BUS",
                "S-BUS inv",
                "Spectrum",
                "PPM",
                "GPS RX",
                "Serial in",
                "Serial out",
                "Vector Open Telm"
            };

            // Adds Analog RSSI and places Digital RSSI after GPS RX, giving 22 entries.
            ChannelContent8 = new ObservableCollection<string>()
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
                "Channel 12",
                "S-BUS",
                "S-BUS inv",
                "Spectrum",
                "PPM",
                "GPS RX",
                "Digital RSSI",
                "Analog RSSI",
                "Serial in",
                "Serial out",
                "Vector Open Telm"
            };

            // Adds Voltage sensor after GPS RX, giving 22 entries, with Digital RSSI in the same
            // place as in ChannelContent.
            ChannelContent4And6 = new ObservableCollection<string>()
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
                "Channel 12",
                "Digital RSSI",
                "S-BUS",
                "S-BUS inv",
                "Spectrum",
                "PPM",
                "GPS RX",
                "Voltage sensor",
                "Serial in",
                "Serial out",
                "Vector Open Telm"
            };

            // Failsafe choices. FailsafeValue holds one of these as text, copied to and from the
            // device without conversion.
            FailsafeContent = new ObservableCollection<string>()
            {
                "Normal",
                "No output",
                "Keep position"
            };

            // The handler is attached before update() sends the request, so a reply raised
            // straight away still reaches RemoteOutputsUpdate.
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<DalteNo.Model.Hardware.TX>(this.portName);
            tx.RemoteOutputs += RemoteOutputsUpdate;
            update();
        }

        public ObservableCollection<string> ChannelContent
        {
            get;
            private set;
        }

        public ObservableCollection<string> ChannelContent4And6
        {
            get;
            private set;
        }

        public ObservableCollection<string> ChannelContent8
        {
            get;
            private set;
        }

        public ObservableCollection<string> FailsafeContent
        {
            get;
            private set;
        }

        private string _FailsafeValue;
        public string FailsafeValue
        {
            get
            {
                return _FailsafeValue;
            }
            set
            {
                if (_FailsafeValue != value)
                {
                    _FailsafeValue = value;
                    OnPropertyChanged("FailsafeValue");
                }
            }
        }

        /// <summary>
        /// Channel values hold the selector text exactly as the device reports it.
        /// RemoteOutputsUpdate and saveSettings copy them without any conversion. Channels 2 to 8
        /// below follow the same pattern.
        /// </summary>
        private string _Channel1Value;
        public string Channel1Value
        {
            get
            {
                return _Channel1Value;
            }
            set
            {
                if (_Channel1Value != value)
                {
                    _Channel1Value = value;
                    OnPropertyChanged("Channel1Value");
                }
            }
        }

        private string _Channel2Value;
        public string Channel2Value
        {
            get
            {
                return _Channel2Value;
            }
            set
            {
                if (_Channel2Value != value)
                {
                    _Channel2Value = value;
                    OnPropertyChanged("Channel2Value");
                }
            }
        }

        private string _Channel3Value;
        public string Channel3Value
        {
            get
            {
                return _Channel3Value;
            }
            set
            {
                if (_Channel3Value != value)
                {
                    _Channel3Value = value;
                    OnPropertyChanged("Channel3Value");
                }
            }
        }

        private string _Channel4Value;
        public string Channel4Value
        {
            get
            {
                return _Channel4Value;
            }
            set
            {
                if (_Channel4Value != value)
                {
                    _Channel4Value = value;
                    OnPropertyChanged("Channel4Value");
                }
            }
        }

        private string _Channel5Value;
        public string Channel5Value
        {
            get
            {
                return _Channel5Value;
            }
            set
            {
                if (_Channel5Value != value)
                {
                    _Channel5Value = value;
                    OnPropertyChanged("Channel5Value");
                }
            }
        }

        private string _Channel6Value;
        public string Channel6Value
        {
            get
            {
                return _Channel6Value;
            }
            set
            {
                if (_Channel6Value != value)
                {
                    _Channel6Value = value;
                    OnPropertyChanged("Channel6Value");
                }
            }
        }

        private string _Channel7Value;
        public string Channel7Value
        {
            get
            {
                return _Channel7Value;
            }
            set
            {
                if (_Channel7Value != value)
                {
                    _Channel7Value = value;
                    OnPropertyChanged("Channel7Value");
                }
            }
        }

        private string _Channel8Value;
        public string Channel8Value
        {
            get
            {
                return _Channel8Value;
            }
            set
            {
                if (_Channel8Value != value)
                {
                    _Channel8Value = value;
                    OnPropertyChanged("Channel8Value");
                }
            }
        }

        /// <summary>
        /// Display value equal to the device integer divided by ten. For example, a device value of
        /// 105 shows as 10.5.
        /// </summary>
        private double _VoltageAlarmValue;
        public double VoltageAlarmValue
        {
            get
            {
                return _VoltageAlarmValue;
            }
            set
            {
                if (_VoltageAlarmValue != value)
                {
                    _VoltageAlarmValue = value;
                    OnPropertyChanged("VoltageAlarmValue");
                }
            }
        }

        /// <summary>
        /// Nothing in this class changes this field, so every command below is built with true.
        /// </summary>
        private bool _canExecute = true;

        /// <summary>
        /// Each property goes through its setter, so only changed values raise notifications.
        /// Dividing by 10.0 instead of 10 keeps the fraction: 125 becomes 12.5, not 12.
        /// </summary>
        private void RemoteOutputsUpdate(object sender, RemoteOutputsEventArg value)
        {
            Channel1Value = value.RxCh1Out;
            Channel2Value = value.RxCh2Out;
            Channel3Value = value.RxCh3Out;
            Channel4Value = value.RxCh4Out;
            Channel5Value = value.RxCh5Out;
            Channel6Value = value.RxCh6Out;
            Channel7Value = value.RxCh7Out;
            Channel8Value = value.RxCh8Out;
            FailsafeValue = value.RxFailsafe;
            VoltageAlarmValue = value.VoltageAlarmLimit / 10.0;
        }

        private ICommand _SaveSettings;
        public ICommand SaveSettings
        {
            get
            {
                // Created on first read and then reused. The same caching applies to Update and
                // ResetReceiver.
                return _SaveSettings ?? (_SaveSettings = new CommandHandler(() => saveSettings(), _canExecute));
            }
        }

        private ICommand _Update;
        public ICommand Update
        {
            get
            {
                return _Update ?? (_Update = new CommandHandler(() => update(), _canExecute));
            }
        }

        private ICommand _ResetReceiver;
        public ICommand ResetReceiver
        {
            get
            {
                return _ResetReceiver ?? (_ResetReceiver = new CommandHandler(() => resetReceiver(), _canExecute));
            }
        }

        /// <summary>
        /// Builds a fresh argument object from the current properties and hands it to the device.
        /// The voltage is multiplied by ten and truncated by the int cast, so 12.5 round-trips to
        /// 125, while 12.57 becomes 125 and loses its last digit.
        /// </summary>
        private void saveSettings()
        {
            RemoteOutputsEventArg val = new RemoteOutputsEventArg();
            val.RxCh1Out = Channel1Value;
            val.RxCh2Out = Channel2Value;
            val.RxCh3Out = Channel3Value;
            val.RxCh4Out = Channel4Value;
            val.RxCh5Out = Channel5Value;
            val.RxCh6Out = Channel6Value;
            val.RxCh7Out = Channel7Value;
            val.RxCh8Out = Channel8Value;
            val.RxFailsafe = FailsafeValue;
            val.VoltageAlarmLimit = (Int32)(VoltageAlarmValue * 10.0);
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.saveRemoteOutputs(val);
        }

        /// <summary>
        /// Also called from the constructor. It returns nothing; the properties change only when
        /// the device raises RemoteOutputs and RemoteOutputsUpdate runs.
        /// </summary>
        private void update()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.getRemoteConfig();
        }

        /// <summary>
        /// Asks the TX under this port name to reset the remote receiver. The shown properties are
        /// left as they are.
        /// </summary>
        private void resetReceiver()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.resetRemoteReceiver();
        }

        /// <summary>
        /// Removes the handler from the same TX instance the constructor subscribed to, found by
        /// the same port name, then runs the base cleanup.
        /// </summary>
        public override void Cleanup()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.RemoteOutputs -= RemoteOutputsUpdate;
            base.Cleanup();
        }

        /// <summary>
        /// Fixed title for this page.
        /// </summary>
        public string Name
        {
            get { return "RX Outputs"; }
        }
    }
}
