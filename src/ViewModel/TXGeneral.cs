/*
 * Presents the general settings of the transmitter registered in SimpleIoc under a port name, and
 * forwards user commands to it. The constructor subscribes to the TX events for ID, firmware
 * versions, input type, model name and model memory. Each handler copies the pushed value into a
 * bindable property, which raises PropertyChanged only when the value actually changes. The
 * commands are created lazily and call TX methods for reboot, bind, reset and model loading.
 * Cleanup detaches the same handlers from the same TX instance; until it runs, the TX keeps this
 * view model reachable through its events.
 */
using System;
using System.Windows.Input;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Collections.ObjectModel;
using DalteNo;
using DalteNo.Model;
using System.Windows;
using DalteNo.Model.Hardware;

namespace DalteNo.ViewModel
{
    public class TXGeneral : ViewModelBase
    {
        #region
        /// <summary>
        /// Key for every SimpleIoc lookup of the TX. The constructor and Cleanup must resolve the
        /// same instance so that unsubscribing matches subscribing.
        /// </summary>
        private string portName;
        /// <summary>
        /// The major and minor firmware parts arrive through separate events. Each part is kept
        /// here so that either handler can rebuild the displayed version from the latest known
        /// pair.
        /// </summary>
        private double firmwareVersion;
        private double minorFirmwareVersion;
        #endregion

        #region binding elements

        private string _IdTextBoxValue;
        private string _FirmwareVersionTextBoxValue;
        private string _Input1Type;
        private string _ModelName;
        private Boolean _UseModelMemory;
        private ICommand _RebootHardware;
        private ICommand _BindHardware;
        private ICommand _ResetHardware;
        private ICommand _LoadModel1;
        private ICommand _LoadModel2;
        private ICommand _LoadModel3;

        /// <summary>
        /// Fixed list of input type names, filled once in the constructor and never changed
        /// afterwards.
        /// </summary>
        public ObservableCollection<string> Input1TypeContent { get; private set; }

        public string IdTextBoxValue
        {
            get { return _IdTextBoxValue; }
            set { if (_IdTextBoxValue != value) { _IdTextBoxValue = value; OnPropertyChanged("IdTextBoxValue"); } }
        }

        public string FirmwareVersionTextBoxValue
        {
            get { return _FirmwareVersionTextBoxValue; }
            set
            {
                if (_FirmwareVersionTextBoxValue != value)
                {
                    _FirmwareVersionTextBoxValue = value;
                    OnPropertyChanged("FirmwareVersionTextBoxValue");
                }
            }
        }
        public string Input1Type
        {
            get { return _Input1Type; }
            set
            {
                if (_Input1Type != value)
                {
                    _Input1Type = value;
                    OnPropertyChanged("Input1Type");
                    
                }
            }
        }
        public string ModelName
        {
            get { return _ModelName; }
            set
            {
                if (_ModelName != value)
                {
                    _ModelName = value;
                    OnPropertyChanged("ModelName");

                }
            }
        }
        public Boolean UseModelMemory
        {
            get { return _UseModelMemory; }
            set
            {
                if (_UseModelMemory != value)
                {
                    _UseModelMemory = value;
                    OnPropertyChanged("UseModelMemory");

                }
            }
        }

        #endregion

        /// <summary>
        /// Passed to every command in this class and never reassigned, so all commands stay
        /// enabled.
        /// </summary>
        private bool _canExecute = true;
        public TXGeneral(String portName)
        {
            this.portName = portName;
            // All six handlers are attached to the instance registered under portName.
            TX usb = SimpleIoc.Default.GetInstance<TX>(this.portName);
            usb.Id += idUpdate;
            usb.FirmwareVersion += FirmwareVersionUpdate;
            usb.Input1Type += Input1TypeUpdate;
            usb.ModelNameInput += ModelNameInputUpdate;
            usb.UseModelMemory += UseModelMemoryUpdate;
            usb.MinorFirmwareVersion += Usb_MinorFirmwareVersion;

            Input1TypeContent = new ObservableCollection<string>(new string[]{"u-PPM","S-bus","CRSF","u-PPM 14SG","PPM"});

        }

        private void Usb_MinorFirmwareVersion(object sender, double e)
        {
            minorFirmwareVersion = e;
            // Worked example: a major part of 3 and a minor part of 0.012 give "3.012". If the
            // minor event has not arrived yet, minorFirmwareVersion is still 0 and the text is
            // "3.000".
            FirmwareVersionTextBoxValue = (firmwareVersion + minorFirmwareVersion).ToString("0.000");
        }

        private void UseModelMemoryUpdate(object sender, Boolean val)
        {
            UseModelMemory = val;
        }

        private void ModelNameInputUpdate(object sender, String val)
        {
            ModelName = val;
        }

        private void Input1TypeUpdate(object sender, String val)
        {
            Input1Type = val;
        }

        private void idUpdate(object sender, int id)
        {
            // The integer ID is turned into text so it can bind to a text box.
            IdTextBoxValue =id.ToString();
        }

        private void FirmwareVersionUpdate(object sender, double version)
        {
            firmwareVersion = version;
            // Uses the same sum as the minor-version handler, so the final text does not depend on
            // which of the two events arrives first.
            FirmwareVersionTextBoxValue = (firmwareVersion + minorFirmwareVersion).ToString("0.000");
        }

        #region bindings

        public ICommand RebootHardware
        {
            get
            {
                // The command is built on the first read and cached in the field, so later reads
                // return the same object.
                return _RebootHardware ?? (_RebootHardware = new CommandHandler(() =>
                {
                    rebootHardware();
                }, _canExecute));
            }
        }

        public ICommand BindHardware
        {
            get
            {
                return _BindHardware ?? (_BindHardware = new CommandHandler(() =>
                {
                    bindHardware();
                }, _canExecute));
            }
        }

        public ICommand ResetHardware
        {
            get
            {
                return _ResetHardware ?? (_ResetHardware = new CommandHandler(() =>
                {
                    resetHardware();
                }, _canExecute));
            }
        }

        public ICommand LoadModel1
        {
            get
            {
                return _LoadModel1 ?? (_LoadModel1 = new CommandHandler(() =>
                {
                    // Model indices are zero-based: LoadModel1 sends 0, LoadModel2 sends 1 and
                    // LoadModel3 sends 2.
                    loadModel(0);
                }, _canExecute));
            }
        }

        public ICommand LoadModel2
        {
            get
            {
                return _LoadModel2 ?? (_LoadModel2 = new CommandHandler(() =>
                {
                    loadModel(1);
                }, _canExecute));
            }
        }
        public ICommand LoadModel3
        {
            get
            {
                return _LoadModel3 ?? (_LoadModel3 = new CommandHandler(() =>
                {
                    loadModel(2);
                }, _canExecute));
            }
        }

        #endregion

        private void loadModel(int val)
        {
            // Each action resolves the TX again by portName instead of keeping a reference to it.
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.loadModel(val);
        }

        private void rebootHardware()
        {
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.reboot();
        }

        private void bindHardware()
        {
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.bindHardware();
        }

        private void resetHardware()
        {
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.resetHardware();
        }

        /// <summary>
        /// Unregisters all events.
        /// </summary>
        public override void Cleanup()
        {
            // Removes the six handlers attached in the constructor. For -= to take effect it must
            // use the same method groups on the same keyed instance; base.Cleanup runs afterwards.
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.Id -= idUpdate;
            usb.FirmwareVersion -= FirmwareVersionUpdate;
            usb.Input1Type -= Input1TypeUpdate;
            usb.ModelNameInput -= ModelNameInputUpdate;
            usb.UseModelMemory -= UseModelMemoryUpdate;
            usb.MinorFirmwareVersion -= Usb_MinorFirmwareVersion;
            base.Cleanup();
        }
        /// <summary>
        /// Returns a constant string. This property hides the public Name field of ViewModelBase,
        /// so code typed as the base class reads the field, not this text.
        /// </summary>
        public string Name
        {
            get
            {
                return "General settings";
            }
        }
    }
}
