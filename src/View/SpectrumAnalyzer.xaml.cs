using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the SpectrumAnalyzer view model.
    /// </summary>
    public partial class SpectrumAnalyzer : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public SpectrumAnalyzer()
        {
            InitializeComponent();
        }
    }
}
