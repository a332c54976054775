using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using Xunit;

namespace DalteNo.Tests
{
    public class TransmitterSettingsTests
    {
        /// <summary>
        /// The transmitter's Settings as MainInner builds it: TX registered under the port name,
        /// then Settings with its pages.
        /// </summary>
        private static Settings buildSettings(string portName)
        {
            var port = new CustomSerialPort(portName);
            port.setHardwareID('H');
            SimpleIoc.Default.Register<TX>(() => new TX(port), portName, true);
            return new Settings(port);
        }

        private static void cleanup(Settings settings, string portName)
        {
            settings.Cleanup();
            SimpleIoc.Default.GetInstance<TX>(portName).Cleanup();
            SimpleIoc.Default.Unregister<TX>(portName);
        }

        [Fact]
        public void PresetFillsTheRfPowerAndExternalConnectionsPages()
        {
            Settings settings = buildSettings("PRESETPORT");
            var presets = SimpleIoc.Default.GetInstance<Presets>("PRESETPORT");

            presets.PresetsValue = "Long range with Telemetry";
            presets.RebootHardware.Execute(null);

            var rf = SimpleIoc.Default.GetInstance<Rf>("PRESETPORT");
            Assert.Equal("Normal", rf.bandValue);
            Assert.True(rf.useBiDirChecked);
            Assert.Equal(4800, rf.rfPreferenceContent[rf.rfPreferenceValue]);
            var power = SimpleIoc.Default.GetInstance<Power>("PRESETPORT");
            Assert.Equal("Auto", power.LowPowerValue);
            var connections = SimpleIoc.Default.GetInstance<ExternalConnections>("PRESETPORT");
            Assert.Equal("Taranis telemetry", connections.ExpansionConValue);
            Assert.Equal(57600, connections.BaudrateValue);
            Assert.False(connections.ValidateSettings());

            cleanup(settings, "PRESETPORT");
        }

        [Fact]
        public void ExternalConnectionsRefuseTheRadioModemOnTwoPorts()
        {
            Settings settings = buildSettings("VALIDATEPORT");
            var connections = SimpleIoc.Default.GetInstance<ExternalConnections>("VALIDATEPORT");

            connections.BluetoothValue = "Radio modem";
            connections.ExpansionConValue = "Taranis telemetry";
            connections.UsbFunctionValue = "GUI config";
            Assert.False(connections.ValidateSettings());
            connections.UsbFunctionValue = "Radio modem";
            Assert.True(connections.ValidateSettings());

            cleanup(settings, "VALIDATEPORT");
        }
    }
}
