using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Interaction logic for TXChannelMixing.xaml: the page that shows the TXChannelMixing view model.
    /// </summary>
    public partial class TXChannelMixing : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public TXChannelMixing()
        {
            InitializeComponent();
        }
    }
}
