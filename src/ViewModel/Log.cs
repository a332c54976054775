/*
 * View model for a receiver's log panel. It looks up the receiver registered under the given port
 * name in the SimpleIoc container and subscribes to its log events. Its commands ask that receiver
 * to report the log size, copy the log to a CSV file, or enable, disable or delete the log.
 * Replies come back as events and become text lines in a static observable collection that the
 * view binds to. Each change to that collection is queued on the WPF dispatcher, and Cleanup
 * detaches the handlers again.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using Microsoft.Win32;

namespace DalteNo.ViewModel
{
    public class Log : ViewModelBase, INotifyPropertyChanged
    {
        private string portName;
        /// <summary>
        /// Static, so every Log instance shares one list. A new instance clears it, and handlers of
        /// any instance still subscribed write into the same list.
        /// </summary>
        private static readonly ObservableCollection<string> _LogListBox = new ObservableCollection<string>();
        public static IEnumerable<string> LogListBox
        {
            get { return _LogListBox; }
        }

        public Log(string portName)
        {
            this.portName = portName;
            // Removes lines left by an earlier instance, since the collection outlives each
            // instance.
            _LogListBox.Clear();

            // Every lookup in this class uses the same portName key, so the subscriptions, the
            // commands and Cleanup all address the receiver registered under that key.
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.LogInfo += handleLogInfo;
            receiver.LogDisabled += handleLogDisabled;
            receiver.LogEnabled += handleLogEnabled;
            receiver.LogDeleted += handleLogDeleted;
            receiver.LogDone += handleLogDone;

        }

        private void handleLogInfo(object sender, LogInformation loginfo)
        {
            // Clear and each Add are queued as separate BeginInvoke calls at the same priority, so
            // the dispatcher runs them in the order queued: the list is emptied first and then
            // filled line by line.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log size: "+loginfo.size);
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log lines: " + loginfo.lines);
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                // transferTime is split as seconds into hours, minutes and seconds. For example,
                // 3725 gives floor(3725/60/60)=1 hrs, floor(3725/60)%60=2 min and floor(3725%60)=5
                // sec.
                _LogListBox.Add("Transfertime: " + Math.Floor((loginfo.transferTime/60)/60) + "hrs " + Math.Floor((loginfo.transferTime/60)%60) + "min " + Math.Floor(loginfo.transferTime%60) + "sec");
            }));
        }
        /// <summary>
        /// The bool argument is ignored here and in the other status handlers; the event alone
        /// triggers the message.
        /// </summary>
        private void handleLogDisabled(object sender, bool notUsed)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log disabled");
            }));
        }
        private void handleLogEnabled(object sender, bool notUsed)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log enabled");
            }));
        }
        private void handleLogDeleted(object sender, bool notUsed)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log deleted");
            }));
        }
        /// <summary>
        /// Raised after a transfer started by getLog, replacing its "please be patient" line.
        /// </summary>
        private void handleLogDone(object sender, bool notUsed)
        {
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Log saved succesfully");
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Please restart receiver...");
            }));


        }

        /// <summary>
        /// Each command is created on first access and the same instance is returned afterwards.
        /// </summary>
        private ICommand _getLogSize;
        public ICommand GetLogSize
        {
            get
            {
                return _getLogSize ?? (_getLogSize = new CommandHandler(() => getLogSize(), true));
            }
        }
        private ICommand _getLog;
        public ICommand GetLog
        {
            get
            {
                return _getLog ?? (_getLog = new CommandHandler(() => getLog(), true));
            }
        }
        private ICommand _disableLog;
        public ICommand DisableLog
        {
            get
            {
                return _disableLog ?? (_disableLog = new CommandHandler(() => disableLog(), true));
            }
        }
        private ICommand _enableLog;
        public ICommand EnableLog
        {
            get
            {
                return _enableLog ?? (_enableLog = new CommandHandler(() => enableLog(), true));
            }
        }
        private ICommand _deleteLog;
        public ICommand DeleteLog
        {
            get
            {
                return _deleteLog ?? (_deleteLog = new CommandHandler(() => deleteLog(), true));
            }
        }

        /// <summary>
        /// Only sends the request. The figures arrive later through LogInfo and are shown by
        /// handleLogInfo.
        /// </summary>
        private void getLogSize()
        {
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.getLogSize();
        }
        private void getLog()
        {
            // Nothing is sent unless the user confirms the dialog. On confirm, a status line is
            // posted and the transfer starts with the chosen path, and LogDone reports completion.
            var savedialog = new SaveFileDialog();
            savedialog.DefaultExt = ".csv";
            // Only a suggested name prefix; the user may change it in the dialog.
            savedialog.FileName = "MicroRx_Logfile_";
            savedialog.Filter = "MicroRx logs (.csv)|*.csv";
            if (savedialog.ShowDialog() == true)
            {
                
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _LogListBox.Clear();
                }));
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    _LogListBox.Add("Tranfering logs. Please be patient");
                }));

                var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
                receiver.getLog(savedialog.FileName);
            }
        }
        /// <summary>
        /// The receiver confirms through LogDisabled.
        /// </summary>
        private void disableLog()
        {
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.disableLog();
        }
        /// <summary>
        /// The receiver confirms through LogEnabled.
        /// </summary>
        private void enableLog()
        {
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.enableLog();
        }
        private void deleteLog()
        {
            // The status line is queued before the request is sent, and handleLogDeleted replaces
            // it when the receiver confirms.
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Clear();
            }));
            Application.Current.Dispatcher.BeginInvoke(new Action(() =>
            {
                _LogListBox.Add("Deleting logs...");
            }));
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.deleteLog();
        }





        /// <summary>
        /// Removes the same five handlers added in the constructor. Without this, the receiver
        /// keeps calling this instance's handlers, which write into the shared list.
        /// </summary>
        public override void Cleanup()
        {
            
            var receiver = GalaSoft.MvvmLight.Ioc.SimpleIoc.Default.GetInstance<IRX>(portName);
            receiver.LogInfo -= handleLogInfo;
            receiver.LogDisabled -= handleLogDisabled;
            receiver.LogEnabled -= handleLogEnabled;
            receiver.LogDeleted -= handleLogDeleted;
            receiver.LogDone -= handleLogDone;


            base.Cleanup();
        }
        /// <summary>
        /// Fixed display title that does not depend on the port.
        /// </summary>
        public string Name
        {
            get { return "Log information"; }
        }


    }
}
