using System.Windows;
using System.Windows.Controls;

namespace DalteNo.View
{
    /// <summary>
    /// Logika interakcji dla klasy Rf.xaml
    /// </summary>
    public partial class Rf : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// The layout and bindings come from the XAML, which the constructor loads.
        /// </summary>
        public Rf()
        {
            InitializeComponent();
        }
    }
}
