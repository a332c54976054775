using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the SetHardwareId view model.
    /// </summary>
    public partial class SetHardwareId : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public SetHardwareId()
        {
            InitializeComponent();
        }
    }
}
