using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for ExternalConnections.xaml: the page that shows the ExternalConnections view model.
    /// </summary>
    public partial class ExternalConnections : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public ExternalConnections()
        {
            InitializeComponent();
        }
    }
}
