using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the RSSI view model.
    /// </summary>
    public partial class RSSI : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public RSSI()
        {
            InitializeComponent();
        }
    }
}
