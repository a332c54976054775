/*
 * Mirrors the beacon part of one receiver's state. The constructor finds the IRX registered in
 * SimpleIoc under the port name and subscribes to its Beacon event, and each event overwrites the
 * four notifying properties in one pass. Cleanup must run before the view model is dropped,
 * because it looks the same keyed device up again and removes the handler; until then the device's
 * event holds a reference to this object.
 */
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// The receiver's beacon: whether it is on, its timeout, its frequency in MHz and its mode. The
    /// values come with the receiver's configuration and are sent back with its settings.
    /// </summary>
    public class Beacon : ViewModelBase
    {
        /// <summary>
        /// The SimpleIoc key for the device. The constructor and Cleanup must both resolve with it,
        /// since removing the handler from any other IRX instance leaves the subscription in place.
        /// </summary>
        private string portName;

        public Beacon(string portName)
        {
            this.portName = portName;
            IRX deviceRx = SimpleIoc.Default.GetInstance<IRX>(this.portName);
            deviceRx.Beacon += beaconUpdate;
        }

        public ObservableCollection<string> BeaconModeContent { get; private set; } = new ObservableCollection<string> { "Unmodulated", "Modulated" };

        private bool _BeaconSliderValue;
        public bool BeaconSliderValue
        {
            get
            {
                return _BeaconSliderValue;
            }
            set
            {
                // Setters raise PropertyChanged only on a real change, so an event that repeats
                // the current values notifies nothing.
                if (_BeaconSliderValue != value)
                {
                    _BeaconSliderValue = value;
                    OnPropertyChanged("BeaconSliderValue");
                }
            }
        }

        private int _BeaconTimeoutValue;
        public int BeaconTimeoutValue
        {
            get
            {
                return _BeaconTimeoutValue;
            }
            set
            {
                if (_BeaconTimeoutValue != value)
                {
                    _BeaconTimeoutValue = value;
                    OnPropertyChanged("BeaconTimeoutValue");
                }
            }
        }

        private double _BeaconFreqValue;
        public double BeaconFreqValue
        {
            get
            {
                return _BeaconFreqValue;
            }
            set
            {
                if (_BeaconFreqValue != value)
                {
                    _BeaconFreqValue = value;
                    OnPropertyChanged("BeaconFreqValue");
                }
            }
        }

        private string _BeaconModeValue;
        public string BeaconModeValue
        {
            get
            {
                return _BeaconModeValue;
            }
            set
            {
                if (_BeaconModeValue != value)
                {
                    _BeaconModeValue = value;
                    OnPropertyChanged("BeaconModeValue");
                }
            }
        }

        /// <summary>
        /// Runs once per Beacon event. Each setter notifies on its own, so bound views see up to
        /// four separate PropertyChanged calls, one per changed field.
        /// </summary>
        private void beaconUpdate(object sender, BeaconEventArg arg)
        {
            BeaconSliderValue = arg.enabled;
            BeaconTimeoutValue = arg.timeoutValue;
            BeaconFreqValue = arg.freq;
            // The mode arrives as a string and is stored as it is, whether or not it is one of the
            // two BeaconModeContent entries.
            BeaconModeValue = arg.mode;
        }

        /// <summary>
        /// Resolves the device with the same key the constructor used, so the handler added there
        /// is the one removed here.
        /// </summary>
        public override void Cleanup()
        {
            IRX deviceRx = SimpleIoc.Default.GetInstance<IRX>(this.portName);
            deviceRx.Beacon -= beaconUpdate;
            base.Cleanup();
        }

        public string Name
        {
            get { return "Beacon"; }
        }
    }
}
