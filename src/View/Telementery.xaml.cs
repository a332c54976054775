using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for Telementery.xaml: the page that shows the Telementery view model.
    /// </summary>
    public partial class Telementery : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Telementery()
        {
            InitializeComponent();
        }
    }
}
