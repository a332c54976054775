/*
 * Loads a CSV log chosen by the user and plots it. Each header becomes a line series with a
 * matching legend entry. Each record adds one point per numeric field, using the record's 1-based
 * position as x. The plot model and legend list are created once and refilled on every load, which
 * the LoadFile command starts.
 */
using DalteNo.Model;
using GalaSoft.MvvmLight;
using LumenWorks.Framework.IO.Csv;
using Microsoft.Win32;
using OxyPlot;
using OxyPlot.Axes;
using OxyPlot.Series;
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.IO;
using System.Windows.Input;

namespace DalteNo.ViewModel
{
    class LogViewer : ViewModelBase
    {
        public PlotModel PlotModel { get; set; }

        private ICommand _LoadFile;

        public ObservableCollection<LegendInformation> Legends { get; set; }

        public LogViewer()
        {
            Legends = new ObservableCollection<LegendInformation>();

            PlotModel = new PlotModel { Title = "Example 1" };
            // Two linear axes: values on the left and record position along the bottom.
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Left, MajorGridlineStyle = LineStyle.Solid, MinorGridlineStyle = LineStyle.LongDash });
            PlotModel.Axes.Add(new LinearAxis { Position = AxisPosition.Bottom, MajorGridlineStyle = LineStyle.Solid });
        }
                
        private void readFile()
        {
            // The user picks the CSV log, as the Log page saves it; cancel reads nothing. A new
            // file replaces the series and legends of the one shown before.
            var openDialog = new OpenFileDialog { DefaultExt = ".csv", Filter = "MicroRx logs (.csv)|*.csv" };
            if (openDialog.ShowDialog() != true)
            {
                return;
            }
            PlotModel.Series.Clear();
            Legends.Clear();
            // The true argument makes the first row the headers, which supply the column names and
            // the field count.
            using (CsvReader csvReader = new CsvReader(new StreamReader(openDialog.FileName), true))
            {
                // A short row yields null for its missing fields. The loop below turns those into
                // "0", so they are plotted as zero instead of being skipped.
                csvReader.MissingFieldAction = MissingFieldAction.ReplaceByNull;

                int fieldCount = csvReader.FieldCount;
                string[] headers = csvReader.GetFieldHeaders();

                foreach (string value in headers)
                {
                    LineSeries Serie = new LineSeries
                    {
                        LineStyle = LineStyle.Solid,
                        Title = value
                    };
                    
                    PlotModel.Series.Add(Serie);
                    // Each legend entry gets the plot's InvalidatePlot method along with its
                    // series.
                    Legends.Add(new LegendInformation(PlotModel.InvalidatePlot) { Name = value, Serie = Serie, Display = true });
                }

                // Incremented before use, so the first record is plotted at x = 1.
                int i = 0;

                while (csvReader.ReadNextRecord())
                {
                    i++;
                    // Series j holds column j because the header loop added the series in that
                    // same order. A field that is no number gets no point.
                    for (int j = 0; j < fieldCount; j++)
                    {
                        string value = csvReader[j] == null ? "0" : csvReader[j];
                        double realValue;
                        // Parsing ignores the system culture: "1,234.5" reads as 1234.5 and "3.7"
                        // as 3.7. Text such as "n/a" fails and adds no point for that column.
                        if (double.TryParse(value, NumberStyles.Float | NumberStyles.AllowThousands, CultureInfo.InvariantCulture, out realValue))
                        {
                            ((LineSeries)PlotModel.Series[j]).Points.Add(new DataPoint(i, realValue));
                        }
                    }
                }

                // Redraws once after all points are added. The true argument makes OxyPlot update
                // from the series data rather than only repaint.
                PlotModel.InvalidatePlot(true);
            }
        }

        public ICommand LoadFile
        {
            get
            {
                return _LoadFile ?? (_LoadFile = new CommandHandler(() => readFile(), true));
            }
        }
        

        public string Name
        {
            get { return "Log viewer"; }
        }
    }
}
