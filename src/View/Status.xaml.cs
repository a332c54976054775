using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Status view model.
    /// </summary>
    public partial class Status : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Status()
        {
            InitializeComponent();
        }
    }
}
