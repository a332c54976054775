using System;
using System.Collections.Generic;
using System.Linq;
using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using Xunit;

namespace DalteNo.Tests
{
    /// <summary>
    /// The transmitter pages as MainInner.setupTX joins them: the TX registered under the port
    /// name, then the pages that find it by that name. The port cannot be opened here, so what is
    /// sent is not seen; the replies come only through SerialPort.DataReceived, which Mono never
    /// raises, so the reply handlers are not reached.
    /// </summary>
    public class TransmitterPagesTests
    {
        private static CustomSerialPort connect(string portName, char hardwareId)
        {
            var port = new CustomSerialPort(portName);
            port.setHardwareID(hardwareId);
            SimpleIoc.Default.Register<TX>(() => new TX(port), portName, true);
            return port;
        }

        private static void disconnect(CustomSerialPort port)
        {
            SimpleIoc.Default.GetInstance<TX>(port.getPortName()).Cleanup();
            SimpleIoc.Default.Unregister<TX>(port.getPortName());
            port.Dispose();
        }

        /// <summary>
        /// J14: a TX gets the settings pages and the status pages in this order, the first one
        /// shown; transmitter 'A' alone offers Switch 2 and the rotary pot as sources. Cleanup
        /// drops every page registered under the port.
        /// </summary>
        [Fact]
        public void TXPortGetsItsPages()
        {
            foreach (var hw in new[] { new { Id = 'A', Port = "TXPAGES1", Extra = true }, new { Id = 'H', Port = "TXPAGES2", Extra = false } })
            {
                var port = connect(hw.Port, hw.Id);
                var settings = new Settings(port);
                var status = new Status(port);

                Assert.Equal(new[] { typeof(TXChannelMixing), typeof(Alarms), typeof(Rf), typeof(Power), typeof(TXGeneral), typeof(ExternalConnections), typeof(Presets) },
                    settings.TabItems.Select(t => t.GetType()));
                Assert.Same(settings.TabItems[0], settings.SelectedTab);
                Assert.Equal(new[] { typeof(SDLogging), typeof(RSSI), typeof(Telementery) }, status.TabItems.Select(t => t.GetType()));

                var mixing = (TXChannelMixing)settings.TabItems[0];
                var power = (Power)settings.TabItems[3];
                Assert.False(mixing.OutputCmbEnabled);
                Assert.Equal(hw.Extra ? 28 : 26, mixing.OutputCmbContent.Count);
                Assert.Equal(hw.Extra, mixing.OutputCmbContent.Contains("Switch 2") && mixing.OutputCmbContent.Contains("Rotary pot"));
                Assert.Equal(hw.Extra, power.PowerSwitchContent.Contains("Switch 2") && power.PowerSwitchContent.Contains("Rotary pot"));

                settings.Cleanup();
                status.Cleanup();
                Assert.False(SimpleIoc.Default.IsRegistered<TXChannelMixing>(hw.Port));
                Assert.False(SimpleIoc.Default.IsRegistered<Presets>(hw.Port));
                Assert.False(SimpleIoc.Default.IsRegistered<Telementery>(hw.Port));
                disconnect(port);
            }
        }

        /// <summary>
        /// J14/J15 channel mixing: the output codes 0-11, 25-36, 50, 51 and 53 (and 52 on 'A')
        /// decode to choices of the mixing page of that transmitter, so the page shows them and
        /// Save sends them back. Code 51 is Switch 2 on 'A' only; the unknown code 54 reads
        /// "Error..", no choice.
        /// </summary>
        [Fact]
        public void OutputCodesDecodeToChannelMixingChoices()
        {
            foreach (var hw in new[] { new { Id = 'A', Port = "TXPAGES3" }, new { Id = 'H', Port = "TXPAGES4" } })
            {
                var port = connect(hw.Port, hw.Id);
                var settings = new Settings(port);
                var tx = SimpleIoc.Default.GetInstance<TX>(hw.Port);
                var choices = ((TXChannelMixing)settings.TabItems[0]).OutputCmbContent;

                var codes = Enumerable.Range(0, 12).Concat(Enumerable.Range(25, 12)).Concat(new[] { 50, 51, 53 });
                if (hw.Id == 'A')
                {
                    codes = codes.Concat(new[] { 52 });
                }
                foreach (int code in codes)
                {
                    Assert.Contains(tx.getPwmString_TX(code), choices);
                }
                Assert.Equal("Input 2 ch 1", tx.getPwmString_TX(25));
                Assert.Equal(hw.Id == 'A' ? "Switch 2" : "Switch 1", tx.getPwmString_TX(51));
                Assert.Equal("Error..", tx.getPwmString_TX(54));
                Assert.DoesNotContain("Error..", choices);

                settings.Cleanup();
                disconnect(port);
            }
        }

        /// <summary>
        /// J15, second step: TX.SaveSettings reads every settings page by the port name. It pads
        /// the model name to the 10 characters the TX stores and sends a longer one whole. An ID
        /// that is not a number stops the save.
        /// </summary>
        [Fact]
        public void SaveSettingsReadsThePagesAndPadsTheModelName()
        {
            var port = connect("TXPAGES5", 'H');
            var settings = new Settings(port);
            var tx = SimpleIoc.Default.GetInstance<TX>("TXPAGES5");
            var general = (TXGeneral)settings.TabItems[4];

            general.IdTextBoxValue = "321";
            general.ModelName = "Glider";
            tx.SaveSettings();
            Assert.Equal("Glider    ", general.ModelName);

            general.ModelName = "Long model name";
            tx.SaveSettings();
            Assert.Equal("Long model name", general.ModelName);

            general.IdTextBoxValue = "32a";
            Assert.Throws<FormatException>(() => tx.SaveSettings());

            settings.Cleanup();
            disconnect(port);
        }

        /// <summary>
        /// J16: a preset chosen on the Presets page and applied fills the RF, Power and External
        /// connections pages; RF keeps the preset's uplink baud as its index in the baud list.
        /// </summary>
        [Fact]
        public void PresetFillsTheRfPowerAndExternalConnectionsPages()
        {
            var port = connect("PRESETPORT", 'H');
            var settings = new Settings(port);
            var presets = SimpleIoc.Default.GetInstance<Presets>("PRESETPORT");

            presets.PresetsValue = "Long range with Telemetry";
            presets.UsePreset.Execute(null);

            var rf = SimpleIoc.Default.GetInstance<Rf>("PRESETPORT");
            Assert.Equal("Normal", rf.bandValue);
            Assert.True(rf.useBiDirChecked);
            Assert.Equal(4800, rf.rfPreferenceContent[rf.rfPreferenceValue]);
            var power = SimpleIoc.Default.GetInstance<Power>("PRESETPORT");
            Assert.Equal("Auto", power.LowPowerValue);
            var connections = SimpleIoc.Default.GetInstance<ExternalConnections>("PRESETPORT");
            Assert.Equal("Taranis telemetry", connections.ExpansionConValue);
            Assert.Equal(57600, connections.BaudrateValue);

            settings.Cleanup();
            disconnect(port);
        }

        /// <summary>
        /// J15, first step: the save stops when the radio modem is put on two ports at once.
        /// </summary>
        [Fact]
        public void ExternalConnectionsRefuseTheRadioModemOnTwoPorts()
        {
            var port = connect("VALIDATEPORT", 'H');
            var settings = new Settings(port);
            var connections = SimpleIoc.Default.GetInstance<ExternalConnections>("VALIDATEPORT");

            connections.BluetoothValue = "Radio modem";
            connections.ExpansionConValue = "Taranis telemetry";
            connections.UsbFunctionValue = "GUI config";
            Assert.False(connections.ValidateSettings());
            connections.UsbFunctionValue = "Radio modem";
            Assert.True(connections.ValidateSettings());

            settings.Cleanup();
            disconnect(port);
        }

        /// <summary>
        /// J17: reset marks the TX busy; reboot, bind and load model do not.
        /// </summary>
        [Fact]
        public void ResetMarksTheTXBusyAndTheOtherGeneralCommandsDoNot()
        {
            var port = connect("TXPAGES6", 'H');
            var tx = SimpleIoc.Default.GetInstance<TX>("TXPAGES6");
            var general = new TXGeneral("TXPAGES6");
            var available = new List<bool>();
            tx.Available += (s, value) => available.Add(value);

            general.RebootHardware.Execute(null);
            general.BindHardware.Execute(null);
            general.LoadModel1.Execute(null);
            general.LoadModel2.Execute(null);
            general.LoadModel3.Execute(null);
            Assert.Empty(available);

            general.ResetHardware.Execute(null);
            Assert.Equal(new[] { false }, available);

            general.Cleanup();
            disconnect(port);
        }

        /// <summary>
        /// J19: a hold copies the average trace into the plot and the hold list; Remove takes the
        /// oldest hold from both.
        /// </summary>
        [Fact]
        public void SpectrumHoldsAreAddedAndRemovedOldestFirst()
        {
            var port = connect("TXPAGES8", 'H');
            var page = new TXSpectrumAnalyzer("TXPAGES8");

            page.HoldAvarage.Execute(null);
            page.HoldAvarage.Execute(null);
            var oldest = page.AvargeHolds[0];
            var newest = page.AvargeHolds[1];
            Assert.Equal(6, page.PlotModel.Series.Count);
            Assert.Equal("Hold", oldest.Title);

            page.Remove.Execute(page.AvargeHolds);
            Assert.Equal(new[] { newest }, page.AvargeHolds);
            Assert.DoesNotContain(oldest, page.PlotModel.Series);
            Assert.Contains(newest, page.PlotModel.Series);

            page.Remove.Execute(page.AvargeHolds);
            Assert.Empty(page.AvargeHolds);
            Assert.Equal(4, page.PlotModel.Series.Count);

            page.ClearSpectrumData.Execute(null);
            page.Cleanup();
            disconnect(port);
        }
    }
}
