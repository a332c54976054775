/*
 * Mirrors the transmitter's RF settings. The constructor subscribes to the Rf event of the TX
 * registered in SimpleIoc under the port name, and rfUpdate copies each event into seven notifying
 * properties. Strings and flags are copied as they come, while the uplink baud is turned into a
 * position in rfPreferenceContent, so that list's order is part of the data. Cleanup removes the
 * handler from the same keyed TX.
 */
using DalteNo.Model.EventArgs;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;

namespace DalteNo.ViewModel
{
    /// <summary>
    /// The transmitter's RF link: protocol, band, bidirectional link and its bandwidth, the number
    /// of channels sent and the uplink baud, kept as the index rfPreferenceValue that TX.SaveSettings
    /// turns back into a baud.
    /// </summary>
    public class Rf : ViewModelBase
    {
        /// <summary>
        /// The SimpleIoc key shared by the constructor and Cleanup. Both must resolve the same TX
        /// instance for the handler to be removed.
        /// </summary>
        private string portName;

        public Rf(string portName)
        {
            this.portName = portName;
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Rf += rfUpdate;
        }

        /// <summary>
        /// The uplink bauds in the order of their index, as TX.SaveSettings maps them.
        /// </summary>
        public ObservableCollection<int> rfPreferenceContent { get; private set; } = new ObservableCollection<int> { 2400, 4800, 9600, 19200, 38400, 57600, 80000, 115200, 200000 };
        /// <summary>
        /// transChannelsValue holds the channel count itself (8 or 12), not an index into this
        /// list.
        /// </summary>
        public ObservableCollection<int> transChannelsContent { get; private set; } = new ObservableCollection<int> { 8, 12 };
        public ObservableCollection<string> bandContent { get; private set; } = new ObservableCollection<string> { "Normal", "Wideband", "Ultra wideband" };
        public ObservableCollection<string> bandwidthContent { get; private set; } = new ObservableCollection<string> { "Low", "Medium", "High" };

        private string _protocolValue;
        public string protocolValue
        {
            get
            {
                return _protocolValue;
            }
            set
            {
                if (_protocolValue != value)
                {
                    _protocolValue = value;
                    OnPropertyChanged("protocolValue");
                }
            }
        }

        private bool _useBiDirChecked;
        public bool useBiDirChecked
        {
            get
            {
                return _useBiDirChecked;
            }
            set
            {
                if (_useBiDirChecked != value)
                {
                    _useBiDirChecked = value;
                    OnPropertyChanged("useBiDirChecked");
                }
            }
        }

        private int _transChannelsValue;
        public int transChannelsValue
        {
            get
            {
                return _transChannelsValue;
            }
            set
            {
                if (_transChannelsValue != value)
                {
                    _transChannelsValue = value;
                    OnPropertyChanged("transChannelsValue");
                }
            }
        }

        /// <summary>
        /// An index into rfPreferenceContent: 0 is 2400, 5 is 57600 and 8 is 200000. The value is
        /// -1 when the received baud is not in the list.
        /// </summary>
        private int _rfPreferenceValue;
        public int rfPreferenceValue
        {
            get
            {
                return _rfPreferenceValue;
            }
            set
            {
                if (_rfPreferenceValue != value)
                {
                    _rfPreferenceValue = value;
                    OnPropertyChanged("rfPreferenceValue");
                }
            }
        }

        private string _bandValue;
        public string bandValue
        {
            get
            {
                return _bandValue;
            }
            set
            {
                if (_bandValue != value)
                {
                    _bandValue = value;
                    OnPropertyChanged("bandValue");
                }
            }
        }

        private string _bandwidthValue;
        public string bandwidthValue
        {
            get
            {
                return _bandwidthValue;
            }
            set
            {
                if (_bandwidthValue != value)
                {
                    _bandwidthValue = value;
                    OnPropertyChanged("bandwidthValue");
                }
            }
        }

        /// <summary>
        /// A plain flag with no content list. It is set from useNarrowBand separately from the band
        /// choice.
        /// </summary>
        private bool _narrowbandChecked;
        public bool narrowbandChecked
        {
            get
            {
                return _narrowbandChecked;
            }
            set
            {
                if (_narrowbandChecked != value)
                {
                    _narrowbandChecked = value;
                    OnPropertyChanged("narrowbandChecked");
                }
            }
        }

        /// <summary>
        /// The event carries the uplink as a baud, from the configuration and from the presets
        /// alike.
        /// </summary>
        private void rfUpdate(object sender, RfEventArg arg)
        {
            protocolValue = arg.protocol;
            bandValue = arg.selBand;
            // The event's names differ from the properties' names: selBand feeds bandValue,
            // useBidir feeds useBiDirChecked, channelsTransmitted feeds transChannelsValue, and
            // bidirBandwidth feeds bandwidthValue.
            useBiDirChecked = arg.useBidir;
            transChannelsValue = arg.channelsTransmitted;
            bandwidthValue = arg.bidirBandwidth;
            // IndexOf gives the position in the list: uplinkBaud 80000 gives 6, 57600 gives 5, and
            // a baud such as 100000 gives -1. Reordering or inserting entries in
            // rfPreferenceContent shifts every index that the save path maps back to a baud.
            rfPreferenceValue = rfPreferenceContent.IndexOf(arg.uplinkBaud);
            narrowbandChecked = arg.useNarrowBand;
        }

        /// <summary>
        /// Resolves the TX with the constructor's key, so that the handler added there is the one
        /// removed here.
        /// </summary>
        public override void Cleanup()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            tx.Rf -= rfUpdate;
            base.Cleanup();
        }

        public string Name
        {
            get { return "RF"; }
        }
    }
}
