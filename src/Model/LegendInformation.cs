/*
 * Legend entry that shows or hides one plot series and asks the plot to redraw through a callback
 * given at construction.
 */
using OxyPlot.Series;
using System;

namespace DalteNo.Model
{
    public class LegendInformation
    {
        bool display;
        Action<bool> invalidatePlot;

        public string Name { get; set; }
        public bool Display
        {
            get => display;
            set
            {
                // Setting the same value does nothing, and display starts as false, so the first
                // false set leaves the series and plot untouched.
                if (value != display)
                {
                    display = value;

                    if (!value)
                    {
                        // Serie must already be assigned here, since the setter uses it without a
                        // null check.
                        Serie.IsVisible = false;
                    }
                    else
                    {
                        Serie.IsVisible = true;
                    }
                    // The callback runs only after the visibility change, so the redraw sees the
                    // new state.
                    invalidatePlot(true);
                }
            }
        }
        public LineSeries Serie { get; set; }

        public LegendInformation(Action<bool> invalidatePlot)
        {
            this.invalidatePlot = invalidatePlot;
        }
    }
}
