using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the Update view model.
    /// </summary>
    public partial class Update : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Update()
        {
            InitializeComponent();
        }
    }
}
