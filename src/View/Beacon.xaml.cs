using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Beacon view model.
    /// </summary>
    public partial class Beacon : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Beacon()
        {
            InitializeComponent();
        }
    }
}
