using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the LandingPage view model.
    /// </summary>
    public partial class LandingPage : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public LandingPage()
        {
            InitializeComponent();
        }
    }
}
