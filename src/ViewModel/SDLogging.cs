/*
 * View model that shows SD card and logging debug details from the TX device registered in
 * SimpleIoc under the port name. The GetSDDebugInfo command asks the device for its SD
 * information, and the device's SDInfo event delivers the reply. That reply is rewritten into the
 * bound ListBox collection on the UI dispatcher. Cleanup detaches the handler.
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
    public class SDLogging : ViewModelBase
    {
        private string portName;   
        /// <summary>
        /// Each instance has its own list, rebuilt from scratch on every SDInfo event.
        /// </summary>
        private ObservableCollection<string> _ListBox = new ObservableCollection<string>();
        public IEnumerable<string> ListBox { get {return _ListBox; } }

        #region Constructor
        public SDLogging(string portName)
        {
            this.portName = portName;

            // Resolved by the same key that getSDDebugInfo and Cleanup use, so the handler removed
            // in Cleanup is the one attached here.
            TX deviceTx = SimpleIoc.Default.GetInstance<TX>(this.portName);
            deviceTx.SDInfo += sdInfoUpdate;
        }
        #endregion

        #region Functions
  
        private void sdInfoUpdate(object sender, SDInfoEventArg arg)
        {
            // List changes are queued onto the application dispatcher instead of being made on the
            // thread that raised the event.
            App.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Cleared first so each reply replaces the previous lines instead of appending to
                // them.
                _ListBox.Clear();
                _ListBox.Add("BytesPerSector: " + arg.bytesPerSector);
                _ListBox.Add("bootDirAddress: " + arg.bootDirAddress);
                _ListBox.Add("sectorsPerCluster: " + arg.sectorsPerCluster);
                _ListBox.Add("reservedSectors: " + arg.reservedSectors);
                _ListBox.Add("numberOfFats: " + arg.numberOfFats);
                _ListBox.Add("sectorsPerFat: " + arg.sectorsPerFat);
                _ListBox.Add("signature: " + arg.signature);
                _ListBox.Add("totalSectors: " + arg.totalSectors);
                _ListBox.Add("clusterSize: " + arg.clusterSize);
                _ListBox.Add("firstFatSector: " + arg.firstFatSector);
                _ListBox.Add("firstRootSector: " + arg.firstRootSector);
                _ListBox.Add("firstDataSector: " + arg.firstDataSector);
                _ListBox.Add("debugLognumber: " + arg.debugLognumber);
                _ListBox.Add("debugSectorsWritten: " + arg.debugSectorsWritten);
                // Size in kilobytes of 1000 bytes: for example, 2000 sectors written at 512 bytes
                // per sector gives 2000 * 512 / 1000 = 1024 KB.
                _ListBox.Add("Size: " + (arg.debugSectorsWritten * arg.bytesPerSector / 1000) + " KB");
            }));
        }
        #endregion

        #region ICommand

        private ICommand _GetSDDebugInfo;
        public ICommand GetSDDebugInfo
        {
            get
            {
                // Created on first access and reused afterwards.
                return _GetSDDebugInfo ?? (_GetSDDebugInfo = new CommandHandler(() => getSDDebugInfo(), true));
            }
        }


        private void getSDDebugInfo()
        {
            TX tx = SimpleIoc.Default.GetInstance<TX>(portName);
            // Only sends the request; the list changes later, when the device raises SDInfo.
            tx.getSDInfo();
        }
        #endregion
        #region Clean up
        /// <summary>
        /// Removes the handler from the device so its event stops referencing this view model.
        /// </summary>
        public override void Cleanup()
        {
            TX deviceTx = SimpleIoc.Default.GetInstance<TX>(portName);
            deviceTx.SDInfo -= sdInfoUpdate;
            
            base.Cleanup();
        }

        #endregion

        public String Name
        {
            get { return "SD logging"; }
        }

    }

}
