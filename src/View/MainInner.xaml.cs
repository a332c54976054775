using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the MainInner view model.
    /// </summary>
    public partial class MainInner : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public MainInner()
        {
            InitializeComponent();
        }
    }
}
