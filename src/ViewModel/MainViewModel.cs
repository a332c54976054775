/*
 * Keeps the main window's tabs: a landing tab at startup, plus one tab per serial port that the
 * USB connector reports, added when the port appears and removed when it goes away. Each tab is a
 * MainInner registered in the SimpleIoc container under a key, either the port name or the port
 * name plus "softwareUpdate", so the container also records which ports already have tabs. Changes
 * to the tabs are queued on the application dispatcher, so the bound collection changes on the UI
 * thread. Unhandled UI exceptions are posted, with the assembly version, to a web endpoint before
 * a crash dialog is shown.
 */
using System;
using System.IO;
using System.Net;
using System.Reflection;
using System.Diagnostics;
using System.Windows;
using System.Windows.Threading;
using System.Timers;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using DalteNo.Other;
using DalteNo.Model;
using System.Reflection.Emit;
using System.IO.Ports;

namespace DalteNo.ViewModel
{
    public class MainViewModel : ViewModelBase
    {

        private ViewModelBase _selectedTab;

        private ObservableCollection<ViewModelBase> _tabItems = new ObservableCollection<ViewModelBase>();


		/// <summary>
		/// Shared connector instance from the container, and the source of the port added and
		/// removed events.
		/// </summary>
		private USBConnector usbConnector = SimpleIoc.Default.GetInstance<USBConnector>();

        public MainViewModel()
        {
            Application.Current.DispatcherUnhandledException += OnWpfUnhandledException;
			usbConnector.serialPortNameAdded += this.usbAdded;
			usbConnector.serialPortNameRemoved += this.usbRemoved;

			// The handlers are attached before polling starts, so ports found on the first pass
			// already reach this view model.
			usbConnector.StartTimer();

            // The final true asks the container to build the landing tab at once under its key.
            SimpleIoc.Default.Register<MainInner>(()=> {
				return new MainInner();
			}, "LandingPage", true);

			TabItems.Add(SimpleIoc.Default.GetInstance<MainInner>("LandingPage"));
			SelectedTab = SimpleIoc.Default.GetInstance<MainInner>("LandingPage");
		}

		private void OnWpfUnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
		{
			// Marking the exception handled keeps the application running after the report and
			// dialog.
			e.Handled = true;
			Crash c = new Crash();
			try
			{
				using (WebClient client = new WebClient())
				{
					var pars = new NameValueCollection();
					pars.Add("token", "YOUR_API_TOKEN");
					pars.Add("version", AssemblyVersionString);
					pars.Add("exception", e.Exception.ToString());

					client.UploadValues("http://crashreports.example/API/error.php", pars);
				}
				c.ShowDialog();
			}
			catch { }
		}

		private void usbAdded(object sender, CustomSerialPort serialPort) {
			if(serialPort != null)
			{
				if(serialPort.softwareUpdateMode)
				{
					// Update-mode ports use a separate key, so the same port can have a normal tab
					// and an update tab without clashing.
					if(!SimpleIoc.Default.ContainsCreated<MainInner>(serialPort.getPortName() + "softwareUpdate")) {
						try
						{
							Application.Current.Dispatcher.BeginInvoke(new System.Action(() =>
							{
								SimpleIoc.Default.Register<MainInner>(() => {
									return new MainInner(serialPort);
								}, serialPort.getPortName() + "softwareUpdate", true);

								TabItems.Add(SimpleIoc.Default.GetInstance<MainInner>(serialPort.getPortName() + "softwareUpdate"));
								// Update tabs take the focus at once, while normal port tabs are
								// only appended.
								SelectedTab = SimpleIoc.Default.GetInstance<MainInner>(serialPort.getPortName() + "softwareUpdate");
							}));
						}
						catch (Exception) { }
					}
				}
				else
				{
					if(!SimpleIoc.Default.ContainsCreated<MainInner>(serialPort.getPortName())) {
						try
						{
							Application.Current.Dispatcher.BeginInvoke(new Action(() =>
							{
								SimpleIoc.Default.Register<MainInner>(() => {
									return new MainInner(serialPort);
								}, serialPort.getPortName(), true);

								TabItems.Add(SimpleIoc.Default.GetInstance<MainInner>(serialPort.getPortName()));
							}));
						}
						catch (Exception) { }
					}
				}
			}
		}

		private void usbRemoved(object sender, string portName) {
			Console.WriteLine("usb removed");
			Application.Current.Dispatcher.BeginInvoke(new Action(() =>
			{
				if(SimpleIoc.Default.ContainsCreated<MainInner>(portName)) {
					try
					{
						// The tab is cleaned up before it leaves the view. Unregistering it means
						// a later reconnect of the same port fails the ContainsCreated check and
						// builds a fresh tab.
						SimpleIoc.Default.GetInstance<MainInner>(portName).Cleanup();
						TabItems.Remove(SimpleIoc.Default.GetInstance<MainInner>(portName));
						SimpleIoc.Default.Unregister<MainInner>(portName);
					}
					catch (Exception) { }
				}
			}));
		}
		
		public ObservableCollection<ViewModelBase> TabItems
		{
			get { return _tabItems; }
			private set {
				_tabItems = value;
				OnPropertyChanged("TabItems");
			}
		}

        public ViewModelBase SelectedTab
        {
            get { return _selectedTab; }
            set
            {
                // Assigning the tab that is already selected raises no PropertyChanged.
                if (value != _selectedTab)
                {
                    _selectedTab = value;
                    OnPropertyChanged("SelectedTab");
                }
            }
        }

		private void driverInstall()
		{
			Process installer = new Process();
			installer.StartInfo.UseShellExecute = false;
			installer.StartInfo.CreateNoWindow = true;
			installer.StartInfo.RedirectStandardOutput = true;
			installer.StartInfo.RedirectStandardError = true;
			installer.StartInfo.FileName = @"C:\Windows\System32\InfDefaultInstall.exe";
			// The path is quoted because the executable's folder may contain spaces; the .inf is
			// looked up in the Driver folder beside the executable.
			installer.StartInfo.Arguments = "\"" + Path.GetDirectoryName(Process.GetCurrentProcess().MainModule.FileName) + @"\Driver\lpc-ucom-vcom.inf" + "\"";
			installer.Start();
			// Blocks the caller until the installer process ends.
			installer.WaitForExit();
			installer.Dispose();
		}
	

		public override void Cleanup()
		{
			// Every created MainInner is covered, the landing tab included.
			var tabs = SimpleIoc.Default.GetAllCreatedInstances<MainInner>();
			foreach(MainInner m in tabs) {
				TabItems.Remove(m);
				m.Cleanup();
			}
			usbConnector.Cleanup();
			base.Cleanup();
		}
		static Version AssemblyVersion
		{
			get
			{
				return Assembly.GetExecutingAssembly().GetName().Version;
			}
		}

		public static string AssemblyVersionString
		{
			get
			{
				return AssemblyVersion.Major.ToString() + "." +
			   AssemblyVersion.Minor.ToString() + "." +
			   AssemblyVersion.Build.ToString() + "." +
			   AssemblyVersion.Revision.ToString();
			}
		}
	}
}
