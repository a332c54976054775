/*
 * Backs a receiver's output-configuration page. It holds one text value for each output pin,
 * expansion pin and PPM slot, along with per-channel slider values, visibility flags, row labels
 * and highlight brushes, and it raises PropertyChanged for each of them. The constructor resolves
 * the receiver object registered under the serial port's name and subscribes six handlers, which
 * copy each incoming report into these properties; Cleanup removes the same six. Every change to
 * an output or expansion-pin value reruns ValidateMixingSettings, which recolours all eighteen pin
 * selectors. hideItemsBasedOnHardware picks the layout from the hardware ID and forces hidden pins
 * to "Channel 1"; it runs once at construction and again after every output report.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.Other;
using GalaSoft.MvvmLight.Ioc;
using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using EventArgs = DalteNo.Model.EventArgs;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// Every setter passes its property name to OnPropertyChanged as a literal string. WPF bindings
    /// match that text, so a property renamed without also changing its string stops updating the
    /// view.
    /// </summary>
    public class ReceiverOutputs : ViewModelBase
    {
        /// <summary>
        /// Each of the eighteen pin selectors has its own brush, and all start black.
        /// ValidateMixingSettings resets every one of them to black on each pass, then paints red
        /// the pins that fall into a conflicting group.
        /// </summary>
        private Brush _output1ComboBoxColor = Brushes.Black;
        private Brush _output2ComboBoxColor = Brushes.Black;
        private Brush _output3ComboBoxColor = Brushes.Black;
        private Brush _output4ComboBoxColor = Brushes.Black;
        private Brush _output5ComboBoxColor = Brushes.Black;
        private Brush _output6ComboBoxColor = Brushes.Black;
        private Brush _output7ComboBoxColor = Brushes.Black;
        private Brush _output8ComboBoxColor = Brushes.Black;
        private Brush _output9ComboBoxColor = Brushes.Black;
        private Brush _output10ComboBoxColor = Brushes.Black;
        private Brush _output11ComboBoxColor = Brushes.Black;
        private Brush _output12ComboBoxColor = Brushes.Black;
        /// <summary>
        /// The UEXP1 and UEXP2 brushes belong to the two expansion-connector selectors that
        /// ExpMixCon reports fill. The four UEXP3Pin brushes belong to the selectors that Uexp3
        /// reports fill.
        /// </summary>
        private Brush _UEXP1ComboBoxColor = Brushes.Black;
        private Brush _UEXP2ComboBoxColor = Brushes.Black;
        private Brush _UEXP3Pin1ComboBoxColor = Brushes.Black;
        private Brush _UEXP3Pin2ComboBoxColor = Brushes.Black;
        private Brush _UEXP3Pin3ComboBoxColor = Brushes.Black;
        private Brush _UEXP3Pin4ComboBoxColor = Brushes.Black;
        /// <summary>
        /// False until the first PPM report arrives. PpmOutputUpdate sets it to true, and nothing
        /// in this class sets it back.
        /// </summary>
        private Boolean _PpmCmbEnabled;
        /// <summary>
        /// Key under which the receiver object is registered in SimpleIoc. The constructor and
        /// Cleanup both resolve with it, so it must not change between the two calls, or the
        /// handlers would be removed from a different object.
        /// </summary>
        string portName;
        /// <summary>
        /// Drives hideItemsBasedOnHardware and the choice of OutputCmbContent8. The constructor
        /// reads it from the port, and OutputUpdate reads it again on every output report.
        /// </summary>
        int hardwareId;
        /// <summary>
        /// Kept so that OutputUpdate can ask the port for its current hardware ID; the port name
        /// itself is taken only once, in the constructor.
        /// </summary>
        private CustomSerialPort serialPort;
        /// <summary>
        /// All eight selector lists are filled once in the constructor and never modified
        /// afterwards, so their collection-changed notifications never fire from this class.
        /// </summary>
        public ObservableCollection<string> OutputCmbContent { get; private set; }
        /// <summary>
        /// Identical to OutputCmbContent except that "Voltage sensor" sits between "GPS RX" and
        /// "Digital RSSI", giving 37 entries.
        /// </summary>
        public ObservableCollection<string> OutputCmbContent4And6 { get; private set; }
        /// <summary>
        /// Either the same entries as OutputCmbContent or, for hardware that is not an advanced
        /// receiver, that list with "Analog RSSI" added after "Digital RSSI"; the constructor makes
        /// the choice.
        /// </summary>
        public ObservableCollection<string> OutputCmbContent8 { get; private set; }
        public ObservableCollection<string> UEXPCmbContent { get; private set; }
        public ObservableCollection<string> UEXP3CmbContent { get; private set; }
        /// <summary>
        /// Twelve channel entries plus "Digital RSSI", offered for each of the twelve PPM slots.
        /// </summary>
        public ObservableCollection<string> PpmCmbContent { get; private set; }
        /// <summary>
        /// The two PPM channel counts on offer. They are ints, and the ppmComboBoxValue setter
        /// collapses ShowExtendedChannels when the count is 8.
        /// </summary>
        public ObservableCollection<int> ppmComboBoxContent { get; private set; }
        /// <summary>
        /// The three failsafe modes. FailsafeComboBoxValue stores whatever text the receiver sends
        /// and is not an index into this list.
        /// </summary>
        public ObservableCollection<string> FailsafeCmbContent { get; private set; }


        /// <summary>
        /// Gates the PPM selectors. It is false from construction until PpmOutputUpdate has copied
        /// a report, so it turns true only after the slots hold values from the receiver.
        /// </summary>
        public Boolean PpmCmbEnabled
        {

            get
            {
                return _PpmCmbEnabled;
            }

            set
            {
                // Because of this equality check, a repeated identical report raises no
                // PropertyChanged. The same guard is on every setter in the class except the brush
                // setters, which always notify.
                if (_PpmCmbEnabled != value)
                {
                    _PpmCmbEnabled = value;
                    OnPropertyChanged("PpmCmbEnabled");
                }
            }
        }

        /// <summary>
        /// Starts as Visibility.Visible, because Visible is the zero value of the Visibility enum.
        /// Only the ppmComboBoxValue setter changes it afterwards.
        /// </summary>
        Visibility _ShowExtendedChannels;
        public Visibility ShowExtendedChannels
        {

            get
            {
                return _ShowExtendedChannels;
            }

            set
            {
                if (_ShowExtendedChannels != value)
                {
                    _ShowExtendedChannels = value;
                    OnPropertyChanged("ShowExtendedChannels");
                }
            }
        }

        /// <summary>
        /// False until the first output report. OutputUpdate sets it to true, but only after it has
        /// copied all twelve output values.
        /// </summary>
        private Boolean _OutputCmbEnabled;
        /// <summary>
        /// The constructor sets none of these flags directly, so each starts as Visible, the enum's
        /// zero value, until hideItemsBasedOnHardware collapses it. Channels 1 and 4 have no flag
        /// here, so this class never hides those rows.
        /// </summary>
        private Visibility _Ch2Displayed, _Ch3Displayed, _Ch5Displayed, _Ch6Displayed, _Ch7Displayed, _Ch8Displayed, _Ch9Displayed, _Ch10Displayed, _Ch11Displayed, _Ch12Displayed, _UexpPin3Displayed, _UexpPin4Displayed, _Uexp3Pin1Displayed, _Uexp3Pin2Displayed, _Uexp3Pin3Displayed, _Uexp3Pin4Displayed;

        public Boolean OutputCmbEnabled
        {

            get
            {
                return _OutputCmbEnabled;
            }

            set
            {
                if (_OutputCmbEnabled != value)
                {
                    _OutputCmbEnabled = value;
                    OnPropertyChanged("OutputCmbEnabled");
                }
            }
        }

        /// <summary>
        /// Only the NanoRX branch of hideItemsBasedOnHardware touches Ch2Displayed and
        /// Ch3Displayed, and it only ever collapses them. No branch sets them back to Visible.
        /// </summary>
        public Visibility Ch2Displayed
        {

            get
            {
                return _Ch2Displayed;
            }

            set
            {
                if (_Ch2Displayed != value)
                {
                    _Ch2Displayed = value;
                    OnPropertyChanged("Ch2Displayed");
                }
            }
        }

        public Visibility Ch3Displayed
        {

            get
            {
                return _Ch3Displayed;
            }

            set
            {
                if (_Ch3Displayed != value)
                {
                    _Ch3Displayed = value;
                    OnPropertyChanged("Ch3Displayed");
                }
            }
        }

        /// <summary>
        /// Visible for MicroRX, SlimRX, MicroRX2 and advanced IDs, and collapsed for CopterRX. The
        /// NanoRX branch leaves this flag alone, so pin 5 stays shown there under its relabelled
        /// Ch5Text.
        /// </summary>
        public Visibility Ch5Displayed
        {

            get
            {
                return _Ch5Displayed;
            }

            set
            {
                if (_Ch5Displayed != value)
                {
                    _Ch5Displayed = value;
                    OnPropertyChanged("Ch5Displayed");
                }
            }
        }

        /// <summary>
        /// Collapsed for both CopterRX and NanoRX, and visible for the micro, slim and advanced
        /// branches.
        /// </summary>
        public Visibility Ch6Displayed
        {

            get
            {
                return _Ch6Displayed;
            }

            set
            {
                if (_Ch6Displayed != value)
                {
                    _Ch6Displayed = value;
                    OnPropertyChanged("Ch6Displayed");
                }
            }
        }

        /// <summary>
        /// Channels 7 and 8 are shown by every hardware branch except NanoRX, which collapses them.
        /// Their row labels come from Ch7Text and Ch8Text.
        /// </summary>
        public Visibility Ch7Displayed
        {

            get
            {
                return _Ch7Displayed;
            }

            set
            {
                if (_Ch7Displayed != value)
                {
                    _Ch7Displayed = value;
                    OnPropertyChanged("Ch7Displayed");
                }
            }
        }

        public Visibility Ch8Displayed
        {

            get
            {
                return _Ch8Displayed;
            }

            set
            {
                if (_Ch8Displayed != value)
                {
                    _Ch8Displayed = value;
                    OnPropertyChanged("Ch8Displayed");
                }
            }
        }

        /// <summary>
        /// Channels 9 to 12 are shown only by the advanced branch. The micro, slim, MicroRX2 and
        /// copter branches collapse them and also force the matching output values to "Channel 1".
        /// NanoRX collapses them without forcing any value.
        /// </summary>
        public Visibility Ch9Displayed
        {

            get
            {
                return _Ch9Displayed;
            }

            set
            {
                if (_Ch9Displayed != value)
                {
                    _Ch9Displayed = value;
                    OnPropertyChanged("Ch9Displayed");
                }
            }
        }

        public Visibility Ch10Displayed
        {

            get
            {
                return _Ch10Displayed;
            }

            set
            {
                if (_Ch10Displayed != value)
                {
                    _Ch10Displayed = value;
                    OnPropertyChanged("Ch10Displayed");
                }
            }
        }

        public Visibility Ch11Displayed
        {

            get
            {
                return _Ch11Displayed;
            }

            set
            {
                if (_Ch11Displayed != value)
                {
                    _Ch11Displayed = value;
                    OnPropertyChanged("Ch11Displayed");
                }
            }
        }

        public Visibility Ch12Displayed
        {

            get
            {
                return _Ch12Displayed;
            }

            set
            {
                if (_Ch12Displayed != value)
                {
                    _Ch12Displayed = value;
                    OnPropertyChanged("Ch12Displayed");
                }
            }
        }

        /// <summary>
        /// UexpPin3Displayed and UexpPin4Displayed are collapsed only by the NanoRX branch. That
        /// same branch renames the channel 4 and 5 labels after these two connector pins.
        /// </summary>
        public Visibility UexpPin3Displayed
        {

            get
            {
                return _UexpPin3Displayed;
            }

            set
            {
                if (_UexpPin3Displayed != value)
                {
                    _UexpPin3Displayed = value;
                    OnPropertyChanged("UexpPin3Displayed");
                }
            }
        }

        public Visibility UexpPin4Displayed
        {

            get
            {
                return _UexpPin4Displayed;
            }

            set
            {
                if (_UexpPin4Displayed != value)
                {
                    _UexpPin4Displayed = value;
                    OnPropertyChanged("UexpPin4Displayed");
                }
            }
        }

        /// <summary>
        /// All four UEXP3 pin flags are collapsed at the start of every hideItemsBasedOnHardware
        /// call. They are made visible again only for MicroRX2, AdvancedRX2 or SlimRX, so they
        /// always follow the ID that was current at the latest call.
        /// </summary>
        public Visibility Uexp3Pin1Displayed
        {

            get
            {
                return _Uexp3Pin1Displayed;
            }

            set
            {
                if (_Uexp3Pin1Displayed != value)
                {
                    _Uexp3Pin1Displayed = value;
                    OnPropertyChanged("Uexp3Pin1Displayed");
                }
            }
        }

        public Visibility Uexp3Pin2Displayed
        {

            get
            {
                return _Uexp3Pin2Displayed;
            }

            set
            {
                if (_Uexp3Pin2Displayed != value)
                {
                    _Uexp3Pin2Displayed = value;
                    OnPropertyChanged("Uexp3Pin2Displayed");
                }
            }
        }

        public Visibility Uexp3Pin3Displayed
        {

            get
            {
                return _Uexp3Pin3Displayed;
            }

            set
            {
                if (_Uexp3Pin3Displayed != value)
                {
                    _Uexp3Pin3Displayed = value;
                    OnPropertyChanged("Uexp3Pin3Displayed");
                }
            }
        }

        public Visibility Uexp3Pin4Displayed
        {

            get
            {
                return _Uexp3Pin4Displayed;
            }

            set
            {
                if (_Uexp3Pin4Displayed != value)
                {
                    _Uexp3Pin4Displayed = value;
                    OnPropertyChanged("Uexp3Pin4Displayed");
                }
            }
        }

        /// <summary>
        /// Row labels. The constructor is the only place that sets Ch4Text and Ch5Text to their pin
        /// names. Every matched hardware branch except NanoRX sets Ch7Text and Ch8Text, so with an
        /// ID that matches no branch those two stay null.
        /// </summary>
        string _Ch4Text, _Ch5Text, _Ch7Text, _Ch8Text;

        /// <summary>
        /// Once the NanoRX branch renames this label, nothing in the class restores "Pin 4", even
        /// if a later report arrives with a different ID.
        /// </summary>
        public string Ch4Text
        {

            get
            {
                return _Ch4Text;
            }

            set
            {
                if (_Ch4Text != value)
                {
                    _Ch4Text = value;
                    OnPropertyChanged("Ch4Text");
                }
            }
        }

        public string Ch5Text
        {

            get
            {
                return _Ch5Text;
            }

            set
            {
                if (_Ch5Text != value)
                {
                    _Ch5Text = value;
                    OnPropertyChanged("Ch5Text");
                }
            }
        }

        public string Ch7Text
        {

            get
            {
                return _Ch7Text;
            }

            set
            {
                if (_Ch7Text != value)
                {
                    _Ch7Text = value;
                    OnPropertyChanged("Ch7Text");
                }
            }
        }

        public string Ch8Text
        {

            get
            {
                return _Ch8Text;
            }

            set
            {
                if (_Ch8Text != value)
                {
                    _Ch8Text = value;
                    OnPropertyChanged("Ch8Text");
                }
            }
        }

        /// <summary>
        /// The brush setters are private and have no equality check. Each validation pass therefore
        /// raises at least eighteen notifications, one per reset, plus one for each red assignment,
        /// even when no colour actually changes.
        /// </summary>
        public Brush output1ComboBoxColor
        {
            get { return _output1ComboBoxColor; }
            private set
            {
                _output1ComboBoxColor = value;
                OnPropertyChanged("output1ComboBoxColor");
            }
        }
        public Brush output2ComboBoxColor
        {
            get { return _output2ComboBoxColor; }
            private set
            {
                _output2ComboBoxColor = value;
                OnPropertyChanged("output2ComboBoxColor");
            }
        }
        public Brush output3ComboBoxColor
        {
            get { return _output3ComboBoxColor; }
            private set
            {
                _output3ComboBoxColor = value;
                OnPropertyChanged("output3ComboBoxColor");
            }
        }
        public Brush output4ComboBoxColor
        {
            get { return _output4ComboBoxColor; }
            private set
            {
                _output4ComboBoxColor = value;
                OnPropertyChanged("output4ComboBoxColor");
            }
        }
        public Brush output5ComboBoxColor
        {
            get { return _output5ComboBoxColor; }
            private set
            {
                _output5ComboBoxColor = value;
                OnPropertyChanged("output5ComboBoxColor");
            }
        }
        public Brush output6ComboBoxColor
        {
            get { return _output6ComboBoxColor; }
            private set
            {
                _output6ComboBoxColor = value;
                OnPropertyChanged("output6ComboBoxColor");
            }
        }
        public Brush output7ComboBoxColor
        {
            get { return _output7ComboBoxColor; }
            private set
            {
                _output7ComboBoxColor = value;
                OnPropertyChanged("output7ComboBoxColor");
            }
        }
        public Brush output8ComboBoxColor
        {
            get { return _output8ComboBoxColor; }
            private set
            {
                _output8ComboBoxColor = value;
                OnPropertyChanged("output8ComboBoxColor");
            }
        }
        public Brush output9ComboBoxColor
        {
            get { return _output9ComboBoxColor; }
            private set
            {
                _output9ComboBoxColor = value;
                OnPropertyChanged("output9ComboBoxColor");
            }
        }
        public Brush output10ComboBoxColor
        {
            get { return _output10ComboBoxColor; }
            private set
            {
                _output10ComboBoxColor = value;
                OnPropertyChanged("output10ComboBoxColor");
            }
        }
        public Brush output11ComboBoxColor
        {
            get { return _output11ComboBoxColor; }
            private set
            {
                _output11ComboBoxColor = value;
                OnPropertyChanged("output11ComboBoxColor");
            }
        }
        public Brush output12ComboBoxColor
        {
            get { return _output12ComboBoxColor; }
            private set
            {
                _output12ComboBoxColor = value;
                OnPropertyChanged("output12ComboBoxColor");
            }
        }
        public Brush UEXP1ComboBoxColor
        {
            get { return _UEXP1ComboBoxColor; }
            private set
            {
                _UEXP1ComboBoxColor = value;
                OnPropertyChanged("UEXP1ComboBoxColor");
            }
        }
        public Brush UEXP2ComboBoxColor
        {
            get { return _UEXP2ComboBoxColor; }
            private set
            {
                _UEXP2ComboBoxColor = value;
                OnPropertyChanged("UEXP2ComboBoxColor");
            }
        }
        /// <summary>
        /// The four UEXP3 selector brushes follow the same rules as the output brushes. Those pins
        /// are coloured even while hideItemsBasedOnHardware has them collapsed.
        /// </summary>
        public Brush UEXP3Pin1ComboBoxColor
            {
                get { return _UEXP3Pin1ComboBoxColor; }
                private set
                {
                    _UEXP3Pin1ComboBoxColor = value;
                    OnPropertyChanged("UEXP3Pin1ComboBoxColor");
                }
            }
            public Brush UEXP3Pin2ComboBoxColor
            {
                get { return _UEXP3Pin2ComboBoxColor; }
                private set
                {
                    _UEXP3Pin2ComboBoxColor = value;
                    OnPropertyChanged("UEXP3Pin2ComboBoxColor");
                }
            }
            public Brush UEXP3Pin3ComboBoxColor
            {
                get { return _UEXP3Pin3ComboBoxColor; }
                private set
                {
                    _UEXP3Pin3ComboBoxColor = value;
                    OnPropertyChanged("UEXP3Pin3ComboBoxColor");
                }
            }
            public Brush UEXP3Pin4ComboBoxColor
            {
                get { return _UEXP3Pin4ComboBoxColor; }
                private set
                {
                    _UEXP3Pin4ComboBoxColor = value;
                    OnPropertyChanged("UEXP3Pin4ComboBoxColor");
                }
            }

        /// <summary>
        /// Each pin's selected mode is held as its exact display text. Values are null until the
        /// first report, and null matches no group in the validation, so a pin that has never been
        /// set can never conflict.
        /// </summary>
        string _Output1ComboBoxValue, _Output2ComboBoxValue, _Output3ComboBoxValue, _Output4ComboBoxValue, _Output5ComboBoxValue, _Output6ComboBoxValue, _Output7ComboBoxValue, _Output8ComboBoxValue, _Output9ComboBoxValue, _Output10ComboBoxValue, _Output11ComboBoxValue, _Output12ComboBoxValue, _UEXP1ComboBoxValue, _UEXP2ComboBoxValue, _UEXP3Pin1ComboBoxValue, _UEXP3Pin2ComboBoxValue, _UEXP3Pin3ComboBoxValue, _UEXP3Pin4ComboBoxValue;

        /// <summary>
        /// All eighteen output and expansion-pin setters rerun ValidateMixingSettings after
        /// notifying. Any change, whether from the user, a receiver report or
        /// hideItemsBasedOnHardware, therefore recolours every selector.
        /// </summary>
        public string Output1ComboBoxValue
        {

            get
            {
                return _Output1ComboBoxValue;
            }

            set
            {
                if (_Output1ComboBoxValue != value)
                {
                    _Output1ComboBoxValue = value;
                    OnPropertyChanged("Output1ComboBoxValue");
                    // Validation runs after the value has been stored, so the counting below
                    // already sees the new value for this pin.
                    ValidateMixingSettings();
                }
            }
        }

        public string Output2ComboBoxValue
        {

            get
            {
                return _Output2ComboBoxValue;
            }

            set
            {
                if (_Output2ComboBoxValue != value)
                {
                    _Output2ComboBoxValue = value;
                    OnPropertyChanged("Output2ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output3ComboBoxValue
        {

            get
            {
                return _Output3ComboBoxValue;
            }

            set
            {
                if (_Output3ComboBoxValue != value)
                {
                    _Output3ComboBoxValue = value;
                    OnPropertyChanged("Output3ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output4ComboBoxValue
        {

            get
            {
                return _Output4ComboBoxValue;
            }

            set
            {
                if (_Output4ComboBoxValue != value)
                {
                    _Output4ComboBoxValue = value;
                    OnPropertyChanged("Output4ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        /// <summary>
        /// Forced to "Channel 1" whenever the ID is a CopterRX; Output6 is forced the same way.
        /// </summary>
        public string Output5ComboBoxValue
        {

            get
            {
                return _Output5ComboBoxValue;
            }

            set
            {
                if (_Output5ComboBoxValue != value)
                {
                    _Output5ComboBoxValue = value;
                    OnPropertyChanged("Output5ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output6ComboBoxValue
        {

            get
            {
                return _Output6ComboBoxValue;
            }

            set
            {
                if (_Output6ComboBoxValue != value)
                {
                    _Output6ComboBoxValue = value;
                    OnPropertyChanged("Output6ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output7ComboBoxValue
        {

            get
            {
                return _Output7ComboBoxValue;
            }

            set
            {
                if (_Output7ComboBoxValue != value)
                {
                    _Output7ComboBoxValue = value;
                    OnPropertyChanged("Output7ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output8ComboBoxValue
        {

            get
            {
                return _Output8ComboBoxValue;
            }

            set
            {
                if (_Output8ComboBoxValue != value)
                {
                    _Output8ComboBoxValue = value;
                    OnPropertyChanged("Output8ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        /// <summary>
        /// Output9 to Output12 are forced to "Channel 1" for MicroRX, SlimRX, MicroRX2 and
        /// CopterRX. For advanced and NanoRX IDs they keep what the receiver reported.
        /// </summary>
        public string Output9ComboBoxValue
        {

            get
            {
                return _Output9ComboBoxValue;
            }

            set
            {
                if (_Output9ComboBoxValue != value)
                {
                    _Output9ComboBoxValue = value;
                    OnPropertyChanged("Output9ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output10ComboBoxValue
        {

            get
            {
                return _Output10ComboBoxValue;
            }

            set
            {
                if (_Output10ComboBoxValue != value)
                {
                    _Output10ComboBoxValue = value;
                    OnPropertyChanged("Output10ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output11ComboBoxValue
        {

            get
            {
                return _Output11ComboBoxValue;
            }

            set
            {
                if (_Output11ComboBoxValue != value)
                {
                    _Output11ComboBoxValue = value;
                    OnPropertyChanged("Output11ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string Output12ComboBoxValue
        {

            get
            {
                return _Output12ComboBoxValue;
            }

            set
            {
                if (_Output12ComboBoxValue != value)
                {
                    _Output12ComboBoxValue = value;
                    OnPropertyChanged("Output12ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        /// <summary>
        /// UEXP1 and UEXP2 come from ExpMixCon reports. They count toward every conflict group
        /// exactly as the twelve outputs do.
        /// </summary>
        public string UEXP1ComboBoxValue
        {

            get
            {
                return _UEXP1ComboBoxValue;
            }

            set
            {
                if (_UEXP1ComboBoxValue != value)
                {
                    _UEXP1ComboBoxValue = value;
                    OnPropertyChanged("UEXP1ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string UEXP2ComboBoxValue
        {

            get
            {
                return _UEXP2ComboBoxValue;
            }

            set
            {
                if (_UEXP2ComboBoxValue != value)
                {
                    _UEXP2ComboBoxValue = value;
                    OnPropertyChanged("UEXP2ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        /// <summary>
        /// The UEXP3 pins are counted even when their selectors are collapsed, and no branch forces
        /// them to a fixed value. A value held for a hidden UEXP3 pin can therefore still turn
        /// other selectors red.
        /// </summary>
        public string UEXP3Pin1ComboBoxValue
        {

            get
            {
                return _UEXP3Pin1ComboBoxValue;
            }

            set
            {
                if (_UEXP3Pin1ComboBoxValue != value)
                {
                    _UEXP3Pin1ComboBoxValue = value;
                    OnPropertyChanged("UEXP3Pin1ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string UEXP3Pin2ComboBoxValue
        {

            get
            {
                return _UEXP3Pin2ComboBoxValue;
            }

            set
            {
                if (_UEXP3Pin2ComboBoxValue != value)
                {
                    _UEXP3Pin2ComboBoxValue = value;
                    OnPropertyChanged("UEXP3Pin2ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string UEXP3Pin3ComboBoxValue
        {

            get
            {
                return _UEXP3Pin3ComboBoxValue;
            }

            set
            {
                if (_UEXP3Pin3ComboBoxValue != value)
                {
                    _UEXP3Pin3ComboBoxValue = value;
                    OnPropertyChanged("UEXP3Pin3ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }

        public string UEXP3Pin4ComboBoxValue
        {

            get
            {
                return _UEXP3Pin4ComboBoxValue;
            }

            set
            {
                if (_UEXP3Pin4ComboBoxValue != value)
                {
                    _UEXP3Pin4ComboBoxValue = value;
                    OnPropertyChanged("UEXP3Pin4ComboBoxValue");
                    ValidateMixingSettings();
                }
            }
        }


        /// <summary>
        /// Slider positions for channels 1 to 12, copied from each RSSI report. The setters neither
        /// validate nor clamp the values.
        /// </summary>
        private int _Ch1Slider, _Ch2Slider, _Ch3Slider, _Ch4Slider, _Ch5Slider, _Ch6Slider, _Ch7Slider, _Ch8Slider, _Ch9Slider, _Ch10Slider, _Ch11Slider, _Ch12Slider;
        public int Ch1Slider
        {
            get { return _Ch1Slider; }
            set
            {
                if (_Ch1Slider != value)
                {
                    _Ch1Slider = value;
                    OnPropertyChanged("Ch1Slider");
                }
            }
        }

        public int Ch2Slider
        {
            get { return _Ch2Slider; }
            set
            {
                if (_Ch2Slider != value)
                {
                    _Ch2Slider = value;
                    OnPropertyChanged("Ch2Slider");
                }
            }
        }

        public int Ch3Slider
        {
            get { return _Ch3Slider; }
            set
            {
                if (_Ch3Slider != value)
                {
                    _Ch3Slider = value;
                    OnPropertyChanged("Ch3Slider");
                }
            }
        }

        public int Ch4Slider
        {
            get { return _Ch4Slider; }
            set
            {
                if (_Ch4Slider != value)
                {
                    _Ch4Slider = value;
                    OnPropertyChanged("Ch4Slider");
                }
            }
        }

        public int Ch5Slider
        {
            get { return _Ch5Slider; }
            set
            {
                if (_Ch5Slider != value)
                {
                    _Ch5Slider = value;
                    OnPropertyChanged("Ch5Slider");
                }
            }
        }

        public int Ch6Slider
        {
            get { return _Ch6Slider; }
            set
            {
                if (_Ch6Slider != value)
                {
                    _Ch6Slider = value;
                    OnPropertyChanged("Ch6Slider");
                }
            }
        }

        public int Ch7Slider
        {
            get { return _Ch7Slider; }
            set
            {
                if (_Ch7Slider != value)
                {
                    _Ch7Slider = value;
                    OnPropertyChanged("Ch7Slider");
                }
            }
        }

        public int Ch8Slider
        {
            get { return _Ch8Slider; }
            set
            {
                if (_Ch8Slider != value)
                {
                    _Ch8Slider = value;
                    OnPropertyChanged("Ch8Slider");
                }
            }
        }

        public int Ch9Slider
        {
            get { return _Ch9Slider; }
            set
            {
                if (_Ch9Slider != value)
                {
                    _Ch9Slider = value;
                    OnPropertyChanged("Ch9Slider");
                }
            }
        }

        public int Ch10Slider
        {
            get { return _Ch10Slider; }
            set
            {
                if (_Ch10Slider != value)
                {
                    _Ch10Slider = value;
                    OnPropertyChanged("Ch10Slider");
                }
            }
        }

        public int Ch11Slider
        {
            get { return _Ch11Slider; }
            set
            {
                if (_Ch11Slider != value)
                {
                    _Ch11Slider = value;
                    OnPropertyChanged("Ch11Slider");
                }
            }
        }

        public int Ch12Slider
        {
            get { return _Ch12Slider; }
            set
            {
                if (_Ch12Slider != value)
                {
                    _Ch12Slider = value;
                    OnPropertyChanged("Ch12Slider");
                }
            }
        }

        /// <summary>
        /// PPM slot assignments, held as display text. Unlike the output values, changing one of
        /// these does not run the validation.
        /// </summary>
        string _ppmCh1ComboBoxValue, _ppmCh2ComboBoxValue, _ppmCh3ComboBoxValue, _ppmCh4ComboBoxValue, _ppmCh5ComboBoxValue, _ppmCh6ComboBoxValue, _ppmCh7ComboBoxValue, _ppmCh8ComboBoxValue, _ppmCh9ComboBoxValue, _ppmCh10ComboBoxValue, _ppmCh11ComboBoxValue, _ppmCh12ComboBoxValue;

        public string ppmCh1ComboBoxValue
        {

            get
            {
                return _ppmCh1ComboBoxValue;
            }

            set
            {
                if (_ppmCh1ComboBoxValue != value)
                {
                    _ppmCh1ComboBoxValue = value;
                    OnPropertyChanged("ppmCh1ComboBoxValue");
                }
            }
        }

        public string ppmCh2ComboBoxValue
        {

            get
            {
                return _ppmCh2ComboBoxValue;
            }

            set
            {
                if (_ppmCh2ComboBoxValue != value)
                {
                    _ppmCh2ComboBoxValue = value;
                    OnPropertyChanged("ppmCh2ComboBoxValue");
                }
            }
        }

        public string ppmCh3ComboBoxValue
        {

            get
            {
                return _ppmCh3ComboBoxValue;
            }

            set
            {
                if (_ppmCh3ComboBoxValue != value)
                {
                    _ppmCh3ComboBoxValue = value;
                    OnPropertyChanged("ppmCh3ComboBoxValue");
                }
            }
        }

        public string ppmCh4ComboBoxValue
        {

            get
            {
                return _ppmCh4ComboBoxValue;
            }

            set
            {
                if (_ppmCh4ComboBoxValue != value)
                {
                    _ppmCh4ComboBoxValue = value;
                    OnPropertyChanged("ppmCh4ComboBoxValue");
                }
            }
        }

        public string ppmCh5ComboBoxValue
        {

            get
            {
                return _ppmCh5ComboBoxValue;
            }

            set
            {
                if (_ppmCh5ComboBoxValue != value)
                {
                    _ppmCh5ComboBoxValue = value;
                    OnPropertyChanged("ppmCh5ComboBoxValue");
                }
            }
        }

        public string ppmCh6ComboBoxValue
        {

            get
            {
                return _ppmCh6ComboBoxValue;
            }

            set
            {
                if (_ppmCh6ComboBoxValue != value)
                {
                    _ppmCh6ComboBoxValue = value;
                    OnPropertyChanged("ppmCh6ComboBoxValue");
                }
            }
        }

        public string ppmCh7ComboBoxValue
        {

            get
            {
                return _ppmCh7ComboBoxValue;
            }

            set
            {
                if (_ppmCh7ComboBoxValue != value)
                {
                    _ppmCh7ComboBoxValue = value;
                    OnPropertyChanged("ppmCh7ComboBoxValue");
                }
            }
        }

        public string ppmCh8ComboBoxValue
        {

            get
            {
                return _ppmCh8ComboBoxValue;
            }

            set
            {
                if (_ppmCh8ComboBoxValue != value)
                {
                    _ppmCh8ComboBoxValue = value;
                    OnPropertyChanged("ppmCh8ComboBoxValue");
                }
            }
        }

        public string ppmCh9ComboBoxValue
        {

            get
            {
                return _ppmCh9ComboBoxValue;
            }

            set
            {
                if (_ppmCh9ComboBoxValue != value)
                {
                    _ppmCh9ComboBoxValue = value;
                    OnPropertyChanged("ppmCh9ComboBoxValue");
                }
            }
        }

        public string ppmCh10ComboBoxValue
        {

            get
            {
                return _ppmCh10ComboBoxValue;
            }

            set
            {
                if (_ppmCh10ComboBoxValue != value)
                {
                    _ppmCh10ComboBoxValue = value;
                    OnPropertyChanged("ppmCh10ComboBoxValue");
                }
            }
        }

        public string ppmCh11ComboBoxValue
        {

            get
            {
                return _ppmCh11ComboBoxValue;
            }

            set
            {
                if (_ppmCh11ComboBoxValue != value)
                {
                    _ppmCh11ComboBoxValue = value;
                    OnPropertyChanged("ppmCh11ComboBoxValue");
                }
            }
        }

        public string ppmCh12ComboBoxValue
        {

            get
            {
                return _ppmCh12ComboBoxValue;
            }

            set
            {
                if (_ppmCh12ComboBoxValue != value)
                {
                    _ppmCh12ComboBoxValue = value;
                    OnPropertyChanged("ppmCh12ComboBoxValue");
                }
            }
        }

        /// <summary>
        /// Number of PPM channels reported by the receiver. It stays 0 until a report carries a
        /// different number.
        /// </summary>
        private int _ppmComboBoxValue;

        public int ppmComboBoxValue
        {
            get
            {
                return _ppmComboBoxValue;
            }

            set
            {
                if (_ppmComboBoxValue != value)
                {
                    _ppmComboBoxValue = value;
                    OnPropertyChanged("ppmComboBoxValue");
                    // For example, a report with count 8 collapses ShowExtendedChannels, and a
                    // later report with 12 makes it visible again. Any other number, such as 10,
                    // also shows it. Because this sits inside the change test, repeating 8 does
                    // nothing.
                    if (value == 8)
                    {
                        
                        ShowExtendedChannels =  Visibility.Collapsed;
                    }
                    else
                    {
                        ShowExtendedChannels = Visibility.Visible;
                    }

                }
            }
        }

        /// <summary>
        /// Holds the receiver's failsafe text exactly as reported, with no mapping and no
        /// validation.
        /// </summary>
        private string _FailsafeComboBoxValue;

        public string FailsafeComboBoxValue
        {
            get
            {
                return _FailsafeComboBoxValue;
            }

            set
            {
                if (_FailsafeComboBoxValue != value)
                {
                    _FailsafeComboBoxValue = value;
                    OnPropertyChanged("FailsafeComboBoxValue");

                }
            }
        }

        /// <summary>
        /// Builds every selector list before subscribing to the receiver, then lays out the page
        /// for the current ID. Precondition: an IRX must already be registered in SimpleIoc under
        /// this port's name. Because hideItemsBasedOnHardware assigns output values,
        /// ValidateMixingSettings can already run here, before any report has arrived.
        /// </summary>
        public ReceiverOutputs(CustomSerialPort serialPort)
        {
            // Read once here and reused by Cleanup to find the same receiver object again.
            portName = serialPort.getPortName();
            // Read again from the port before the layout pass of each PhysicalOutput report.
            this.serialPort = serialPort;
            // First reading of the hardware ID. It selects OutputCmbContent8 below and the layout
            // chosen at the end of the constructor.
            hardwareId = serialPort.getHardwareID();
            // Both selector groups start disabled. Each becomes enabled only when the first report
            // of its kind has been copied in.
            OutputCmbEnabled = false;
            PpmCmbEnabled = false;
            // Three entries. The receiver's failsafe text is stored as is, not looked up in this
            // list.
            FailsafeCmbContent = new ObservableCollection<string>() { "Normal", "No output", "Keep position" };
            PpmCmbContent = new ObservableCollection<string>() { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6", "Channel 7", "Channel 8", "Channel 9", "Channel 10", "Channel 11", "Channel 12", "Digital RSSI"};
            // These are ints and are compared with the int ppmComboBoxValue, not as text.
            ppmComboBoxContent = new ObservableCollection<int>() { 8, 12 };
            // ValidateMixingSettings compares entry text such as "S-BUS inv" or "Vector Open Telm"
            // with exact string equality. Renaming an entry here without changing those literals
            // drops it from its conflict group. The 36 entries are twelve channels, ten modes,
            // channels 13 to 24, then RTS and CTS.
            OutputCmbContent = new ObservableCollection<string>() { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6", "Channel 7", "Channel 8", "Channel 9", "Channel 10", "Channel 11", "Channel 12", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Digital RSSI", "Serial in", "Serial out", "MavLink decode", "Vector Open Telm", "Channel 13", "Channel 14", "Channel 15", "Channel 16", "Channel 17", "Channel 18", "Channel 19", "Channel 20", "Channel 21", "Channel 22", "Channel 23", "Channel 24", "RTS", "CTS" };
         // The list is chosen only once, from the ID read above. A different ID read later in
         // OutputUpdate does not rebuild it.
         if (GlobalVariables.IsAnyAdvancedRX(hardwareId))
            {
                OutputCmbContent8 = new ObservableCollection<string>() { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6", "Channel 7", "Channel 8", "Channel 9", "Channel 10", "Channel 11", "Channel 12", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Digital RSSI", "Serial in", "Serial out", "MavLink decode", "Vector Open Telm", "Channel 13", "Channel 14", "Channel 15", "Channel 16", "Channel 17", "Channel 18", "Channel 19", "Channel 20", "Channel 21", "Channel 22", "Channel 23", "Channel 24", "RTS", "CTS" };
            }
            else
            {
                // Same as the advanced list but with "Analog RSSI" inserted after "Digital RSSI",
                // giving 37 entries. "Analog RSSI" belongs to no conflict group.
                OutputCmbContent8 = new ObservableCollection<string>() { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6", "Channel 7", "Channel 8", "Channel 9", "Channel 10", "Channel 11", "Channel 12", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Digital RSSI", "Analog RSSI", "Serial in", "Serial out", "MavLink decode", "Vector Open Telm", "Channel 13", "Channel 14", "Channel 15", "Channel 16", "Channel 17", "Channel 18", "Channel 19", "Channel 20", "Channel 21", "Channel 22", "Channel 23", "Channel 24", "RTS", "CTS" };
            }
            // "Voltage sensor" is never counted by the validation, so any number of pins may use
            // it.
            OutputCmbContent4And6 = new ObservableCollection<string>() { "Channel 1", "Channel 2", "Channel 3", "Channel 4", "Channel 5", "Channel 6", "Channel 7", "Channel 8", "Channel 9", "Channel 10", "Channel 11", "Channel 12", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Voltage sensor", "Digital RSSI", "Serial in", "Serial out", "MavLink decode", "Vector Open Telm", "Channel 13", "Channel 14", "Channel 15", "Channel 16", "Channel 17", "Channel 18", "Channel 19", "Channel 20", "Channel 21", "Channel 22", "Channel 23", "Channel 24", "RTS", "CTS" };
            // The two-pin UEXP list has no channel entries. It has "DalteNo OSD", which the
            // validation never counts.
            UEXPCmbContent = new ObservableCollection<string>() { "Not connected", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Serial in", "Serial out", "Vector Open Telm", "DalteNo OSD", "RTS", "CTS" };
            // Eleven entries and no channels. Each UEXP3 pin is therefore "Not connected", RTS or
            // CTS, none of which are counted, or one of the counted modes.
            UEXP3CmbContent = new ObservableCollection<string>() { "Not connected", "S-BUS", "S-BUS inv", "Spectrum", "PPM", "GPS RX", "Serial in", "Serial out", "Vector Open Telm", "RTS", "CTS" };
            // The constructor is the only place that sets these two labels; the NanoRX branch may
            // overwrite them straight afterwards.
            Ch4Text = "Pin 4"; // Pin 4
            Ch5Text = "Pin 5"; // Pin 5

            // Resolves the receiver object by the port name. Every report reaches this view model
            // through the handlers subscribed below.
            IRX aRX = SimpleIoc.Default.GetInstance<IRX>(portName);
            // Cleanup removes exactly these six subscriptions. Any handler added here must also be
            // removed there; otherwise the receiver's events keep a reference to this view model
            // and keep updating it.
            aRX.PhysicalOutput += OutputUpdate;
            aRX.ExpMixCon += ExpMixConUpdate;
            aRX.RSSI += Usb_RSSI;
            aRX.PpmOutput += PpmOutputUpdate;
            aRX.FailSafe += Usb_FailSafe;
            aRX.UEXP3 += Usb_UEXP3;
            // Runs last so that the visibility flags and the forced "Channel 1" values match the
            // ID read at construction. OutputUpdate repeats the call with a fresh ID.
            hideItemsBasedOnHardware();
        }

        ICommand _Uexp3ShowHelp;
        /// <summary>
        /// Created on first read and cached, so the view binds the same command instance every
        /// time.
        /// </summary>
        public ICommand Uexp3ShowHelp
        {
            get
            {
                if (_Uexp3ShowHelp == null)
                {
                    _Uexp3ShowHelp = new CommandHandler(() => uexp3ShowHelp(), true);
                }
                return _Uexp3ShowHelp;
            }
        }
        ICommand _Uexp1ShowHelp;
        /// <summary>
        /// Same lazy, cached pattern as Uexp3ShowHelp, but it opens the two-pin expansion picture.
        /// </summary>
        public ICommand Uexp1ShowHelp
        {
            get
            {
                if (_Uexp1ShowHelp == null)
                {
                    _Uexp1ShowHelp = new CommandHandler(() => uexp1ShowHelp(), true);
                }
                return _Uexp1ShowHelp;
            }
        }
        /// <summary>
        /// Opens an ImageBox with the named picture file and returns once its ShowDialog call
        /// returns.
        /// </summary>
        private void uexp1ShowHelp()
        {
            ImageBox image = new ImageBox("microrxuexpport.jpg");
            image.ShowDialog();
        }
        /// <summary>
        /// Same as uexp1ShowHelp but shows the six-pin connection picture.
        /// </summary>
        private void uexp3ShowHelp()
        {
            ImageBox image = new ImageBox("6PinUexpConnections.jpg");
            image.ShowDialog();
        }

        /// <summary>
        /// Copies the four UEXP3 pin values. Each assignment that changes a value reruns the
        /// validation, so one report can trigger up to four passes.
        /// </summary>
        private void Usb_UEXP3(object sender, EventArgs.Uexp3 e)
        {
            UEXP3Pin1ComboBoxValue = e.Uexp3Pin1;
            UEXP3Pin2ComboBoxValue = e.Uexp3Pin2;
            UEXP3Pin3ComboBoxValue = e.Uexp3Pin3;
            UEXP3Pin4ComboBoxValue = e.Uexp3Pin4;
        }
        /// <summary>
        /// The failsafe report carries a bare string, which is stored without any checks.
        /// </summary>
        private void Usb_FailSafe(object sender, string failsafe)
        {
            FailsafeComboBoxValue = failsafe;
        }

        /// <summary>
        /// PpmCmbEnabled is set last, so the PPM selectors become enabled only after the count and
        /// all twelve slots hold reported values. The count is assigned first, so
        /// ShowExtendedChannels already matches the new count when the slots change.
        /// </summary>
        private void PpmOutputUpdate(object sender, EventArgs.PpmOutput e)
        {
            // Writes the reported PPM channel count to the console on every report.
            Console.WriteLine("PPM: " + e.ppmComboBox);
            ppmComboBoxValue = e.ppmComboBox;
            ppmCh1ComboBoxValue = e.ppmCh1ComboBox;
            ppmCh2ComboBoxValue = e.ppmCh2ComboBox;
            ppmCh3ComboBoxValue = e.ppmCh3ComboBox;
            ppmCh4ComboBoxValue = e.ppmCh4ComboBox;
            ppmCh5ComboBoxValue = e.ppmCh5ComboBox;
            ppmCh6ComboBoxValue = e.ppmCh6ComboBox;
            ppmCh7ComboBoxValue = e.ppmCh7ComboBox;
            ppmCh8ComboBoxValue = e.ppmCh8ComboBox;
            ppmCh9ComboBoxValue = e.ppmCh9ComboBox;
            ppmCh10ComboBoxValue = e.ppmCh10ComboBox;
            ppmCh11ComboBoxValue = e.ppmCh11ComboBox;
            ppmCh12ComboBoxValue = e.ppmCh12ComboBox;
            PpmCmbEnabled = true;
        }

        /// <summary>
        /// Despite its name, this handler copies the twelve per-channel slider values from the
        /// report, without any range check.
        /// </summary>
        private void Usb_RSSI(object sender, EventArgs.RSSIEventArg e)
        {
            Ch1Slider = e.pwmIndiCh1;
            Ch2Slider = e.pwmIndiCh2;
            Ch3Slider = e.pwmIndiCh3;
            Ch4Slider = e.pwmIndiCh4;
            Ch5Slider = e.pwmIndiCh5;
            Ch6Slider = e.pwmIndiCh6;
            Ch7Slider = e.pwmIndiCh7;
            Ch8Slider = e.pwmIndiCh8;
            Ch9Slider = e.pwmIndiCh9;
            Ch10Slider = e.pwmIndiCh10;
            Ch11Slider = e.pwmIndiCh11;
            Ch12Slider = e.pwmIndiCh12;
        }

        /// <summary>
        /// ExpMixCon reports carry only the two expansion-connector values. Each one that changes
        /// reruns the validation.
        /// </summary>
        private void ExpMixConUpdate(object sender, EventArgs.ExpMixCon e)
        {
            UEXP1ComboBoxValue = e.ExpMixConPin1;
            UEXP2ComboBoxValue = e.ExpMixConPin2;

        }

        /// <summary>
        /// Each changed output triggers its own validation pass. A report that changes all twelve
        /// outputs therefore runs twelve passes, and the middle ones see a mix of old and new
        /// values; only the last pass reflects the full report. The layout call below can add up to
        /// six more passes.
        /// </summary>
        private void OutputUpdate(object sender, EventArgs.PhysicalOutput e)
        {
            Output1ComboBoxValue = e.output1ComboBox;
            Output2ComboBoxValue = e.output2ComboBox;
            Output3ComboBoxValue = e.output3ComboBox;
            Output4ComboBoxValue = e.output4ComboBox;
            Output5ComboBoxValue = e.output5ComboBox;
            Output6ComboBoxValue = e.output6ComboBox;
            Output7ComboBoxValue = e.output7ComboBox;
            Output8ComboBoxValue = e.output8ComboBox;
            Output9ComboBoxValue = e.output9ComboBox;
            Output10ComboBoxValue = e.output10ComboBox;
            Output11ComboBoxValue = e.output11ComboBox;
            Output12ComboBoxValue = e.output12ComboBox;
            // Enabling comes after the copies, so the selectors turn on only once all twelve
            // outputs hold reported values.
            OutputCmbEnabled = true;
            // This call must stay after the twelve assignments above. The hidden pins it forces to
            // "Channel 1" then replace whatever the receiver just reported for them. It uses the
            // ID the port holds now.
            hardwareId = serialPort.getHardwareID();
            hideItemsBasedOnHardware(); // only here because CopterRX reports itself as an AdvancedRX at first. 
        }

        /// <summary>
        /// Result of the most recent validation pass. It is true when any of the five groups had
        /// more than one pin, and it is reset to false at the start of each pass.
        /// </summary>
        public Boolean errors;
        /// <summary>
        /// Validate the users settings, to ensure that the channel mixing will actually work. This counts the number of PPM, Spectrum or S-BUS outputs in use, because they are mutually exclusive
        /// </summary>
        private void ValidateMixingSettings()
        {
            // Resetting every brush first lets a pin that no longer conflicts return to black; the
            // group checks below only ever add red.
            errors = false; //change colours back to black.
            UEXP1ComboBoxColor = Brushes.Black;
            UEXP2ComboBoxColor = Brushes.Black;
            UEXP3Pin1ComboBoxColor = Brushes.Black;
            UEXP3Pin2ComboBoxColor = Brushes.Black;
            UEXP3Pin3ComboBoxColor = Brushes.Black;
            UEXP3Pin4ComboBoxColor = Brushes.Black;
            output1ComboBoxColor = Brushes.Black;
            output2ComboBoxColor = Brushes.Black;
            output3ComboBoxColor = Brushes.Black;
            output4ComboBoxColor = Brushes.Black;
            output5ComboBoxColor = Brushes.Black;
            output6ComboBoxColor = Brushes.Black;
            output7ComboBoxColor = Brushes.Black;
            output8ComboBoxColor = Brushes.Black;
            output9ComboBoxColor = Brushes.Black;
            output10ComboBoxColor = Brushes.Black;
            output11ComboBoxColor = Brushes.Black;
            output12ComboBoxColor = Brushes.Black;
            // PPM Calculation
            int ppmcounter = 0;
            // Counts every one of the eighteen pins whose text is exactly "PPM", hidden ones
            // included. For example, Output3 and UEXP1 both set to "PPM" give ppmcounter 2, and
            // both selectors turn red. With only Output3 set, the count stays 1 and nothing
            // changes.
            if (Output1ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output2ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output3ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output4ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output5ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output6ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output7ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output8ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output9ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output10ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output11ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (Output12ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP1ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP2ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP3Pin1ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP3Pin2ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP3Pin3ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            if (UEXP3Pin4ComboBoxValue == "PPM")
            {
                ppmcounter++;
            }
            // Check/Highlight if this is an issue
            if (ppmcounter > 1)
            {
                // One PPM pin is allowed. With two or more, every PPM pin turns red, not only the
                // most recently chosen one.
                errors = true;
                if (Output1ComboBoxValue == "PPM")
                {
                    output1ComboBoxColor = Brushes.Red;
                }
                if (Output2ComboBoxValue == "PPM")
                {
                    output2ComboBoxColor = Brushes.Red;
                }
                if (Output3ComboBoxValue == "PPM")
                {
                    output3ComboBoxColor = Brushes.Red;
                }
                if (Output4ComboBoxValue == "PPM")
                {
                    output4ComboBoxColor = Brushes.Red;
                }
                if (Output5ComboBoxValue == "PPM")
                {
                    output5ComboBoxColor = Brushes.Red;
                }
                if (Output6ComboBoxValue == "PPM")
                {
                    output6ComboBoxColor = Brushes.Red;
                }
                if (Output7ComboBoxValue == "PPM")
                {
                    output7ComboBoxColor = Brushes.Red;
                }
                if (Output8ComboBoxValue == "PPM")
                {
                    output8ComboBoxColor = Brushes.Red;
                }
                if (Output9ComboBoxValue == "PPM")
                {
                    output9ComboBoxColor = Brushes.Red;
                }
                if (Output10ComboBoxValue == "PPM")
                {
                    output10ComboBoxColor = Brushes.Red;
                }
                if (Output11ComboBoxValue == "PPM")
                {
                    output11ComboBoxColor = Brushes.Red;
                }
                if (Output12ComboBoxValue == "PPM")
                {
                    output12ComboBoxColor = Brushes.Red;
                }
                if (UEXP1ComboBoxValue == "PPM")
                {
                    UEXP1ComboBoxColor = Brushes.Red;
                }
                if (UEXP2ComboBoxValue == "PPM")
                {
                    UEXP2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin1ComboBoxValue == "PPM")
                {
                    UEXP3Pin1ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin2ComboBoxValue == "PPM")
                {
                    UEXP3Pin2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin3ComboBoxValue == "PPM")
                {
                    UEXP3Pin3ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin4ComboBoxValue == "PPM")
                {
                    UEXP3Pin4ComboBoxColor = Brushes.Red;
                }
            }
            //SBUS / Spectrum Calculation
            int SBUScounter = 0;
            // S-BUS, S-BUS inv and Spectrum share a single counter. For example, Output1 "S-BUS"
            // plus UEXP2 "Spectrum" already count 2, and both are marked.
            if (Output1ComboBoxValue == "S-BUS" || Output1ComboBoxValue == "S-BUS inv" || Output1ComboBoxValue == "Spectrum")
            {
                { SBUScounter++; }
            }
            if (Output2ComboBoxValue == "S-BUS" || Output2ComboBoxValue == "S-BUS inv" || Output2ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output3ComboBoxValue == "S-BUS" || Output3ComboBoxValue == "S-BUS inv" || Output3ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output4ComboBoxValue == "S-BUS" || Output4ComboBoxValue == "S-BUS inv" || Output4ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output5ComboBoxValue == "S-BUS" || Output5ComboBoxValue == "S-BUS inv" || Output5ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output6ComboBoxValue == "S-BUS"  || Output6ComboBoxValue == "S-BUS inv" || Output6ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output7ComboBoxValue == "S-BUS" || Output7ComboBoxValue == "S-BUS inv" || Output7ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output8ComboBoxValue == "S-BUS" || Output8ComboBoxValue == "S-BUS inv" || Output8ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output9ComboBoxValue == "S-BUS" || Output9ComboBoxValue == "S-BUS inv" || Output9ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output10ComboBoxValue == "S-BUS" || Output10ComboBoxValue == "S-BUS inv" || Output10ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output11ComboBoxValue == "S-BUS" || Output11ComboBoxValue == "S-BUS inv" || Output11ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (Output12ComboBoxValue == "S-BUS" || Output12ComboBoxValue == "S-BUS inv" || Output12ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP1ComboBoxValue == "S-BUS" || UEXP1ComboBoxValue == "S-BUS inv" || UEXP1ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP2ComboBoxValue == "S-BUS" || UEXP2ComboBoxValue == "S-BUS inv" || UEXP2ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP3Pin1ComboBoxValue == "S-BUS" || UEXP3Pin1ComboBoxValue == "S-BUS inv" || UEXP3Pin1ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP3Pin2ComboBoxValue == "S-BUS" || UEXP3Pin2ComboBoxValue == "S-BUS inv" || UEXP3Pin2ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP3Pin3ComboBoxValue == "S-BUS" || UEXP3Pin3ComboBoxValue == "S-BUS inv" || UEXP3Pin3ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }
            if (UEXP3Pin4ComboBoxValue == "S-BUS" || UEXP3Pin4ComboBoxValue == "S-BUS inv" || UEXP3Pin4ComboBoxValue == "Spectrum")
            {
                SBUScounter++;
            }

            // Check/Highlight if this is an issue

            if (SBUScounter > 1)
            {
                // A pin can be red because of only one group. Each pin holds one text and no text
                // belongs to two groups, so the order of the group checks never changes the final
                // colours.
                errors = true;
                if (Output1ComboBoxValue == "S-BUS" || Output1ComboBoxValue == "S-BUS inv" ||Output1ComboBoxValue == "Spectrum")
                {
                    output1ComboBoxColor = Brushes.Red;
                }
                if (Output2ComboBoxValue == "S-BUS" || Output2ComboBoxValue == "S-BUS inv" || Output2ComboBoxValue == "Spectrum")
                {
                    output2ComboBoxColor = Brushes.Red;
                }
                if (Output3ComboBoxValue == "S-BUS" || Output3ComboBoxValue == "S-BUS inv" || Output3ComboBoxValue == "Spectrum")
                {
                    output3ComboBoxColor = Brushes.Red;
                }
                if (Output4ComboBoxValue == "S-BUS" || Output4ComboBoxValue == "S-BUS inv" || Output4ComboBoxValue == "Spectrum")
                {
                    output4ComboBoxColor = Brushes.Red;
                }
                if (Output5ComboBoxValue == "S-BUS" || Output5ComboBoxValue == "S-BUS inv" || Output5ComboBoxValue == "Spectrum")
                {
                    output5ComboBoxColor = Brushes.Red;
                }
                if (Output6ComboBoxValue == "S-BUS" || Output6ComboBoxValue == "S-BUS inv"  || Output6ComboBoxValue == "Spectrum")
                {
                    output6ComboBoxColor = Brushes.Red;
                }
                if (Output7ComboBoxValue == "S-BUS" || Output7ComboBoxValue == "S-BUS inv" || Output7ComboBoxValue == "Spectrum")
                {
                    output7ComboBoxColor = Brushes.Red;
                }
                if (Output8ComboBoxValue == "S-BUS" || Output8ComboBoxValue == "S-BUS inv" || Output8ComboBoxValue == "Spectrum")
                {
                    output8ComboBoxColor = Brushes.Red;
                }
                if (Output9ComboBoxValue == "S-BUS" || Output9ComboBoxValue == "S-BUS inv" || Output9ComboBoxValue == "Spectrum")
                {
                    output9ComboBoxColor = Brushes.Red;
                }
                if (Output10ComboBoxValue == "S-BUS" || Output10ComboBoxValue == "S-BUS inv" || Output10ComboBoxValue == "Spectrum")
                {
                    output10ComboBoxColor = Brushes.Red;
                }
                if (Output11ComboBoxValue == "S-BUS" || Output11ComboBoxValue == "S-BUS inv" || Output11ComboBoxValue == "Spectrum")
                {
                    output11ComboBoxColor = Brushes.Red;
                }
                if (Output12ComboBoxValue == "S-BUS" || Output12ComboBoxValue == "S-BUS inv" || Output12ComboBoxValue == "Spectrum")
                {
                    output12ComboBoxColor = Brushes.Red;
                }
                if (UEXP1ComboBoxValue == "S-BUS" || UEXP1ComboBoxValue == "S-BUS inv" || UEXP1ComboBoxValue == "Spectrum")
                {
                    UEXP1ComboBoxColor = Brushes.Red;
                }
                if (UEXP2ComboBoxValue == "S-BUS" || UEXP2ComboBoxValue == "S-BUS inv" || UEXP2ComboBoxValue == "Spectrum")
                {
                    UEXP2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin1ComboBoxValue == "S-BUS" || UEXP3Pin1ComboBoxValue == "S-BUS inv" || UEXP3Pin1ComboBoxValue == "Spectrum")
                {
                    UEXP3Pin1ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin2ComboBoxValue == "S-BUS" || UEXP3Pin2ComboBoxValue == "S-BUS inv" || UEXP3Pin2ComboBoxValue == "Spectrum")
                {
                    UEXP3Pin2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin3ComboBoxValue == "S-BUS" || UEXP3Pin3ComboBoxValue == "S-BUS inv" || UEXP3Pin3ComboBoxValue == "Spectrum")
                {
                    UEXP3Pin3ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin4ComboBoxValue == "S-BUS" || UEXP3Pin4ComboBoxValue == "S-BUS inv" || UEXP3Pin4ComboBoxValue == "Spectrum")
                {
                    UEXP3Pin4ComboBoxColor = Brushes.Red;
                }
            }

            // GPS RX / Vector Open Telm Calculation
            int GPScounter = 0;
            // GPS RX and Vector Open Telm share a counter. For example, Output2 "GPS RX" with
            // UEXP2 "Vector Open Telm" makes 2, and both are marked.
            if (Output1ComboBoxValue == "GPS RX" || Output1ComboBoxValue == "Vector Open Telm")
            {
                { GPScounter++; }
            }
            if (Output2ComboBoxValue == "GPS RX" || Output2ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output3ComboBoxValue == "GPS RX" || Output3ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output4ComboBoxValue == "GPS RX" || Output4ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output5ComboBoxValue == "GPS RX" || Output5ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output6ComboBoxValue == "GPS RX" || Output6ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output7ComboBoxValue == "GPS RX" || Output7ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output8ComboBoxValue == "GPS RX" || Output8ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output9ComboBoxValue == "GPS RX" || Output9ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output10ComboBoxValue == "GPS RX" || Output10ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output11ComboBoxValue == "GPS RX" || Output11ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (Output12ComboBoxValue == "GPS RX" || Output12ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP1ComboBoxValue == "GPS RX" || UEXP1ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP2ComboBoxValue == "GPS RX" || UEXP2ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP3Pin1ComboBoxValue == "GPS RX" || UEXP3Pin1ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP3Pin2ComboBoxValue == "GPS RX" || UEXP3Pin2ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP3Pin3ComboBoxValue == "GPS RX" || UEXP3Pin3ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }
            if (UEXP3Pin4ComboBoxValue == "GPS RX" || UEXP3Pin4ComboBoxValue == "Vector Open Telm")
            {
                GPScounter++;
            }

            // Check/Highlight if this is an issue

            if (GPScounter > 1)
            {
                // This line and the matching lines in the other groups only ever set errors to
                // true; errors does not record which group failed.
                errors = true;
                if (Output1ComboBoxValue == "GPS RX" || Output1ComboBoxValue == "Vector Open Telm")
                {
                    output1ComboBoxColor = Brushes.Red;
                }
                if (Output2ComboBoxValue == "GPS RX" || Output2ComboBoxValue == "Vector Open Telm")
                {
                    output2ComboBoxColor = Brushes.Red;
                }
                if (Output3ComboBoxValue == "GPS RX" || Output3ComboBoxValue == "Vector Open Telm")
                {
                    output3ComboBoxColor = Brushes.Red;
                }
                if (Output4ComboBoxValue == "GPS RX" || Output4ComboBoxValue == "Vector Open Telm")
                {
                    output4ComboBoxColor = Brushes.Red;
                }
                if (Output5ComboBoxValue == "GPS RX" || Output5ComboBoxValue == "Vector Open Telm")
                {
                    output5ComboBoxColor = Brushes.Red;
                }
                if (Output6ComboBoxValue == "GPS RX" || Output6ComboBoxValue == "Vector Open Telm")
                {
                    output6ComboBoxColor = Brushes.Red;
                }
                if (Output7ComboBoxValue == "GPS RX" || Output7ComboBoxValue == "Vector Open Telm")
                {
                    output7ComboBoxColor = Brushes.Red;
                }
                if (Output8ComboBoxValue == "GPS RX" || Output8ComboBoxValue == "Vector Open Telm")
                {
                    output8ComboBoxColor = Brushes.Red;
                }
                if (Output9ComboBoxValue == "GPS RX" || Output9ComboBoxValue == "Vector Open Telm")
                {
                    output9ComboBoxColor = Brushes.Red;
                }
                if (Output10ComboBoxValue == "GPS RX" || Output10ComboBoxValue == "Vector Open Telm")
                {
                    output10ComboBoxColor = Brushes.Red;
                }
                if (Output11ComboBoxValue == "GPS RX" || Output11ComboBoxValue == "Vector Open Telm")
                {
                    output11ComboBoxColor = Brushes.Red;
                }
                if (Output12ComboBoxValue == "GPS RX" || Output12ComboBoxValue == "Vector Open Telm")
                {
                    output12ComboBoxColor = Brushes.Red;
                }
                if (UEXP1ComboBoxValue == "GPS RX" || UEXP1ComboBoxValue == "Vector Open Telm")
                {
                    UEXP1ComboBoxColor = Brushes.Red;
                }
                if (UEXP2ComboBoxValue == "GPS RX" || UEXP2ComboBoxValue == "Vector Open Telm")
                {
                    UEXP2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin1ComboBoxValue == "GPS RX" || UEXP3Pin1ComboBoxValue == "Vector Open Telm")
                {
                    UEXP3Pin1ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin2ComboBoxValue == "GPS RX" || UEXP3Pin2ComboBoxValue == "Vector Open Telm")
                {
                    UEXP3Pin2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin3ComboBoxValue == "GPS RX" || UEXP3Pin3ComboBoxValue == "Vector Open Telm")
                {
                    UEXP3Pin3ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin4ComboBoxValue == "GPS RX" || UEXP3Pin4ComboBoxValue == "Vector Open Telm")
                {
                    UEXP3Pin4ComboBoxColor = Brushes.Red;
                }
            }


            //Serial in Calculation
            int SERIALcounter_in = 0;
            // Serial in and Serial out are separate groups, so one pin of each is allowed. Output1
            // "Serial in" with Output2 "Serial out" leaves both counters at 1 and both selectors
            // black.
            if (Output1ComboBoxValue == "Serial in")
            {
                { SERIALcounter_in++; }
            }
            if (Output2ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output3ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output4ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output5ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output6ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output7ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output8ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output9ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output10ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output11ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (Output12ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP1ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP2ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP3Pin1ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP3Pin2ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP3Pin3ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }
            if (UEXP3Pin4ComboBoxValue == "Serial in")
            {
                SERIALcounter_in++;
            }

            // Check/Highlight if this is an issue

            if (SERIALcounter_in > 1)
            {
                // For example, "Serial in" on both Output7 and UEXP3Pin1 marks both selectors and
                // sets errors.
                errors = true;
                if (Output1ComboBoxValue == "Serial in")
                {
                    output1ComboBoxColor = Brushes.Red;
                }
                if (Output2ComboBoxValue == "Serial in")
                {
                    output2ComboBoxColor = Brushes.Red;
                }
                if (Output3ComboBoxValue == "Serial in")
                {
                    output3ComboBoxColor = Brushes.Red;
                }
                if (Output4ComboBoxValue == "Serial in")
                {
                    output4ComboBoxColor = Brushes.Red;
                }
                if (Output5ComboBoxValue == "Serial in")
                {
                    output5ComboBoxColor = Brushes.Red;
                }
                if (Output6ComboBoxValue == "Serial in")
                {
                    output6ComboBoxColor = Brushes.Red;
                }
                if (Output7ComboBoxValue == "Serial in")
                {
                    output7ComboBoxColor = Brushes.Red;
                }
                if (Output8ComboBoxValue == "Serial in")
                {
                    output8ComboBoxColor = Brushes.Red;
                }
                if (Output9ComboBoxValue == "Serial in")
                {
                    output9ComboBoxColor = Brushes.Red;
                }
                if (Output10ComboBoxValue == "Serial in")
                {
                    output10ComboBoxColor = Brushes.Red;
                }
                if (Output11ComboBoxValue == "Serial in")
                {
                    output11ComboBoxColor = Brushes.Red;
                }
                if (Output12ComboBoxValue == "Serial in")
                {
                    output12ComboBoxColor = Brushes.Red;
                }
                if (UEXP1ComboBoxValue == "Serial in")
                {
                    UEXP1ComboBoxColor = Brushes.Red;
                }
                if (UEXP2ComboBoxValue == "Serial in")
                {
                    UEXP2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin1ComboBoxValue == "Serial in")
                {
                    UEXP3Pin1ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin2ComboBoxValue == "Serial in")
                {
                    UEXP3Pin2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin3ComboBoxValue == "Serial in")
                {
                    UEXP3Pin3ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin4ComboBoxValue == "Serial in")
                {
                    UEXP3Pin4ComboBoxColor = Brushes.Red;
                }
            }


            //Serial out Calculation
            int SERIALcounter_out = 0;
            // No group counts channel entries, "Digital RSSI", "Analog RSSI", "Voltage sensor",
            // "MavLink decode", "DalteNo OSD", "Not connected", "RTS" or "CTS", so any number of
            // pins may use them.
            if (Output1ComboBoxValue == "Serial out")
            {
                { SERIALcounter_out++; }
            }
            if (Output2ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output3ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output4ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output5ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output6ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output7ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output8ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output9ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output10ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output11ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (Output12ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP1ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP2ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP3Pin1ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP3Pin2ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP3Pin3ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }
            if (UEXP3Pin4ComboBoxValue == "Serial out")
            {
                SERIALcounter_out++;
            }

            // Check/Highlight if this is an issue

            if (SERIALcounter_out > 1)
            {
                // This is the last group. After it, every brush is either black or red, and errors
                // is final for this pass.
                errors = true;
                if (Output1ComboBoxValue == "Serial out")
                {
                    output1ComboBoxColor = Brushes.Red;
                }
                if (Output2ComboBoxValue == "Serial out")
                {
                    output2ComboBoxColor = Brushes.Red;
                }
                if (Output3ComboBoxValue == "Serial out")
                {
                    output3ComboBoxColor = Brushes.Red;
                }
                if (Output4ComboBoxValue == "Serial out")
                {
                    output4ComboBoxColor = Brushes.Red;
                }
                if (Output5ComboBoxValue == "Serial out")
                {
                    output5ComboBoxColor = Brushes.Red;
                }
                if (Output6ComboBoxValue == "Serial out")
                {
                    output6ComboBoxColor = Brushes.Red;
                }
                if (Output7ComboBoxValue == "Serial out")
                {
                    output7ComboBoxColor = Brushes.Red;
                }
                if (Output8ComboBoxValue == "Serial out")
                {
                    output8ComboBoxColor = Brushes.Red;
                }
                if (Output9ComboBoxValue == "Serial out")
                {
                    output9ComboBoxColor = Brushes.Red;
                }
                if (Output10ComboBoxValue == "Serial out")
                {
                    output10ComboBoxColor = Brushes.Red;
                }
                if (Output11ComboBoxValue == "Serial out")
                {
                    output11ComboBoxColor = Brushes.Red;
                }
                if (Output12ComboBoxValue == "Serial out")
                {
                    output12ComboBoxColor = Brushes.Red;
                }
                if (UEXP1ComboBoxValue == "Serial out")
                {
                    UEXP1ComboBoxColor = Brushes.Red;
                }
                if (UEXP2ComboBoxValue == "Serial out")
                {
                    UEXP2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin1ComboBoxValue == "Serial out")
                {
                    UEXP3Pin1ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin2ComboBoxValue == "Serial out")
                {
                    UEXP3Pin2ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin3ComboBoxValue == "Serial out")
                {
                    UEXP3Pin3ComboBoxColor = Brushes.Red;
                }
                if (UEXP3Pin4ComboBoxValue == "Serial out")
                {
                    UEXP3Pin4ComboBoxColor = Brushes.Red;
                }
            }
        }

        /// <summary>
        /// Sets the visibility flags and labels for the current hardwareId and forces the hidden
        /// output pins to "Channel 1". The branches are tested in order and the first match wins.
        /// If an ID passed both the CopterRX and the advanced tests, it would get the copter
        /// layout. Flags a branch does not name keep their previous values, so calls with different
        /// IDs can leave a mix of layouts.
        /// </summary>
        private void hideItemsBasedOnHardware()
        {
            // Hide 6 pin uexp data by default
            Uexp3Pin1Displayed = Visibility.Collapsed;
            Uexp3Pin2Displayed = Visibility.Collapsed;
            Uexp3Pin3Displayed = Visibility.Collapsed;
            Uexp3Pin4Displayed = Visibility.Collapsed;
            // Check if the hardware is old, and then hide channels that aren't supported
            if (GlobalVariables.IsMicroRX(hardwareId) || GlobalVariables.IsSlimRX(hardwareId))
            {
                // MicroRX and SlimRX share this layout: pins 5 to 8 shown and pins 9 to 12 hidden.
                Ch5Displayed = Visibility.Visible;
                Ch6Displayed = Visibility.Visible;
                Ch7Displayed = Visibility.Visible;
                Ch8Displayed = Visibility.Visible;
                Ch9Displayed = Visibility.Collapsed;
                Ch10Displayed = Visibility.Collapsed;
                Ch11Displayed = Visibility.Collapsed;
                Ch12Displayed = Visibility.Collapsed;
                Ch7Text = "CH 7";
                Ch8Text = "CH 8";
                // Forcing the hidden outputs to "Channel 1" keeps them out of every conflict
                // group. Each assignment that changes a value reruns the validation and replaces
                // whatever the receiver reported for that pin.
                Output12ComboBoxValue = "Channel 1"; // Ch1
                Output11ComboBoxValue = "Channel 1"; // Ch1
                Output10ComboBoxValue = "Channel 1"; // Ch1
                Output9ComboBoxValue = "Channel 1"; // Ch1
            }
            else if (GlobalVariables.IsMicroRX2(hardwareId) )
            {
                // MicroRX2 gets the micro layout plus the four UEXP3 pins.
                Ch5Displayed = Visibility.Visible;
                Ch6Displayed = Visibility.Visible;
                Ch7Displayed = Visibility.Visible;
                Ch8Displayed = Visibility.Visible;
                Ch9Displayed = Visibility.Collapsed;
                Ch10Displayed = Visibility.Collapsed;
                Ch11Displayed = Visibility.Collapsed;
                Ch12Displayed = Visibility.Collapsed;
                Uexp3Pin1Displayed = Visibility.Visible;
                Uexp3Pin2Displayed = Visibility.Visible;
                Uexp3Pin3Displayed = Visibility.Visible;
                Uexp3Pin4Displayed = Visibility.Visible;
                Ch7Text = "CH 7";
                Ch8Text = "CH 8";
                Output12ComboBoxValue = "Channel 1"; // Ch1
                Output11ComboBoxValue = "Channel 1"; // Ch1
                Output10ComboBoxValue = "Channel 1"; // Ch1
                Output9ComboBoxValue = "Channel 1"; // Ch1
            }
            else if (GlobalVariables.IsCopterRX(hardwareId)) //copter RX B
            {
                // CopterRX hides pins 5 and 6 as well as pins 9 to 12, and relabels rows 7 and 8.
                Ch5Displayed = Visibility.Collapsed;
                Ch6Displayed = Visibility.Collapsed;
                Ch7Displayed = Visibility.Visible;
                Ch8Displayed = Visibility.Visible;
                Ch9Displayed = Visibility.Collapsed;
                Ch10Displayed = Visibility.Collapsed;
                Ch11Displayed = Visibility.Collapsed;
                Ch12Displayed = Visibility.Collapsed;
                Ch7Text = "PPM"; // PPM ch7
                Ch8Text = "RSSI"; // RSSI ch8
                // Six outputs are forced here, 5, 6 and 9 to 12, which is one validation pass for
                // each value that changes.
                Output5ComboBoxValue = "Channel 1"; // ch1
                Output6ComboBoxValue = "Channel 1"; //ch1
                Output9ComboBoxValue = "Channel 1"; //ch1
                Output10ComboBoxValue = "Channel 1"; //ch1 
                Output11ComboBoxValue = "Channel 1"; //ch1 
                Output12ComboBoxValue = "Channel 1"; //ch1 
            }
            else if (GlobalVariables.IsAnyAdvancedRX(hardwareId))
            {
                // Advanced IDs show all twelve rows and force no values, so whatever the receiver
                // reported for pins 9 to 12 stays in place.
                Ch5Displayed = Visibility.Visible;
                Ch6Displayed = Visibility.Visible;
                Ch7Displayed = Visibility.Visible;
                Ch8Displayed = Visibility.Visible;
                Ch9Displayed = Visibility.Visible;
                Ch10Displayed = Visibility.Visible;
                Ch11Displayed = Visibility.Visible;
                Ch12Displayed = Visibility.Visible;
                Ch7Text = "Pin 7"; // Pin 7 ch7
                Ch8Text = "Pin 8"; // Pin 8 ch8
            }
            else if (GlobalVariables.IsNanoRX(hardwareId))
            {
                // NanoRX collapses rows but forces no values, so the hidden outputs keep their
                // reported text and still count in the validation.
                Ch2Displayed = Visibility.Collapsed;
                Ch3Displayed = Visibility.Collapsed;
                Ch6Displayed = Visibility.Collapsed;
                Ch7Displayed = Visibility.Collapsed;
                Ch8Displayed = Visibility.Collapsed;
                Ch9Displayed = Visibility.Collapsed;
                Ch10Displayed = Visibility.Collapsed;
                Ch11Displayed = Visibility.Collapsed;
                Ch12Displayed = Visibility.Collapsed;
                UexpPin3Displayed = Visibility.Collapsed;
                UexpPin4Displayed = Visibility.Collapsed;
                // Rows 4 and 5 stay visible and are renamed after the expansion connector pins
                // whose own rows were just collapsed.
                Ch4Text = "UEXP con pin3"; // UEXP Con pin 3
                Ch5Text = "UEXP con pin4"; // UEXP con pin 4
            }
            // Independent of the chain above. AdvancedRX2 and SlimRX IDs also show the UEXP3 pins,
            // so SlimRX ends up with the micro layout plus those pins.
            if (GlobalVariables.IsAdvancedRX2(hardwareId) || GlobalVariables.IsSlimRX(hardwareId))
            {
                Uexp3Pin1Displayed = Visibility.Visible;
                Uexp3Pin2Displayed = Visibility.Visible;
                Uexp3Pin3Displayed = Visibility.Visible;
                Uexp3Pin4Displayed = Visibility.Visible;
            }
        }

        /// <summary>
        /// Resolves the receiver again by the same port name, removes the six handlers the
        /// constructor added, and then lets the base class run its own cleanup.
        /// </summary>
        public override void Cleanup()
        {
            IRX aRX = SimpleIoc.Default.GetInstance<IRX>(portName);
            aRX.PhysicalOutput -= OutputUpdate;
            aRX.ExpMixCon -= ExpMixConUpdate;
            aRX.RSSI -= Usb_RSSI;
            aRX.PpmOutput -= PpmOutputUpdate;
            aRX.FailSafe -= Usb_FailSafe;
            aRX.UEXP3 -= Usb_UEXP3;
            base.Cleanup();
        }

        /// <summary>
        /// Fixed caption for this page; it does not depend on the hardware.
        /// </summary>
        public string Name
         {
            get
            {
                return "Receiver outputs";
            }
        }
    }
}
