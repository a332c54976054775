using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for TXGeneral.xaml: the page that shows the TXGeneral view model.
    /// </summary>
    public partial class TXGeneral : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public TXGeneral()
        {
            InitializeComponent();
        }
    }
}
