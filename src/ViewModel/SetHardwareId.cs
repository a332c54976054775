/*
 * Backs the page for a new receiver. Two commands write a hardware ID over the serial port,
 * "$SEID2" for MicroRx or "$SEID3" for CopterRx, and then ask the shared USBConnector to reboot
 * the device on that port.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    class SetHardwareId : ViewModelBase
    {
        /// <summary>
        /// The whole port object is kept because the commands need both SendData and the port name.
        /// </summary>
        private CustomSerialPort serialPort;

        public SetHardwareId(CustomSerialPort serialPort)
        {
            this.serialPort = serialPort;
        }

        private ICommand _MicroRx;

        public ICommand MicroRx
        {
            get
            {
                return _MicroRx ?? (_MicroRx = new CommandHandler(() => microRx(), true));
            }
        }

        private ICommand _CopterRx;

        public ICommand CopterRx
        {
            get
            {
                return _CopterRx ?? (_CopterRx = new CommandHandler(() => copterRx(), true));
            }
        }


        private void microRx()
        {
            serialPort.SendData("$SEID2");
            // The ID is written first, and the reboot then follows on the same port name.
            reboot();
        }

        private void copterRx()
        {
            serialPort.SendData("$SEID3");
            reboot();
        }

        private void reboot()
        {
            USBConnector usbConnector = SimpleIoc.Default.GetInstance<USBConnector>();
            usbConnector.reboot(serialPort.getPortName());
        }

        public string Name
        {
            get { return "New RX"; }
        }
    }
}
