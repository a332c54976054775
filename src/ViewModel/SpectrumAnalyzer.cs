/*
 * Turns spectrum frames from the receiver on one port into a live plot with running minimum,
 * maximum and average traces, plus held snapshots of the average. The constructor builds the plot
 * and subscribes SpectrumAnalyzerDataUpdate to the IRX registered in SimpleIoc under the port
 * name. Each frame replaces the live trace, updates min/max and the Y range, is queued, and the
 * average is then recomputed. Commands start or stop the device scan, reset min/max, copy the plot
 * as an image, and add or remove hold traces. Cleanup detaches from the same IRX.
 */
using DalteNo.Model;
using DalteNo.Model.Hardware;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    public class SpectrumAnalyzer : ViewModelBase
    {
        private string portName;
        /// <summary>
        /// Recent frames kept for averaging, created with a size of 50; the average divides by the
        /// current Count, so it also works while fewer frames are stored.
        /// </summary>
        private FixedSizedQueue<List<DataPoint>> averageDataPoints;
        public PlotModel PlotModel { get; set; }
        /// <summary>
        /// Hold traces, each also appended to PlotModel.Series after the four fixed series, so
        /// fixed indices 0 to 3 stay valid.
        /// </summary>
        public ObservableCollection<LineSeries> AvargeHolds { get; set; }
        public SpectrumAnalyzer(string portName)
        {
            this.portName = portName;

            PlotModel = new PlotModel();
            // Left axis
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Left,Minimum=999, Maximum = -999, MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.LongDash });
            // Bottom axis
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorGridlineStyle = LineStyle.Solid});

            // Series order matters: the update code reads index 0 as live, 1 as min, 2 as max and
            // 3 as the average area.
            PlotModel.Series.Add(new LineSeries { LineStyle = LineStyle.Solid, Title = "Live data" });
            PlotModel.Series.Add(new LineSeries { LineStyle = LineStyle.Solid, Title = "Min" });
            PlotModel.Series.Add(new LineSeries { LineStyle = LineStyle.Solid, Title = "Max" });

            // Avarge area series
            PlotModel.Series.Add(new AreaSeries { LineStyle = LineStyle.Solid, Title = "Average" });
            // Register event when data on spectrum analyzer is received
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(this.portName);
            rx.SpectrumAnalyzerData += SpectrumAnalyzerDataUpdate;

            averageDataPoints = new FixedSizedQueue<List<DataPoint>>(50);

            AvargeHolds = new ObservableCollection<LineSeries>();

        }


        private void SpectrumAnalyzerDataUpdate(object sender, int[] data)
        {
            int offset = -230;
            // Each sample becomes a double of the same value.
            double[] convertedData = data.Select(c => Convert.ToDouble(c.ToString())).ToArray();

            var dataSeries = (LineSeries)PlotModel.Series[0];
            dataSeries.Points.Clear();
            List<DataPoint> dataPoints = new List<DataPoint>();
            // Plots indices 0 to Length-2, placing sample i at X = 427.0 + i*0.1 and Y = value -
            // 230. With 5 samples the points sit at 427.0 to 427.3, and a sample of 150 plots at
            // -80.
            for (int i = 0; i < convertedData.Length - 1; i++)
            {
                dataPoints.Add(new DataPoint(427.0 +( (i * 0.1)), convertedData[i] + offset));
            }
            dataSeries.Points.AddRange(dataPoints);

            

            // Queues the already offset points, so the average is computed over shifted Y values.
            averageDataPoints.Enqueue(dataPoints);

            // True at creation and after ClearSpectrumData. Min and max both restart from this
            // frame, and the Y axis is set back to the inverted 999/-999 pair so the next frame's
            // comparisons pull it onto the data.
            if (resetMinMax)
            {
                resetMinMax = false;
                var dataSeriesMin = (LineSeries)PlotModel.Series[1];
                var dataSeriesMax = (LineSeries)PlotModel.Series[2];

                dataSeriesMin.Points.Clear();
                dataSeriesMax.Points.Clear();

                for (int i = 0; i < convertedData.Length - 1; i++)
                {
                    dataSeriesMin.Points.Add(new DataPoint(427.0 + ((i * 0.1)), convertedData[i] + offset));
                    dataSeriesMax.Points.Add(new DataPoint(427.0 + ((i * 0.1)), convertedData[i] + offset));
                }

                PlotModel.Axes[0].Maximum = -999;
                PlotModel.Axes[0].Minimum = 999;
            }
            else
            {
                // Keeps a running extreme for each index. Indexing the min/max points by i needs
                // this frame to be no longer than the frame that last reset them.
                var dataSeriesMin = (LineSeries)PlotModel.Series[1];
                var dataSeriesMax = (LineSeries)PlotModel.Series[2];

                for (int i = 0; i < convertedData.Length - 1; i++)
                {
                    if (dataSeriesMin.Points[i].Y > convertedData[i] + offset)
                    {
                        dataSeriesMin.Points[i] = new DataPoint(427.0 + ((i * 0.1)), convertedData[i] + offset);
                    }
                    if (dataSeriesMax.Points[i].Y < convertedData[i] + offset)
                    {
                        dataSeriesMax.Points[i] = new DataPoint(427.0 + ((i * 0.1)), convertedData[i] + offset);
                    }

                    // The axis range only widens, with margins: a value of -60 above a Maximum of
                    // -70 sets Maximum to -59, and a value of -110 below a Minimum of -100 sets
                    // Minimum to -112.
                    if (convertedData[i] + offset > PlotModel.Axes[0].Maximum)
                    {
                        PlotModel.Axes[0].Maximum = convertedData[i] + offset + 1;
                    }
                    if (convertedData[i] + offset < PlotModel.Axes[0].Minimum)
                    {
                        PlotModel.Axes[0].Minimum = convertedData[i] + offset - 2;
                    }


                }
            }



            ((AreaSeries)PlotModel.Series[3]).Points.Clear();
            ((AreaSeries)PlotModel.Series[3]).Points2.Clear();
            // The upper edge at each index is the mean of that index over all queued frames, so
            // -80 and -90 give -85. The lower edge is fixed at -300, so the area fills down from
            // the average. Every queued frame must have at least as many points as this one.
            for (int i = 0; i < convertedData.Length - 1; i++)
            {
                ((AreaSeries)PlotModel.Series[3]).Points.Add(new DataPoint(427.0 + ((i * 0.1)), averageDataPoints.Sum(item => item[i].Y) / averageDataPoints.Count));
                ((AreaSeries)PlotModel.Series[3]).Points2.Add(new DataPoint(427.0 + ((i * 0.1)), -300));
            }
            PlotModel.InvalidatePlot(true);
            
        }



        public override void Cleanup()
        {
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
            rx.SpectrumAnalyzerData -= SpectrumAnalyzerDataUpdate;
            base.Cleanup();
        }


        private ICommand _startSpectrumAnalyzer;
        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public ICommand StartSpectrumAnalyzer
        {
            get
            {
                if (_startSpectrumAnalyzer == null)
                {
                    _startSpectrumAnalyzer = new CommandHandler(() => startSpectrumAnalyzer(), true);
                }
                return _startSpectrumAnalyzer;
            }
        }


        private ICommand _stopSpectrumAnalyzer;
        public ICommand StopSpectrumAnalyzer
        {
            get
            {
                if (_stopSpectrumAnalyzer == null)
                {
                    _stopSpectrumAnalyzer = new CommandHandler(() => stopSpectrumAnalyzer(), true);
                }
                return _stopSpectrumAnalyzer;
            }
        }


        private ICommand _ClearSpectrumData;
        public ICommand ClearSpectrumData
        {
            get
            {
                if (_ClearSpectrumData == null)
                {
                    _ClearSpectrumData = new CommandHandler(() => clearSpectrumData(), true);
                }
                return _ClearSpectrumData;
            }
        }

        private ICommand _CopyToClipboard;
        public ICommand CopyToClipboard
        {
            get
            {
                if (_CopyToClipboard == null)
                {
                    _CopyToClipboard = new CommandHandler(() => copyToClipboard(), true);
                }
                return _CopyToClipboard;
            }
        }


        private ICommand _HoldAvarage;
        public ICommand HoldAvarage
        {
            get
            {
                if (_HoldAvarage == null)
                {
                    _HoldAvarage = new CommandHandler(() => holdAvarage(), true);
                }
                return _HoldAvarage;
            }
        }

        private ICommand _Remove;
        public ICommand Remove
        {
            get
            {
                if (_Remove == null)
                {
                    _Remove = new CommandHandlerWithParameter((v) => remove(v), true);
                }
                return _Remove;
            }
        }

        /// <summary>
        /// Expects the command parameter to be an ObservableCollection&lt;LineSeries&gt; and
        /// removes its first element from both the plot and AvargeHolds; any other parameter type
        /// fails the cast.
        /// </summary>
        private void remove(object v)
        {
            PlotModel.Series.Remove(((ObservableCollection<LineSeries>)v)[0]);
            AvargeHolds.Remove(((ObservableCollection<LineSeries>)v)[0]);
        }

        private void startSpectrumAnalyzer()
        {
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
            rx.startSpectrumAnalyzer();
        }

        private void stopSpectrumAnalyzer()
        {
            IRX rx = SimpleIoc.Default.GetInstance<IRX>(portName);
            rx.stopSpectrumAnalyzer();
        }

        private bool resetMinMax = true;

        /// <summary>
        /// Only sets the flag; the reset itself happens when the next frame arrives.
        /// </summary>
        private void clearSpectrumData()
        {
            resetMinMax = true;
        }


        private void copyToClipboard()
        {
            // Renders the current PlotModel at 800 by 400 on a white background and puts the
            // bitmap on the clipboard.
            var pngExporter = new OxyPlot.Wpf.PngExporter { Width = 800, Height = 400, Background = OxyColors.White };


            var bitmapSource = pngExporter.ExportToBitmap(PlotModel);
            Clipboard.SetImage(bitmapSource);
        }

        private void holdAvarage()
        {
            // Copies the average's upper points into a new series, so the hold stays fixed while
            // the average keeps changing.
            LineSeries lineSeries = new LineSeries { LineStyle = LineStyle.Solid, Title = "Hold" };
            foreach (var item in ((AreaSeries)PlotModel.Series[3]).Points)
            {
                lineSeries.Points.Add(new DataPoint(item.X, item.Y));
            }
            AvargeHolds.Add(lineSeries);
            PlotModel.Series.Add(lineSeries);
        }

        public string Name
        {
            get { return "Spectrum analyzer"; }
        }
        
    }
}
