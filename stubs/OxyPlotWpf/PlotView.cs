// Stand-in for OxyPlot.Wpf's PlotView, which no registry here serves for this OxyPlot version:
// shows a PlotModel. The drawing is handed on to OxyPlot.SkiaSharp, rendered to a picture at the
// control's size and drawn again whenever the model is invalidated or the control resized.
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using OxyPlot;

[assembly: XmlnsDefinition("http://oxyplot.org/wpf", "OxyPlot.Wpf")]

namespace OxyPlot.Wpf
{
    public class PlotView : UserControl, IPlotView
    {
        public static readonly DependencyProperty ModelProperty = DependencyProperty.Register(
            "Model", typeof(PlotModel), typeof(PlotView), new PropertyMetadata(null, (d, e) => ((PlotView)d).attach()));

        private readonly Image image = new Image { Stretch = System.Windows.Media.Stretch.None };
        private PlotModel attached;

        public PlotView()
        {
            Content = image;
            Loaded += (s, e) => attach();
            Unloaded += (s, e) => detach();
            SizeChanged += (s, e) => InvalidatePlot(false);
        }

        public PlotModel Model
        {
            get { return (PlotModel)GetValue(ModelProperty); }
            set { SetValue(ModelProperty, value); }
        }

        public Model ActualModel { get { return Model; } }

        PlotModel IPlotView.ActualModel { get { return Model; } }

        public IController ActualController { get { return null; } }

        public OxyRect ClientArea { get { return new OxyRect(0, 0, ActualWidth, ActualHeight); } }

        private void attach()
        {
            detach();
            if (Model != null && IsLoaded)
            {
                ((IPlotModel)Model).AttachPlotView(this);
                attached = Model;
                InvalidatePlot(true);
            }
        }

        private void detach()
        {
            if (attached != null)
            {
                ((IPlotModel)attached).AttachPlotView(null);
                attached = null;
            }
        }

        /// <summary>
        /// May be called from any thread: the drawing is done on the control's own.
        /// </summary>
        public void InvalidatePlot(bool updateData = true)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (attached != null && ActualWidth >= 1 && ActualHeight >= 1)
                {
                    lock (attached.SyncRoot)
                    {
                        image.Source = PngExporter.Render(attached, (int)ActualWidth, (int)ActualHeight);
                    }
                }
            }));
        }

        public void HideTracker() { }
        public void HideZoomRectangle() { }
        public void SetClipboardText(string text) { }
        public void SetCursorType(CursorType cursorType) { }
        public void ShowTracker(TrackerHitResult trackerHitResult) { }
        public void ShowZoomRectangle(OxyRect rectangle) { }
    }
}
