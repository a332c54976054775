/*
 * Mirrors the alarm settings of the transmitter registered in SimpleIoc under a port name. The
 * constructor looks that TX up and attaches alarmUpdate to its Alarm event. Each Alarm event
 * copies every flag and both limits into the bindable properties, and each property raises
 * PropertyChanged only when its value really changes. Cleanup looks the TX up again by the same
 * port name and detaches the handler, so it has to run before that registration is replaced. If it
 * never runs, the TX keeps a reference to this view model.
 */
using DalteNo.Model.EventArgs;
using GalaSoft.MvvmLight.Ioc;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// The transmitter's alarms: which are on, the TX voltage limit in volts and the low RSSI
    /// limit. The device gives the voltage limit in tenths of a volt.
    /// </summary>
    public class Alarms : ViewModelBase
    {
        /// <summary>
        /// Kept so that Cleanup can find the same TX instance the constructor subscribed to.
        /// </summary>
        private string portName;

        public Alarms(string portName)
        {
            this.portName = portName;
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Alarm += alarmUpdate;
        }

        private bool _BindModeChecked;
        public bool BindModeChecked
        {
            get
            {
                return _BindModeChecked;
            }
            set
            {
                // Skipping equal values means a repeated Alarm event with unchanged settings
                // raises no PropertyChanged for this flag.
                if (_BindModeChecked != value)
                {
                    _BindModeChecked = value;
                    OnPropertyChanged("BindModeChecked");
                }
            }
        }

        private bool _FlightVoltageChecked;
        public bool FlightVoltageChecked
        {
            get
            {
                return _FlightVoltageChecked;
            }
            set
            {
                if (_FlightVoltageChecked != value)
                {
                    _FlightVoltageChecked = value;
                    OnPropertyChanged("FlightVoltageChecked");
                }
            }
        }

        private bool _PowerLvlChecked;
        public bool PowerLvlChecked
        {
            get
            {
                return _PowerLvlChecked;
            }
            set
            {
                if (_PowerLvlChecked != value)
                {
                    _PowerLvlChecked = value;
                    OnPropertyChanged("PowerLvlChecked");
                }
            }
        }

        private bool _LowRxRssiChecked;
        public bool LowRxRssiChecked
        {
            get
            {
                return _LowRxRssiChecked;
            }
            set
            {
                if (_LowRxRssiChecked != value)
                {
                    _LowRxRssiChecked = value;
                    OnPropertyChanged("LowRxRssiChecked");
                }
            }
        }

        private bool _PPMChecked;
        public bool PPMChecked
        {
            get
            {
                return _PPMChecked;
            }
            set
            {
                if (_PPMChecked != value)
                {
                    _PPMChecked = value;
                    OnPropertyChanged("PPMChecked");
                }
            }
        }

        private bool _TxVoltageChecked;
        public bool TxVoltageChecked
        {
            get
            {
                return _TxVoltageChecked;
            }
            set
            {
                if (_TxVoltageChecked != value)
                {
                    _TxVoltageChecked = value;
                    OnPropertyChanged("TxVoltageChecked");
                }
            }
        }

        private bool _MicroPowerModeChecked;
        public bool MicroPowerModeChecked
        {
            get
            {
                return _MicroPowerModeChecked;
            }
            set
            {
                if (_MicroPowerModeChecked != value)
                {
                    _MicroPowerModeChecked = value;
                    OnPropertyChanged("MicroPowerModeChecked");
                }
            }
        }

        private bool _ServoTestModeChecked;
        public bool ServoTestModeChecked
        {
            get
            {
                return _ServoTestModeChecked;
            }
            set
            {
                if (_ServoTestModeChecked != value)
                {
                    _ServoTestModeChecked = value;
                    OnPropertyChanged("ServoTestModeChecked");
                }
            }
        }

        /// <summary>
        /// Held in volts, while the device sends tenths of a volt; alarmUpdate converts between the
        /// two.
        /// </summary>
        private double _TxVoltageAlarmLimit;
        public double TxVoltageAlarmLimit
        {
            get
            {
                return _TxVoltageAlarmLimit;
            }
            set
            {
                // Exact double comparison is enough here because alarmUpdate computes the value
                // the same way each time. The same device value always yields an equal double, so
                // a repeat raises nothing.
                if (_TxVoltageAlarmLimit != value)
                {
                    _TxVoltageAlarmLimit = value;
                    OnPropertyChanged("TxVoltageAlarmLimit");
                }
            }
        }

        private int _AlarmLowRssi;
        public int AlarmLowRssi
        {
            get
            {
                return _AlarmLowRssi;
            }
            set
            {
                if (_AlarmLowRssi != value)
                {
                    _AlarmLowRssi = value;
                    OnPropertyChanged("AlarmLowRssi");
                }
            }
        }

        /// <summary>
        /// The properties are set one at a time, so a bound view can see up to ten separate
        /// PropertyChanged notifications for a single Alarm event. Between them, some values are
        /// already new while others are still old.
        /// </summary>
        private void alarmUpdate(object sender, AlarmEventArg arg)
        {
            BindModeChecked = arg.bindMode;
            FlightVoltageChecked = arg.flightVoltage;
            PowerLvlChecked = arg.powerLevel;
            LowRxRssiChecked = arg.lowRxRssi;
            PPMChecked = arg.ppm;
            TxVoltageChecked = arg.TxVoltage;
            MicroPowerModeChecked = arg.microPowerMode;
            ServoTestModeChecked = arg.servoTestMode;
            // Dividing by 10.0 keeps the fraction. For example, a device value of 74 becomes 7.4
            // volts, where a division by the integer 10 would give 7 if the field is an integer.
            TxVoltageAlarmLimit = arg.TxVoltageAlarmLimit / 10.0;
            // Copied unscaled, unlike the voltage limit.
            AlarmLowRssi = arg.AlarmLowRssi;
        }

        public override void Cleanup()
        {
            // Must resolve to the instance the constructor used. Detaching from a different object
            // leaves the original subscription in place.
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Alarm -= alarmUpdate;
            base.Cleanup();
        }

        public string Name
        {
            get { return "Alarms"; }
        }
    }
}
