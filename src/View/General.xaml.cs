using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the General view model.
    /// </summary>
    public partial class General : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public General()
        {
            InitializeComponent();
        }
    }
}
