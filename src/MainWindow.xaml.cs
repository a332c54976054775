using System.Windows;
using System.Windows.Input;
using DalteNo.StyleableWindow;

namespace DalteNo
{
    /// <summary>
    /// One tab per connected device, and the Home tab; the tabs come from MainViewModel. The window
    /// draws its own title bar.
    /// </summary>
    public partial class MainWindow : Window
    {
        public MainWindow()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Shows the system menu at the screen point under the title bar's icon corner.
        /// </summary>
        private void SystemMenuArea_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            var area = (FrameworkElement)sender;
            SystemMenuManager.ShowMenu(this, area.PointToScreen(new Point(0, area.ActualHeight)));
        }
    }
}
