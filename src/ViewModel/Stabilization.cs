/*
 * Presents a device's stabilization settings for data binding and lets the user ask the device to
 * save them. The constructor looks up the receiver object registered under the given port name and
 * subscribes to its Stabilization event. Each event copies a full settings report into the
 * bindable properties below, and their setters raise change notifications. There are five global
 * values and eight mix slots, each slot made of a channel choice, an XYZ choice and a reverse
 * flag. The save command and Cleanup look the device up again by the same portName key, so they
 * reach the instance the constructor subscribed to.
 */
using System;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;


namespace DalteNo.ViewModel
{
    public class Stabilization : ViewModelBase
    {
        /// <summary>
        /// Key under which the device object is registered in SimpleIoc.Default. It is set once in
        /// the constructor, and the save command and Cleanup use it to look the device up again
        /// instead of keeping a reference to it.
        /// </summary>
        private string portName;
        /// <summary>
        /// Fixed list of four choices offered for each of the eight XYZ selections, filled in the
        /// constructor. The private setter stops code outside this class from swapping the
        /// collection object.
        /// </summary>
        public ObservableCollection<string> XYZContent { get; private set; }
        /// <summary>
        /// Fixed list of the eight pin choices offered for each of the eight ChannelNComboBoxValue
        /// selections.
        /// </summary>
        public ObservableCollection<string> ChannelContent { get; private set; }

        /// <summary>
        /// Backing field for the first XYZ selection. Like the other setting properties, it is
        /// written by Usb_Stabilization when the device reports its settings, and its public setter
        /// also lets the view change it.
        /// </summary>
        private string _XYZ1ComboBoxValue;
        public string XYZ1ComboBoxValue
        {
            get { return _XYZ1ComboBoxValue; }
            set
            {
                // Notifying only on a real change means a device report repeating the current
                // settings does not re-notify the view. For strings, != compares contents, so an
                // equal string from a new event counts as unchanged. Every other XYZ, Channel,
                // Reverse and slider setter in this class uses the same guard.
                if (_XYZ1ComboBoxValue != value)
                {
                    _XYZ1ComboBoxValue = value;
                    OnPropertyChanged("XYZ1ComboBoxValue");
                }
            }
        }
        private string _XYZ2ComboBoxValue;
        public string XYZ2ComboBoxValue
        {
            get { return _XYZ2ComboBoxValue; }
            set
            {
                if (_XYZ2ComboBoxValue != value)
                {
                    _XYZ2ComboBoxValue = value;
                    OnPropertyChanged("XYZ2ComboBoxValue");
                }
            }
        }
        private string _XYZ3ComboBoxValue;
        public string XYZ3ComboBoxValue
        {
            get { return _XYZ3ComboBoxValue; }
            set
            {
                if (_XYZ3ComboBoxValue != value)
                {
                    _XYZ3ComboBoxValue = value;
                    OnPropertyChanged("XYZ3ComboBoxValue");
                }
            }
        }
        private string _XYZ4ComboBoxValue;
        public string XYZ4ComboBoxValue
        {
            get { return _XYZ4ComboBoxValue; }
            set
            {
                if (_XYZ4ComboBoxValue != value)
                {
                    _XYZ4ComboBoxValue = value;
                    OnPropertyChanged("XYZ4ComboBoxValue");
                }
            }
        }
        private string _XYZ5ComboBoxValue;
        public string XYZ5ComboBoxValue
        {
            get { return _XYZ5ComboBoxValue; }
            set
            {
                if (_XYZ5ComboBoxValue != value)
                {
                    _XYZ5ComboBoxValue = value;
                    OnPropertyChanged("XYZ5ComboBoxValue");
                }
            }
        }
        private string _XYZ6ComboBoxValue;
        public string XYZ6ComboBoxValue
        {
            get { return _XYZ6ComboBoxValue; }
            set
            {
                if (_XYZ6ComboBoxValue != value)
                {
                    _XYZ6ComboBoxValue = value;
                    OnPropertyChanged("XYZ6ComboBoxValue");
                }
            }
        }
        private string _XYZ7ComboBoxValue;
        public string XYZ7ComboBoxValue
        {
            get { return _XYZ7ComboBoxValue; }
            set
            {
                if (_XYZ7ComboBoxValue != value)
                {
                    _XYZ7ComboBoxValue = value;
                    OnPropertyChanged("XYZ7ComboBoxValue");
                }
            }
        }
        private string _XYZ8ComboBoxValue;
        public string XYZ8ComboBoxValue
        {
            get { return _XYZ8ComboBoxValue; }
            set
            {
                if (_XYZ8ComboBoxValue != value)
                {
                    _XYZ8ComboBoxValue = value;
                    OnPropertyChanged("XYZ8ComboBoxValue");
                }
            }
        }
        /// <summary>
        /// First of eight channel selections. Slot N pairs ChannelNComboBoxValue with
        /// XYZNComboBoxValue and ReverseN, which Usb_Stabilization fills from MixNChannel, MixN and
        /// MixNReverse.
        /// </summary>
        private string _Channel1ComboBoxValue;
        public string Channel1ComboBoxValue
        {
            get { return _Channel1ComboBoxValue; }
            set
            {
                if (_Channel1ComboBoxValue != value)
                {
                    _Channel1ComboBoxValue = value;
                    OnPropertyChanged("Channel1ComboBoxValue");
                }
            }
        }
        private string _Channel2ComboBoxValue;
        public string Channel2ComboBoxValue
        {
            get { return _Channel2ComboBoxValue; }
            set
            {
                if (_Channel2ComboBoxValue != value)
                {
                    _Channel2ComboBoxValue = value;
                    OnPropertyChanged("Channel2ComboBoxValue");
                }
            }
        }
        private string _Channel3ComboBoxValue;
        public string Channel3ComboBoxValue
        {
            get { return _Channel3ComboBoxValue; }
            set
            {
                if (_Channel3ComboBoxValue != value)
                {
                    _Channel3ComboBoxValue = value;
                    OnPropertyChanged("Channel3ComboBoxValue");
                }
            }
        }
        private string _Channel4ComboBoxValue;
        public string Channel4ComboBoxValue
        {
            get { return _Channel4ComboBoxValue; }
            set
            {
                if (_Channel4ComboBoxValue != value)
                {
                    _Channel4ComboBoxValue = value;
                    OnPropertyChanged("Channel4ComboBoxValue");
                }
            }
        }
        private string _Channel5ComboBoxValue;
        public string Channel5ComboBoxValue
        {
            get { return _Channel5ComboBoxValue; }
            set
            {
                if (_Channel5ComboBoxValue != value)
                {
                    _Channel5ComboBoxValue = value;
                    OnPropertyChanged("Channel5ComboBoxValue");
                }
            }
        }
        private string _Channel6ComboBoxValue;
        public string Channel6ComboBoxValue
        {
            get { return _Channel6ComboBoxValue; }
            set
            {
                if (_Channel6ComboBoxValue != value)
                {
                    _Channel6ComboBoxValue = value;
                    OnPropertyChanged("Channel6ComboBoxValue");
                }
            }
        }
        private string _Channel7ComboBoxValue;
        public string Channel7ComboBoxValue
        {
            get { return _Channel7ComboBoxValue; }
            set
            {
                if (_Channel7ComboBoxValue != value)
                {
                    _Channel7ComboBoxValue = value;
                    OnPropertyChanged("Channel7ComboBoxValue");
                }
            }
        }
        private string _Channel8ComboBoxValue;
        public string Channel8ComboBoxValue
        {
            get { return _Channel8ComboBoxValue; }
            set
            {
                if (_Channel8ComboBoxValue != value)
                {
                    _Channel8ComboBoxValue = value;
                    OnPropertyChanged("Channel8ComboBoxValue");
                }
            }
        }

        /// <summary>
        /// All eight reverse flags start false and keep that value until the first Stabilization
        /// event arrives or the view changes them.
        /// </summary>
        private bool _Reverse1 = false;
        public bool Reverse1
        {
            get { return _Reverse1; }
            set
            {
                if (_Reverse1 != value)
                {
                    _Reverse1 = value;
                    OnPropertyChanged("Reverse1");
                }
            }
        }
        private bool _Reverse2 = false;
        public bool Reverse2
        {
            get { return _Reverse2; }
            set
            {
                if (_Reverse2 != value)
                {
                    _Reverse2 = value;
                    OnPropertyChanged("Reverse2");
                }
            }
        }
        private bool _Reverse3 = false;
        public bool Reverse3
        {
            get { return _Reverse3; }
            set
            {
                if (_Reverse3 != value)
                {
                    _Reverse3 = value;
                    OnPropertyChanged("Reverse3");
                }
            }
        }
        private bool _Reverse4 = false;
        public bool Reverse4
        {
            get { return _Reverse4; }
            set
            {
                if (_Reverse4 != value)
                {
                    _Reverse4 = value;
                    OnPropertyChanged("Reverse4");
                }
            }
        }
        private bool _Reverse5 = false;
        public bool Reverse5
        {
            get { return _Reverse5; }
            set
            {
                if (_Reverse5 != value)
                {
                    _Reverse5 = value;
                    OnPropertyChanged("Reverse5");
                }
            }
        }
        private bool _Reverse6 = false;
        public bool Reverse6
        {
            get { return _Reverse6; }
            set
            {
                if (_Reverse6 != value)
                {
                    _Reverse6 = value;
                    OnPropertyChanged("Reverse6");
                }
            }
        }
        private bool _Reverse7 = false;
        public bool Reverse7
        {
            get { return _Reverse7; }
            set
            {
                if (_Reverse7 != value)
                {
                    _Reverse7 = value;
                    OnPropertyChanged("Reverse7");
                }
            }
        }
        private bool _Reverse8 = false;
        public bool Reverse8
        {
            get { return _Reverse8; }
            set
            {
                if (_Reverse8 != value)
                {
                    _Reverse8 = value;
                    OnPropertyChanged("Reverse8");
                }
            }
        }

        /// <summary>
        /// Holds the device's EnableStabilization value as an int. No range is enforced here, so
        /// whatever the event reports goes straight to the view.
        /// </summary>
        private int _StabilizationSliderValue;

        public int StabilizationSliderValue
        {
            get { return _StabilizationSliderValue; }
            set
            {
                if (value != _StabilizationSliderValue)
                {
                    _StabilizationSliderValue = value;
                    OnPropertyChanged("StabilizationSliderValue");
                }
            }
        }
        /// <summary>
        /// Filled from the event's EnableChannelControl value, with the same change-only
        /// notification as the other sliders.
        /// </summary>
        private int _ChannelControlSliderValue;

        public int ChannelControlSliderValue
        {
            get { return _ChannelControlSliderValue; }
            set
            {
                if (value != _ChannelControlSliderValue)
                {
                    _ChannelControlSliderValue = value;
                    OnPropertyChanged("ChannelControlSliderValue");
                }
            }
        }
        /// <summary>
        /// Filled from StabGain, just as BleedValue below is filled from StabBleed. Neither value
        /// is range-checked here.
        /// </summary>
        private int _GainValue;

        public int GainValue
        {
            get { return _GainValue; }
            set
            {
                if (value != _GainValue)
                {
                    _GainValue = value;
                    OnPropertyChanged("GainValue");
                }
            }
        }
        private int _BleedValue;

        public int BleedValue
        {
            get { return _BleedValue; }
            set
            {
                if (value != _BleedValue)
                {
                    _BleedValue = value;
                    OnPropertyChanged("BleedValue");
                }
            }
        }
        /// <summary>
        /// A single int filled from e.Channel. It is separate from the eight per-slot
        /// ChannelNComboBoxValue strings.
        /// </summary>
        private int _ChannelValue;

        public int ChannelValue
        {
            get { return _ChannelValue; }
            set
            {
                if (value != _ChannelValue)
                {
                    _ChannelValue = value;
                    OnPropertyChanged("ChannelValue");
                }
            }
        }

        /// <summary>
        /// The subscription made here gives the device a reference to this view model, and it lasts
        /// until Cleanup removes it. The choice lists are built once per instance and are never
        /// refreshed from the device.
        /// </summary>
        public Stabilization(string portName)
        {
            this.portName = portName;
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(this.portName);
            usb.Stabilization += Usb_Stabilization;
            XYZContent = new ObservableCollection<string> {
                "Disable",
			    "Roll",
			    "Pan",
			    "Tilt"
		    };
            ChannelContent = new ObservableCollection<string>
            {
                "Pin 1",
                "Pin 2",
                "Pin 3",
                "Pin 4",
                "Pin 5",
                "Pin 6",
                "Pin 7",
                "Pin 8",
            };
        }

        /// <summary>
        /// Copies one complete settings report into the bindable properties: first the five global
        /// values, then mix slots 1 to 8 in order. Each assignment goes through its setter, so only
        /// properties whose values actually changed notify the view. A report identical to the
        /// current state raises no notifications at all.
        /// </summary>
        private void Usb_Stabilization(object sender, Model.EventArgs.StabilizationEventArgs e)
        {
            StabilizationSliderValue = e.EnableStabilization;
            ChannelControlSliderValue = e.EnableChannelControl;
            GainValue = e.StabGain;
            BleedValue = e.StabBleed;
            ChannelValue = e.Channel;
            // For slot 1, e.Mix1Channel goes to Channel1ComboBoxValue, e.Mix1 to XYZ1ComboBoxValue
            // and e.Mix1Reverse to Reverse1. Slots 2 to 8 repeat this mapping with their own
            // numbers.
            Channel1ComboBoxValue = e.Mix1Channel;
            XYZ1ComboBoxValue = e.Mix1;
            Reverse1 = e.Mix1Reverse;
            Channel2ComboBoxValue = e.Mix2Channel;
            XYZ2ComboBoxValue = e.Mix2;
            Reverse2 = e.Mix2Reverse;
            Channel3ComboBoxValue = e.Mix3Channel;
            XYZ3ComboBoxValue = e.Mix3;
            Reverse3 = e.Mix3Reverse;
            Channel4ComboBoxValue = e.Mix4Channel;
            XYZ4ComboBoxValue = e.Mix4;
            Reverse4 = e.Mix4Reverse;
            Channel5ComboBoxValue = e.Mix5Channel;
            XYZ5ComboBoxValue = e.Mix5;
            Reverse5 = e.Mix5Reverse;
            Channel6ComboBoxValue = e.Mix6Channel;
            XYZ6ComboBoxValue = e.Mix6;
            Reverse6 = e.Mix6Reverse;
            Channel7ComboBoxValue = e.Mix7Channel;
            XYZ7ComboBoxValue = e.Mix7;
            Reverse7 = e.Mix7Reverse;
            Channel8ComboBoxValue = e.Mix8Channel;
            XYZ8ComboBoxValue = e.Mix8;
            Reverse8 = e.Mix8Reverse;
        }

        /// <summary>
        /// Cached command instance, created the first time SaveStabilization is read.
        /// </summary>
        private ICommand _SaveStabilization;

        public ICommand SaveStabilization
        {
            get
            {
                // The ?? operator creates the CommandHandler only while the field is still null
                // and stores it in the same expression. Every later read therefore returns that
                // same object to bindings.
                return _SaveStabilization ?? (_SaveStabilization = new CommandHandler(() => saveStabilization(), true));
            }
        }

        /// <summary>
        /// Runs when the command executes. It passes no values from this view model's properties
        /// and only calls saveStabilization on the device object.
        /// </summary>
        private void saveStabilization()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.saveStabilization();
        }

        /// <summary>
        /// Detaches Usb_Stabilization from the device found under portName, then runs the base
        /// cleanup. Without this step the device would keep this view model reachable and keep
        /// pushing settings into it after the view is gone.
        /// </summary>
        public override void Cleanup()
        {
            IRX usb = SimpleIoc.Default.GetInstance<IRX>(portName);
            usb.Stabilization -= Usb_Stabilization;
            base.Cleanup();

        }

        /// <summary>
        /// Constant display name for this page.
        /// </summary>
        public string Name
        {
            get
            {
                return "Stabilization";
            }
        }
    }
}
