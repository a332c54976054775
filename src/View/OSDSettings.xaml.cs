using System.Text.RegularExpressions;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy osdsettings.xaml
    /// </summary>
    public partial class OSDSettings : UserControl
    {
        public OSDSettings()
        {
            InitializeComponent();
        }


        //
        //  KeyPress in OSD Settings Tab
        //
        private void ValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            // Typed text containing any character other than A-Z or a-z is cancelled, so only
            // Latin letters get through.
            var regex = new Regex("[^A-Za-z]+");
            e.Handled = regex.IsMatch(e.Text);
        }
    }
}
