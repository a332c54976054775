using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Stabilization view model.
    /// </summary>
    public partial class Stabilization : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Stabilization()
        {
            InitializeComponent();
        }
    }
}
