// Stand-in for OxyPlot.Wpf's PngExporter, which the served OxyPlot.Wpf no longer has in this form
// (Background was removed): the members the program calls. The drawing is handed on to
// OxyPlot.SkiaSharp.
using System.IO;
using System.Windows.Media.Imaging;
using OxyPlot;

namespace OxyPlot.Wpf
{
    public class PngExporter
    {
        public int Width { get; set; }
        public int Height { get; set; }
        public OxyColor Background { get; set; }

        /// <summary>
        /// Draws the model on the background colour and returns the picture as a bitmap.
        /// </summary>
        public BitmapSource ExportToBitmap(IPlotModel model)
        {
            var plotModel = (PlotModel)model;
            OxyColor background = plotModel.Background;
            plotModel.Background = Background;
            try
            {
                return Render(model, Width, Height);
            }
            finally
            {
                plotModel.Background = background;
            }
        }

        internal static BitmapSource Render(IPlotModel model, int width, int height)
        {
            using (var stream = new MemoryStream())
            {
                new SkiaSharp.PngExporter { Width = width, Height = height }.Export(model, stream);
                stream.Position = 0;
                var bitmap = new BitmapImage();
                bitmap.BeginInit();
                bitmap.CacheOption = BitmapCacheOption.OnLoad;
                bitmap.StreamSource = stream;
                bitmap.EndInit();
                bitmap.Freeze();
                return bitmap;
            }
        }
    }
}
