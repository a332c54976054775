using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for Alarms.xaml: the page that shows the Alarms view model.
    /// </summary>
    public partial class Alarms : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Alarms()
        {
            InitializeComponent();
        }
    }
}
