/*
 * Drives a spectrum plot for the transmitter registered under a port name. Each
 * SpectrumAnalyzerData event replaces the live series, updates the running minimum and maximum
 * series and widens the vertical axis to fit. It also redraws an area series holding the mean of
 * the frames stored in a queue created with capacity 50. Clearing only flags the next frame to
 * reseed min, max and axis range; the average queue is left as it is. Holds copy the current
 * average into extra line series that live in both PlotModel and AvargeHolds, and Remove takes
 * them out of both.
 */
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Ioc;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Windows.Input;
using System.Collections.ObjectModel;
using DalteNo.Model;
using DalteNo.Model.Hardware;
using System.Windows.Media.Imaging;
using System.Windows;

namespace DalteNo.ViewModel
{
    public class TXSpectrumAnalyzer : ViewModelBase
    {
        #region

        /// <summary>
        /// Each entry is one frame's point list; the average at index i is taken across all stored
        /// entries.
        /// </summary>
        FixedSizedQueue<List<DataPoint>> averageDataPoints;
        private string portName;
        public PlotModel PlotModel { get; set; }
        public ObservableCollection<LineSeries> AvargeHolds { get; set; }

        #endregion

        public TXSpectrumAnalyzer(String portName)
        {
            this.portName = portName;

            PlotModel = new PlotModel();

            // The Minimum of 999 above the Maximum of -999 acts as a sentinel pair: the first real
            // value compared in the update loop replaces each bound.
            PlotModel.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Left,
                Minimum = 999,
                Maximum = -999,

                MajorGridlineStyle = LineStyle.Solid,
                MinorGridlineStyle = LineStyle.LongDash
            });

            PlotModel.Axes.Add(new LinearAxis
            {
                Position = AxisPosition.Bottom,
                MajorGridlineStyle = LineStyle.Solid
            });

            // Series positions matter: the update code reads index 0 as live data, 1 as Min, 2 as
            // Max and 3 as Average, and holds are appended after them.
            PlotModel.Series.Add(new LineSeries
            {
                LineStyle = LineStyle.Solid,
                Title = "Live data"
            });

            PlotModel.Series.Add(new LineSeries
            {
                LineStyle = LineStyle.Solid,
                Title = "Min"
            });

            PlotModel.Series.Add(new LineSeries
            {
                LineStyle = LineStyle.Solid,
                Title = "Max"
            });

            PlotModel.Series.Add(new AreaSeries
            {
                LineStyle = LineStyle.Solid,
                Title = "Average"
            });

            // This subscription is undone in Cleanup through the same key.
            TX usb = SimpleIoc.Default.GetInstance<TX>(this.portName);
            usb.SpectrumAnalyzerData += SpectrumAnalyzerDataUpdate;

            averageDataPoints = new FixedSizedQueue<List<DataPoint>>(50);
            AvargeHolds = new ObservableCollection<LineSeries>();
        }

        /// <summary>
        /// True before the first frame and again after ClearSpectrumData; while true, the next
        /// frame takes the seeding branch.
        /// </summary>
        bool resetMinMax = true;
        private void SpectrumAnalyzerDataUpdate(object sender, int[] data)
        {
            // Added to every raw sample before plotting; for example, a raw 50 is drawn at -180.
            int offset = -230;

            // Each int passes through its string form to a double; the numeric value stays the
            // same.
            double[] convertedData = data.Select(c => Convert.ToDouble(c.ToString())).ToArray();

            LineSeries dataSeries = (LineSeries)PlotModel.Series[0];
            dataSeries.Points.Clear();

            List<DataPoint> dataPoints = new List<DataPoint>();
            // X positions start at 427 and step by 0.1 per sample, so index 10 is drawn at 428.0.
            // The loop stops before the last element of data.
            for (int i = 0; i < convertedData.Length - 1; ++i)
            {
                dataPoints.Add(new DataPoint(427d + (i) * 0.1, convertedData[i] + offset));
            }

            dataSeries.Points.AddRange(dataPoints);

            // The same list object is both shown as live data and queued for the average.
            averageDataPoints.Enqueue(dataPoints);

            // Seeding copies the frame into Min and Max so later frames have a point at every
            // index to compare against. It also restores the axis sentinels so the following frame
            // sets the range afresh.
            if (resetMinMax)
            {
                resetMinMax = false;
                LineSeries minSeries = (LineSeries)PlotModel.Series[1];
                LineSeries maxSeries = (LineSeries)PlotModel.Series[2];

                minSeries.Points.Clear();
                maxSeries.Points.Clear();
                for (int i = 0; i < convertedData.Length - 1; ++i)
                {
                    minSeries.Points.Add(new DataPoint(427d + (i) * 0.1, convertedData[i] + offset));
                    maxSeries.Points.Add(new DataPoint(427d + (i) * 0.1, convertedData[i] + offset));
                }

                PlotModel.Axes[0].Maximum = -999;
                PlotModel.Axes[0].Minimum = 999;

            }
            else
            {
                LineSeries minSeries = (LineSeries)PlotModel.Series[1];
                LineSeries maxSeries = (LineSeries)PlotModel.Series[2];
                // Indexes Points[i] directly, so it expects each frame to have no more samples
                // than the seeding frame.
                for (int i = 0; i < convertedData.Length - 1; ++i)
                {
                    if (minSeries.Points[i].Y > convertedData[i] + offset)
                    {
                        minSeries.Points[i] = new DataPoint(427d + (i) * 0.1, convertedData[i] + offset);
                    }
                    if (maxSeries.Points[i].Y < convertedData[i] + offset)
                    {
                        maxSeries.Points[i] = new DataPoint(427d + (i) * 0.1, convertedData[i] + offset);
                    }
                    if (convertedData[i] + offset > PlotModel.Axes[0].Maximum)
                    {
                        // Adds margins to the axis: a peak of -180 sets Maximum to -179, and a low
                        // of -200 sets Minimum to -202. The range only grows until the next reset.
                        PlotModel.Axes[0].Maximum = convertedData[i] + offset + 1;
                    }
                    if (convertedData[i] + offset < PlotModel.Axes[0].Minimum)
                    {
                        PlotModel.Axes[0].Minimum = convertedData[i] + offset - 2;
                    }
                }
            }

            AreaSeries averageSeries = (AreaSeries)PlotModel.Series[3];
            averageSeries.Points.Clear();
            averageSeries.Points2.Clear();

            for (int i = 0; i < convertedData.Length - 1; ++i)
            {
                // Mean over the queued frames: two frames with Y values of -100 and -110 at index
                // i give -105. This requires every queued frame to have at least i+1 points.
                averageSeries.Points.Add(new DataPoint(427d + (i) * 0.1, (averageDataPoints.Sum(item => item[i].Y) / averageDataPoints.Count)));

                // Points2 is the lower edge of the fill, held at -300 so the shaded area runs from
                // the average line down.
                averageSeries.Points2.Add(new DataPoint(427d + (i) * 0.1, -300));
            }

            // Passing true makes OxyPlot refresh from the changed point data.
            PlotModel.InvalidatePlot(true);
        }

        #region bindings
        private ICommand _startSpectrumAnalyzer;
        public ICommand StartSpectrumAnalyzer
        {
            get
            {
                return _startSpectrumAnalyzer ?? (_startSpectrumAnalyzer = new CommandHandler(() =>
                {
                    startSpectrumAnalyzer();
                }, true));
            }
        }

        private ICommand _stopSpectrumAnalyzer;
        public ICommand StopSpectrumAnalyzer
        {
            get
            {
                return _stopSpectrumAnalyzer ?? (_stopSpectrumAnalyzer = new CommandHandler(() =>
                {
                    stopSpectrumAnalyzer();
                }, true));
            }
        }

        private ICommand _ClearSpectrumData;
        public ICommand ClearSpectrumData
        {
            get
            {
                return _ClearSpectrumData ?? (_ClearSpectrumData = new CommandHandler(() =>
                {
                    clearSpectrumData();
                }, true));
            }
        }

        private ICommand _CopyToClipboard;
        public ICommand CopyToClipboard
        {
            get
            {
                return _CopyToClipboard ?? (_CopyToClipboard = new CommandHandler(() =>
                {
                    copyToClipboard();
                }, true));
            }
        }


        private ICommand _HoldAvarage;
        public ICommand HoldAvarage
        {
            get
            {
                return _HoldAvarage ?? (_HoldAvarage = new CommandHandler(() =>
                {
                    holdAvarage();
                }, true));

            }
        }

        private ICommand _Remove;
        public ICommand Remove
        {
            get
            {
                // Uses the parameter-taking handler, so the command parameter from the binding
                // reaches remove.
                return _Remove ?? (_Remove = new CommandHandlerWithParameter((v) =>
                {
                    remove(v);
                }, true));
            }
        }

        private void remove(object v)
        {
            // Casts the argument to ObservableCollection<LineSeries> and removes its first
            // element. That element must be the same instance holdAvarage added, or neither
            // removal finds it.
            PlotModel.Series.Remove(((ObservableCollection<LineSeries>)v)[0]);

            AvargeHolds.Remove(((ObservableCollection<LineSeries>)v)[0]);
        }
        #endregion

        private void startSpectrumAnalyzer()
        {
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.startSpectrumAnalyzer(); 
        }

        private void stopSpectrumAnalyzer()
        {
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.stopSpectrumAnalyzer();
        }

        private void clearSpectrumData()
        {
            // Only sets the flag; min, max and axis range are rebuilt when the next frame arrives.
            resetMinMax = true;
        }

        private void copyToClipboard()
        {
            // Renders the plot at 800 by 400 pixels on a white background and places the resulting
            // bitmap on the clipboard.
            OxyPlot.Wpf.PngExporter png = new OxyPlot.Wpf.PngExporter();
            png.Width = 800;
            png.Height = 400;
            png.Background = OxyColors.White;
            BitmapSource bs = png.ExportToBitmap(PlotModel);
            Clipboard.SetImage(bs);
        }

        private void holdAvarage()
        {
            LineSeries lineSeries = new LineSeries
            {
                LineStyle = LineStyle.Solid,
                Title = "Hold"
            };

            // Copies each point so the hold stays fixed when the next frame clears and refills the
            // average series.
            foreach (DataPoint d in ((AreaSeries)PlotModel.Series[3]).Points)
            {
                lineSeries.Points.Add(new DataPoint(d.X, d.Y));
            }

            AvargeHolds.Add(lineSeries);
            PlotModel.Series.Add(lineSeries);
        }

        /// <summary>
        /// Unregisters all events.
        /// </summary>
        public override void Cleanup()
        {
            // Detaches the frame handler attached in the constructor, using the same keyed
            // instance.
            TX usb = SimpleIoc.Default.GetInstance<TX>(portName);
            usb.SpectrumAnalyzerData -= SpectrumAnalyzerDataUpdate;

            base.Cleanup();
        }
        /// <summary>
        /// Constant string that hides the Name field of ViewModelBase.
        /// </summary>
        public string Name
        {
            get
            {
                return "Spectrumanalyzer";
            }
        }
    }
}
