using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the InitiateUpdate view model.
    /// </summary>
    public partial class InitiateUpdate : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public InitiateUpdate()
        {
            InitializeComponent();
        }
    }
}
