using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy RadioModem.xaml
    /// </summary>
    public partial class RadioModem : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public RadioModem()
        {
            InitializeComponent();
        }
    }
}
