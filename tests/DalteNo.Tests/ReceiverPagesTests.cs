using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using OxyPlot.Series;
using Xunit;

namespace DalteNo.Tests
{
    /// <summary>
    /// The receiver pages as MainInner.setupCopterRx joins them: the receiver registered as IRX
    /// under its port name, then the page view models that find it by that name. Only the parts
    /// free of WPF run here; the sends of CopterRX and every reply handler go through the WPF
    /// dispatcher.
    /// </summary>
    public class ReceiverPagesTests
    {
        private static CustomSerialPort registerReceiver(string portName)
        {
            var port = new CustomSerialPort(portName);
            port.setHardwareID('3');
            SimpleIoc.Default.Register<IRX>(() => { return new CopterRX(port); }, portName, true);
            return port;
        }

        private static void unregisterReceiver(CustomSerialPort port)
        {
            SimpleIoc.Default.GetInstance<IRX>(port.getPortName()).Cleanup();
            SimpleIoc.Default.Unregister<IRX>(port.getPortName());
            port.Dispose();
        }

        /// <summary>
        /// J3: asking a receiver for its configuration marks it busy (MainInner disables its
        /// pages); a "DummyPort" receiver asks nothing.
        /// </summary>
        [Fact]
        public void GetConfigMarksTheReceiverBusy()
        {
            var port = registerReceiver("RX4CONFIG");
            IRX rx = SimpleIoc.Default.GetInstance<IRX>("RX4CONFIG");
            bool? available = null;
            rx.Available += (s, a) => available = a;

            rx.getConfig();
            Assert.False(available);

            var dummy = new CopterRX(new CustomSerialPort("DummyPort"));
            bool? dummyAvailable = null;
            dummy.Available += (s, a) => dummyAvailable = a;
            dummy.getConfig();
            Assert.Null(dummyAvailable);

            unregisterReceiver(port);
        }

        /// <summary>
        /// J8, J9, J10 and J27 (B12): a receiver's Status holds GPS, Log, the log viewer and RSSI,
        /// each registered under the port name; Cleanup unregisters them all, so the same port can
        /// build its pages again when it is plugged in again.
        /// </summary>
        [Fact]
        public void ReceiverStatusHoldsTheLogViewerAndCleansUp()
        {
            var port = registerReceiver("RX4STATUS");

            for (int connection = 0; connection < 2; connection++)
            {
                var status = new Status(port);
                Assert.Collection(status.TabItems,
                    t => Assert.Same(SimpleIoc.Default.GetInstance<Gps>("RX4STATUS"), t),
                    t => Assert.Same(SimpleIoc.Default.GetInstance<Log>("RX4STATUS"), t),
                    t => Assert.Same(SimpleIoc.Default.GetInstance<LogViewer>("RX4STATUS"), t),
                    t => Assert.Same(SimpleIoc.Default.GetInstance<RSSI>("RX4STATUS"), t));
                Assert.Same(status.TabItems[0], status.SelectedTab);

                status.Cleanup();
                Assert.False(SimpleIoc.Default.IsRegistered<Gps>("RX4STATUS"));
                Assert.False(SimpleIoc.Default.IsRegistered<Log>("RX4STATUS"));
                Assert.False(SimpleIoc.Default.IsRegistered<LogViewer>("RX4STATUS"));
                Assert.False(SimpleIoc.Default.IsRegistered<RSSI>("RX4STATUS"));
            }

            unregisterReceiver(port);
        }

        /// <summary>
        /// J11: Hold average adds a frozen copy of the average trace to the plot and to the list of
        /// holds; Remove, given that list as the view passes it, takes the oldest hold off both.
        /// </summary>
        [Fact]
        public void SpectrumAnalyzerHoldsAndRemovesAverages()
        {
            var port = registerReceiver("RX4SPECTRUM");
            var spectrum = new SpectrumAnalyzer("RX4SPECTRUM");

            spectrum.HoldAvarage.Execute(null);
            spectrum.HoldAvarage.Execute(null);
            LineSeries first = spectrum.AvargeHolds[0];
            LineSeries second = spectrum.AvargeHolds[1];
            Assert.Equal("Hold", first.Title);
            Assert.Equal(6, spectrum.PlotModel.Series.Count);
            Assert.Contains(first, spectrum.PlotModel.Series);

            spectrum.Remove.Execute(spectrum.AvargeHolds);
            Assert.Equal(new[] { second }, spectrum.AvargeHolds);
            Assert.DoesNotContain(first, spectrum.PlotModel.Series);
            Assert.Contains(second, spectrum.PlotModel.Series);

            spectrum.Cleanup();
            unregisterReceiver(port);
        }
    }
}
