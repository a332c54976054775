/*
 * View model for a radio modem reached through the IRX device registered in the SimpleIoc
 * container under the port name. The constructor subscribes to the device's baud, radio status and
 * MavLink decoding events, which feed the bound baud value, the slider value and the Info list.
 * The SetBaud and GetStatus commands send requests back to the same device. Status text is changed
 * on the UI dispatcher, and Cleanup must run to detach the three handlers from the device.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;

namespace DalteNo.ViewModel
{
    public class RadioModem : ViewModelBase
    {
        private string portName;

        #region Constructor
        public RadioModem(string portName)
        {
            this.portName = portName;

            // Resolves the same keyed instance that setBaud, getStatus and Cleanup look up again,
            // so the handlers attached here are the ones Cleanup removes.
            IRX deviceRx = SimpleIoc.Default.GetInstance<IRX>(this.portName);
            deviceRx.ReciverBaud += baudUpdate;
            deviceRx.RadioStatus += radioStatusUpdate;
            deviceRx.MavLinkDecoding += mavLinkDecodingUpdate;
            // Fixed list of rates offered for selection; a rate reported by the device that is not
            // in this list is still stored in BaudComboBoxValue.
            BaudCmbContent = new ObservableCollection<int> { 4800, 9600, 14400, 19200, 28800, 38400, 57600, 115200 };
        }
        #endregion

        #region Functions

        private void radioStatusUpdate(object sender, RadioStatusEventArg args)
        {
            // Changes to the bound collection are queued onto the application dispatcher instead
            // of being made on the thread that raised the event.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Cleared first so the list holds only the latest status line.
                _info.Clear();

                _info.Add($"Avg. bytes per second: {args.avgRadioModemBytes} / {args.byteCapability}");
            }));
        }

        private void baudUpdate(object sender, int rate)
        {
            // Goes through the property setter, so the view is notified only when the reported
            // rate differs from the current one.
            BaudComboBoxValue = rate;
        }

        private void mavLinkDecodingUpdate(object sender, bool value)
        {
            MavLinkSliderValue = value;
        }

        public bool MavLinkSliderValue
        {
            get { return _MavLinkSliderValue; }
            set
            {
                if (_MavLinkSliderValue != value)
                {
                    _MavLinkSliderValue = value;
                    OnPropertyChanged("MavLinkSliderValue");
                }
            }
        }

        public int BaudComboBoxValue
        {
            get { return _baudComboBoxValue; }
            set
            {
                if (_baudComboBoxValue != value)
                {
                    _baudComboBoxValue = value;
                    OnPropertyChanged("BaudComboBoxValue");
                }
            }
        }

        public ObservableCollection<int> BaudCmbContent { get; private set; }

        private int _baudComboBoxValue;
        private bool _MavLinkSliderValue;

        /// <summary>
        ///     Gets the radio modem status
        /// </summary>
        private static readonly ObservableCollection<string> _info = new ObservableCollection<string>();
        /// <summary>
        /// Backed by a static collection, so every RadioModem instance shows and replaces the same
        /// status list.
        /// </summary>
        public static IEnumerable<string> Info { get { return _info; } }



        #endregion

        #region ICommand
        private ICommand _Setbaud;
        public ICommand SetBaud 
        {
            get
            {
                // Created on first access and reused afterwards.
                return _Setbaud ?? (_Setbaud = new CommandHandler(() => setBaud(), true));
            }
        }
        private ICommand _GetStatus;
        public ICommand GetStatus {
            get
            {
                return _GetStatus ?? (_GetStatus = new CommandHandler(() => getStatus(), true));
            }
        }
        private void setBaud()
        {
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
            // Sends whichever rate is currently selected or was last reported by the device.
            rx.setReciverBaud(BaudComboBoxValue);
        }

        private void getStatus()
        {
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
            rx.getRadioStatus();
        }
        #endregion

        #region Clean up
        /// <summary>
        /// Unsubscribes from the device resolved by the same port key; without this the device's
        /// events keep references to this view model.
        /// </summary>
        public override void Cleanup()
            {
                IRX deviceRx = SimpleIoc.Default.GetInstance<IRX>(this.portName);
                deviceRx.ReciverBaud -= baudUpdate;
                deviceRx.RadioStatus -= radioStatusUpdate;
                deviceRx.MavLinkDecoding -= mavLinkDecodingUpdate;

                base.Cleanup();
            }

        #endregion

        public String Name
        {
            get { return "Radio Modem"; }
        }
    }

}
