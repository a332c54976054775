/*
 * Plots a rolling history of signal strength and voltage for one serial-attached device. The
 * constructor builds a plot with two Y axes and reads the port name and hardware ID. It then
 * attaches updateRSSI to the RSSI event of the RX or TX object registered in SimpleIoc under that
 * port name, and each event appends one point to each series. Cleanup repeats the same RX/TX
 * choice to detach the handler, so that object must still be resolvable when it runs.
 */
using DalteNo.Model;
using DalteNo.Model.EventArgs;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight.Ioc;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System.Windows;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class RSSI : ViewModelBase
    {
        private string portName;
        
        public PlotModel PlotModel { get; set; }

        private int hardwareId;
        public RSSI(CustomSerialPort serialPort)
        {
            portName = serialPort.getPortName();
            PlotModel = new PlotModel();

            // Left axis
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Left, Minimum = 0, Maximum = 100, Title = "RSSI (%)", Key = "FirstYAxe", MajorGridlineStyle = LineStyle.Solid });
            // The Key values tie each series below to its own Y axis, and voltage gets its own 3
            // to 10 range on the right.
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Right, Minimum = 3, Maximum = 10, Title = "Voltage", Key = "SecondYAxe", MajorGridlineStyle = LineStyle.Solid  });
            PlotModel.Axes.Add(new TimeSpanAxis { Position = AxisPosition.Bottom, MajorGridlineStyle = LineStyle.Solid });

            PlotModel.Series.Add(new LineSeries { LineStyle = LineStyle.Solid, Title = "RSSI", YAxisKey = "FirstYAxe" });
            PlotModel.Series.Add(new LineSeries { LineStyle = LineStyle.Solid, Title = "Voltage", YAxisKey = "SecondYAxe" });

            hardwareId = serialPort.getHardwareID();
            // A hardware ID that matches neither check leaves the view with no subscription, so
            // the plot stays empty.
            if(GlobalVariables.IsRX(hardwareId))
            {
                IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
                rx.RSSI += updateRSSI;
            }
            else if(GlobalVariables.IsTX(hardwareId))
            {
                TX tx = SimpleIoc.Default.GetInstance<TX>(portName);
                tx.RSSI += updateRSSI;
            }

        }

        private void updateRSSI(object sender, RSSIEventArg rssi)
        {
            var rssiSeries = (LineSeries)PlotModel.Series[0];
            var voltageSeries = (LineSeries)PlotModel.Series[1];
            // X is one past the last RSSI point's X, not the point count, so it keeps growing
            // after old points are dropped: if the window's last X is 450, the next point gets
            // 451.
            var x = rssiSeries.Points.Count > 0 ? rssiSeries.Points[rssiSeries.Points.Count - 1].X + 1 : 0;
            // Both series are trimmed together so they keep the same length, at most 200 points
            // each.
            if (rssiSeries.Points.Count >= 200)
            {
                rssiSeries.Points.RemoveAt(0);
                voltageSeries.Points.RemoveAt(0);
            }
            // Raw values are scaled before plotting: a signalStrength of 200 plots at 78, and a
            // voltage of 208 plots at 8.0.
            rssiSeries.Points.Add(new OxyPlot.DataPoint(x, rssi.signalStrength * 0.39));
            voltageSeries.Points.Add(new OxyPlot.DataPoint(x, rssi.voltage / 26.0));

            PlotModel.InvalidatePlot(true);
        }


        public override void Cleanup()
        {
            if (GlobalVariables.IsRX(hardwareId))
            {
                IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
                rx.RSSI -= updateRSSI;
            }
            else if (GlobalVariables.IsTX(hardwareId))
            {
                TX tx = SimpleIoc.Default.GetInstance<TX>(portName);
                tx.RSSI -= updateRSSI;
            }
            base.Cleanup();
        }

        public string Name
        {
            get { return "RSSI"; }
        }

    }
}
