using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Settings view model.
    /// </summary>
    public partial class Settings : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Settings()
        {
            InitializeComponent();
        }
    }
}
