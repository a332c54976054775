using System.Windows;

namespace DalteNo
{
    /// <summary>
    /// One tab per connected device, and the Home tab; the tabs come from MainViewModel.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }
    }
}
