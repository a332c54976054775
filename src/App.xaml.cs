using System.Windows;

namespace DalteNo
{
    /// <summary>
    /// The program: App.xaml holds the view model locator and the page templates, and opens the
    /// main window.
    /// </summary>
    public partial class App : Application
    {
    }
}
