using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Logika interakcji dla klasy Power.xaml
    /// </summary>
    public partial class Power : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Power()
        {
            InitializeComponent();
        }
    }
}
