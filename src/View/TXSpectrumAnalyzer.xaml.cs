using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for TXSpectrumAnalyzer.xaml: the page that shows the TXSpectrumAnalyzer view model.
    /// </summary>
    public partial class TXSpectrumAnalyzer : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public TXSpectrumAnalyzer()
        {
            InitializeComponent();
        }
    }
}
