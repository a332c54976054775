using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Shows the ReceiverOutputs view model.
    /// </summary>
    public partial class ReceiverOutputs : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public ReceiverOutputs()
        {
            InitializeComponent();
        }
    }
}
