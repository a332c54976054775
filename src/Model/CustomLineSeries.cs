/*
 * A LineSeries whose extra property turns the series' OxyPlot colour into a WPF brush.
 */
using OxyPlot.Series;
using System.Runtime.CompilerServices;
using System.Windows.Media;

namespace DalteNo.Model
{
    public class CustomLineSeries : LineSeries
    {
        public SolidColorBrush SystemColor
        {
            get
            {
                // The alpha of ActualColor is dropped, so the brush is always fully opaque, and a
                // new brush is built on every read.
                return new SolidColorBrush(System.Windows.Media.Color.FromRgb(ActualColor.R, ActualColor.G, ActualColor.B));
            }
        }
    }
}
