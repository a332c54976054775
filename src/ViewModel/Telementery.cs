/*
 * Shows telemetry from the transmitter on one port. The constructor resolves the TX object stored
 * under the port name and subscribes to its Telementery event. Each event is formatted into string
 * properties, and a running count of handled packets is shown as well. Cleanup removes the handler
 * and must run when the page is dropped.
 */
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System;

namespace DalteNo.ViewModel
{
    class Telementery : ViewModelBase
    {
        private string portName;

        /// <summary>
        /// Backing fields for the displayed text. Each is written only by the event handler,
        /// through its property.
        /// </summary>
        private string _supplyContent;
        private string _latitudeContent;
        private string _longitudeContent;
        private string _altitudeContent;
        private string _speedContent;
        private string _satsContent;
        private string _headingContent;
        private string _rollContent;
        private string _pitchContent;
        private string _yawContent;
        private string _voltageSensorContent;
        private string _updateContent;

        public string supplyContent
        {
            get
            {
                return _supplyContent;
            }
            set
            {
                // These setters notify on every assignment, even when the text is unchanged, so
                // the view refreshes on each packet.
                _supplyContent = value;
                OnPropertyChanged("supplyContent");
            }
        }

        public string latitudeContent
        {
            get
            {
                return _latitudeContent;
            }
            set
            {
                _latitudeContent = value;
                OnPropertyChanged("latitudeContent");
            }
        }

        public string longitudeContent
        {
            get
            {
                return _longitudeContent;
            }
            set
            {
                _longitudeContent = value;
                OnPropertyChanged("longitudeContent");
            }
        }

        public string altitudeContent
        {
            get
            {
                return _altitudeContent;
            }
            set
            {
                _altitudeContent = value;
                OnPropertyChanged("altitudeContent");
            }
        }

        public string speedContent
        {
            get
            {
                return _speedContent;
            }
            set
            {
                _speedContent = value;
                OnPropertyChanged("speedContent");
            }
        }

        public string satsContent
        {
            get
            {
                return _satsContent;
            }
            set
            {
                _satsContent = value;
                OnPropertyChanged("satsContent");
            }
        }

        public string headingContent
        {
            get
            {
                return _headingContent;
            }
            set
            {
                _headingContent = value;
                OnPropertyChanged("headingContent");
            }
        }

        public string rollContent
        {
            get
            {
                return _rollContent;
            }
            set
            {
                _rollContent = value;
                OnPropertyChanged("rollContent");
            }
        }

        public string pitchContent
        {
            get
            {
                return _pitchContent;
            }
            set
            {
                _pitchContent = value;
                OnPropertyChanged("pitchContent");
            }
        }

        public string yawContent
        {
            get
            {
                return _yawContent;
            }
            set
            {
                _yawContent = value;
                OnPropertyChanged("yawContent");
            }
        }

        public string voltageSensorContent
        {
            get
            {
                return _voltageSensorContent;
            }
            set
            {
                _voltageSensorContent = value;
                OnPropertyChanged("voltageSensorContent");
            }
        }

        /// <summary>
        /// Counts handled packets. It is shown through updateContent before it is incremented, so
        /// the first packet shows "0".
        /// </summary>
        private ulong numberOfUpdates = 0;

        public string updateContent
        {
            get
            {
                return _updateContent;
            }

            set
            {
                _updateContent = value;
                OnPropertyChanged("updateContent");
            }
        }

        public Telementery(string portName)
        {
            this.portName = portName;

            // Resolved by port name. Cleanup uses the same key to detach from this object.
            TX usb = SimpleIoc.Default.GetInstance<TX>(this.portName);

            usb.Telementery += Usb_Telementery;
        }

        private void Usb_Telementery(object sender, TelementeryEventArg e)
        {
            // One decimal place: a supply of 12.34 shows "12.3" and 5 shows "5.0". Latitude,
            // longitude, sats, heading and the attitude angles use a plain ToString with no fixed
            // format.
            supplyContent = e.Supply.ToString("0.0");
            latitudeContent = e.Latitude.ToString();
            longitudeContent = e.Longitude.ToString();
            altitudeContent = e.Altitude.ToString("0.0");
            speedContent = e.Speed.ToString("0.0");
            satsContent = e.Sats.ToString();
            headingContent = e.Heading.ToString();
            rollContent = e.Roll.ToString();
            pitchContent = e.Pitch.ToString();
            yawContent = e.Yaw.ToString();

            // A reading of 4093 is shown as "Not enabled". Any other reading is taken as
            // hundredths of a volt, so 1234 becomes "12.3 V". Dividing by 100.00 keeps the
            // fraction even when the reading is an integer.
            if (e.VoltageSensor == 4093)
            {
                voltageSensorContent = "Not enabled";
            }
            else
            {
                voltageSensorContent = (e.VoltageSensor / 100.00).ToString("0.0") + " V";
            }

            updateContent = Convert.ToString(numberOfUpdates++);

            // The counter resets once the increment reaches ulong.MaxValue. Starting from MaxValue
            // − 1, that value is shown, the counter becomes MaxValue and is then set to 0, so ++
            // never wraps past the top.
            if (numberOfUpdates >= ulong.MaxValue)
            {
                numberOfUpdates = 0;
            }
        }

        public string Name
        {
            get { return "Telemetry info"; }
        }

        public override void Cleanup()
        {
            // Without this, the TX object keeps a delegate to this view model, and the view model
            // keeps receiving and formatting packets.
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);

            usb.Telementery -= Usb_Telementery;
            base.Cleanup();
        }

    }
}
