/*
 * Runs a firmware update for the device on a serial port, through the
 * USBCommunicatorSoftwareUpdate instance registered in SimpleIoc under that port's name. The
 * constructor subscribes to the communicator's percentage and step events, which drive
 * progressBarValue and Progress. uploadFile resets the state and asks the communicator for the
 * hardware ID to choose a file filter. It then shows an open-file dialog and starts the upload
 * with the chosen file. The active flag is cleared while an upload is pending and restored only
 * when the dialog is cancelled; Cleanup detaches both handlers.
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
    public class Update : ViewModelBase
    {
        #region
        private string portName;
        #endregion   

        #region bindings
        public ObservableCollection<string> Steps { get; set; }

        private int m_progress;
        public int Progress
        {
            get { return m_progress; }
            // Raises PropertyChanged on every set, even when the value is unchanged.
            set { m_progress = value; OnPropertyChanged("Progress"); }
        }

        private string _LatestBetaVersion;
        public string LatestBetaVersion
        {
            get { return _LatestBetaVersion; }
            set { if (value != _LatestBetaVersion) { _LatestBetaVersion = value; OnPropertyChanged("LatestBetaVersion"); } }
        }

        /// <summary>
        /// Initial text shown until a version is assigned.
        /// </summary>
        private string _LatestStableVersion = "Loading...";
        public string LatestStableVersion
        {
            get { return _LatestStableVersion; }
            set { if (value != _LatestStableVersion) { _LatestStableVersion = value; OnPropertyChanged("LatestStableVersion"); } }
        }

        /// <summary>
        /// Starts collapsed, and PrepareForFirmwareUpload collapses it again before each attempt.
        /// </summary>
        public Visibility _FirmwareUpdateError = Visibility.Collapsed;
        public Visibility FirmwareUpdateError
        {
            get { return _FirmwareUpdateError; }
            set
            {
                _FirmwareUpdateError = value;
                OnPropertyChanged("FirmwareUpdateError");
            }
        }


        private int _progressBarValue;
        public int progressBarValue
        {
            get { return _progressBarValue; }
            set { if (_progressBarValue != value) { _progressBarValue = value; OnPropertyChanged("progressBarValue"); } }
        }

        private bool _active;
        public bool active
        {
            get { return _active; }
            set { if (_active != value) { _active = value; OnPropertyChanged("active"); } }
        }

        private Visibility _ShowUpload ;
        #endregion

        public Update(CustomSerialPort serialPort)
        {
            portName = serialPort.getPortName();

            progressBarValue = 0;

            USBCommunicatorSoftwareUpdate usb = SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName);
            usb.procent += Usb_procent;
            usb.Progress += Usb_Progress;

            active = true;

            // Six step labels. Each step event adds 20 to Progress, so after three step events
            // Progress reads 60.
            Steps = new ObservableCollection<string>(new string[] { "Find hardware type", "Get name of newest firmware", "Download newest firmware", "Upload new firmware to hardware", "Clean up", "Restart hardware for use" });
        }

        private void Usb_Progress(string step)
        {
            // The step text is ignored; every event adds a fixed 20.
            Progress += 20;
        }

        private void Usb_procent(int percent)
        {
            // The percentage is copied unchanged into the progress bar value.
            progressBarValue = percent;
        }

        private string _selectedPath;
        public string SelectedPath
        {
            get { return _selectedPath; }
            set { _selectedPath = value; OnPropertyChanged("SelectedPath"); }
        }

        private ICommand _UploadFile;
        public ICommand UploadFile
        {
            get
            {
                return _UploadFile ?? (_UploadFile = new CommandHandler(() =>
                {
                    uploadFile();
                }, true));
            }
        }

        #region select file
        private void uploadFile()
        {
            PrepareForFirmwareUpload();

            USBCommunicatorSoftwareUpdate usb = SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName);
            // The hardware ID is read before the dialog opens because it decides the allowed file
            // extension.
            int hid = usb.getHardwareID();

            Microsoft.Win32.OpenFileDialog dlg = new Microsoft.Win32.OpenFileDialog();

            // Checks RX, then TX, then OSD, and the first match wins. If none match, no extension
            // or filter is set on the dialog.
            if (GlobalVariables.IsRX(hid))
            {
                dlg.DefaultExt = ".V3Rx";
                dlg.Filter = "Firmware file (*.V3Rx)|*.V3Rx";
            }
            else if (GlobalVariables.IsTX(hid))
            {
                dlg.DefaultExt = ".V3Tx";
                dlg.Filter = "Firmware file (*.V3Tx)|*.V3Tx";
            }
            else if (GlobalVariables.IsOSD(hid))
            {
                dlg.DefaultExt = ".OSD";
                dlg.Filter = "Firmware file (*.OSD)|*.OSD";
            }
            
            dlg.CheckFileExists = true;
            dlg.CheckPathExists = true;
            dlg.Multiselect = false;
            dlg.Title = "Select file for software update";

            //show open file dialog box
            bool? result = dlg.ShowDialog();
            
            //process open file dialog box results
            if (result == true)
            {
                // Keeps the controls disabled, shows the chosen path and hands the file to the
                // communicator to upload.
                active = false;
                SelectedPath = dlg.FileName;
                usb.uploadFile(dlg.FileName);
            }
            else
            {
                // A cancelled dialog re-enables the controls, since PrepareForFirmwareUpload
                // disabled them.
                active = true;
            }

        }
        #endregion

        private void PrepareForFirmwareUpload()
        {
           active = false;
           Progress = 0;
           FirmwareUpdateError = Visibility.Collapsed;
        }

        private String getHardwareType()
        {
            USBCommunicatorSoftwareUpdate usb = SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName);
            int hid = usb.getHardwareID();
            // Stays an empty string when the ID matches none of the three hardware checks.
            String type = "";
            if (GlobalVariables.IsRX(hid))
            {
                type = "RX";
            }
            else if (GlobalVariables.IsTX(hid))
            {
                type = "TX";
            }
            else if (GlobalVariables.IsOSD(hid))
            {
                type = "OSD";
            }

            return type;
        }

        /// <summary>
        /// Uploads the file to hardware.
        /// </summary>
        /// <param name="filename">The filename.</param>
        private void UploadFileToHardware(String filename)
        {
            // Counts one step in Progress before sending the file.
            Progress += 20;
            active = false;
            USBCommunicatorSoftwareUpdate usb = SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName);
            usb.uploadFile(filename);

        }

        /// <summary>
        /// Unregisters all events.
        /// </summary>
        public override void Cleanup()
        {
            // Detaches the two handlers attached in the constructor from the same keyed instance.
            USBCommunicatorSoftwareUpdate usb = SimpleIoc.Default.GetInstance<USBCommunicatorSoftwareUpdate>(portName);
            usb.procent -= Usb_procent;
            usb.Progress -= Usb_Progress;
            base.Cleanup();
        }
        /// <summary>
        /// Constant string that hides the Name field of ViewModelBase.
        /// </summary>
        public string Name
        {
            get
            {
                return "Update";
            }
        }
    }
}
