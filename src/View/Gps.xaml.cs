using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Gps view model.
    /// </summary>
    public partial class Gps : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Gps()
        {
            InitializeComponent();
        }
    }
}
