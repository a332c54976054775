/*
 * Backs the update page: one always-enabled command asks the shared USBConnector to reboot the
 * device on the stored port for a firmware update.
 */
using DalteNo.Model;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class InitiateUpdate : ViewModelBase
    {
        private string portName;

        public InitiateUpdate(string portName)
        {
            this.portName = portName;
        }


        private ICommand _Reboot;


        public ICommand Reboot
        {
            get
            {
                return _Reboot ?? (_Reboot = new CommandHandler(() => reboot(), true));
            }
        }

        private void reboot()
        {
            // Resolved without a key, so one default instance serves every port.
            USBConnector usbConnector = SimpleIoc.Default.GetInstance<USBConnector>();
            usbConnector.rebootForFirmwareUpdate(portName);

        }
        
        public string Name
        {
            get { return "Update"; }
        }
    }
}
