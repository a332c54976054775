/*
 * Backs the presets page. The user picks one of ten named presets; choosing one updates a
 * description text, and the UsePreset command calls the matching preset method on the TX device
 * object registered under the port name. The preset strings appear in PresetsContent, changeText
 * and usePreset and are compared exactly. Renaming one in only some places sends the others to
 * their empty default branches. This class subscribes to no device events and overrides no
 * Cleanup.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Command;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class Presets : ViewModelBase
    {
        private string portName;
        public Presets(string portName)
        {
            this.portName = portName;
            // These texts are also the case labels in changeText and usePreset, so spelling and
            // letter case must stay identical in all three places.
            PresetsContent = new ObservableCollection<string>
            {
                "Standard with Telemetry",
                "Standard no Telemetry",
                "Long range with Telemetry",
                "Long range no Telemetry",
                "Fast response with Telemetry",
                "Fast response no Telemetry",
                "Eagletree vector",
                "Mavlink",
                "Chopter race with Telemetry",
                "Chopter race no Telemetry"
            };
        }

        public ObservableCollection<string> PresetsContent
        {
            get;
            private set;
        }

        private string _PresetsValue;
        /// <summary>
        /// A new value refreshes Text right after the change notification. Setting the same value
        /// again does nothing, and the device is not contacted until UsePreset runs.
        /// </summary>
        public string PresetsValue
        {
            get
            {
                return _PresetsValue;
            }
            set
            {
                if (_PresetsValue != value)
                {
                    _PresetsValue = value;
                    OnPropertyChanged("PresetsValue");
                    changeText();
                }
            }
        }

        private string _Text;   
        public string Text
        {
            get
            {
                return _Text;
            }
            set
            {
                if (_Text != value)
                {
                    _Text = value;
                    OnPropertyChanged("Text");
                }
            }
        }

        /// <summary>
        /// Chooses the description for the current preset. An unknown or null value reaches
        /// default, which leaves Text unchanged, so it stays null until a listed preset is chosen.
        /// </summary>
        private void changeText()
        {
            switch (PresetsValue)
            {
                case "Standard with Telemetry":
                    Text = "Standard W Telementry - balance of update rate and range with basic telemetry.";
                    break;
                case "Standard no Telemetry":
                    Text = "STANDARD NO Telemetry -  Double Update Rate of ''STANDARD MODE'', without telemetry";
                    break;
                case "Long range with Telemetry":
                    Text = "LONG RANGE W Telemetry -   Slower Control Response, Maximum penetration and Range, basic telemetry.";
                    break;
                case "Long range no Telemetry":
                    Text = "LONG RANGE NO Telemetry -  Double Update Rate of ''LONG RANGE'', Slower response, Maximum penetration and Range";
                    break;
                case "Fast response with Telemetry":
                    Text = "FAST UPDATE W Telemetry -  Fastest control response with some reduction in range, basic telemetry.";
                    break;
                case "Fast response no Telemetry":
                    Text = "FASTEST UPDATE NO Telemetry - Double Update rate of ''FAST UPDATE'', Fastest control response with some reduction in range.";
                    break;
                case "Eagletree vector":
                    Text = "EAGLETREE VECTOR Telemetry - Like ''STANDARD MODE''";
                    break;
                case "Mavlink":
                    Text = "MAVLINK -  Full Mavlink pass-through for flight stats, missions etc. some reduction in range.";
                    break;
                case "Chopter race with Telemetry":
                    Text = "COPTER RACE W Telemetry - Fast Control Response, slight reduction in range, with telemetry";
                    break;
                case "Chopter race no Telemetry":
                    Text = "COPTER RACE NO Telemetry - Fast Control Response, slight reduction in range, no telemetry, to ''play nice'' with copters close by. ";
                    break;
                default:
                    break;
            }
        }

        private ICommand _UsePreset;
        /// <summary>
        /// Runs usePreset for the current selection. It is built once and can always execute.
        /// </summary>
        public ICommand UsePreset
        {
            get
            {
                return _UsePreset ?? (_UsePreset = new CommandHandler(() => usePreset(), true));
            }
        }
        /// <summary>
        /// Fetches the TX first and then makes one preset call matching the selection. With no
        /// selection or an unmatched text, no preset method is called.
        /// </summary>
        private void usePreset()
        {
            Model.Hardware.TX tx = SimpleIoc.Default.GetInstance<Model.Hardware.TX>(portName);
            switch (PresetsValue)
            {
                case "Standard with Telemetry":
                    tx.BasicTelemetryPreset();
                    break;
                case "Standard no Telemetry":
                    tx.BasicNoTelemetryPreset();
                    break;
                case "Long range with Telemetry":
                    tx.longRangeTelemetryPreset();
                    break;
                case "Long range no Telemetry":
                    tx.longRangeNoTelemetryPreset();
                    break;
                case "Fast response with Telemetry":
                    tx.fastResponseTelemetryPreset();
                    break;
                case "Fast response no Telemetry":
                    tx.fastResponseNoTelemetryPreset();
                    break;
                case "Eagletree vector":
                    tx.eagleTreePreset();
                    break;
                case "Mavlink":
                    tx.mavlinkPreset();
                    break;
                case "Chopter race with Telemetry":
                    tx.chopterRaceTelemetryPreset();
                    break;
                case "Chopter race no Telemetry":
                    tx.chopterRaceNoTelemetryPreset();
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Fixed title for this page.
        /// </summary>
        public string Name
        {
            get { return "Presets"; }
        }
    }
}
