using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy Presets.xaml
    /// </summary>
    public partial class Presets : UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Presets()
        {
            InitializeComponent();
        }
    }
}
