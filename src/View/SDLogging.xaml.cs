using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for SDLogging.xaml: the page that shows the SDLogging view model.
    /// </summary>
    public partial class SDLogging : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public SDLogging()
        {
            InitializeComponent();
        }
    }
}
