using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy LogViewer.xaml
    /// </summary>
    public partial class LogViewer : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public LogViewer()
        {
            InitializeComponent();
        }
    }
}
