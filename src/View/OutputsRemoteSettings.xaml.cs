using System;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Input;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy outputsremotesettings.xaml
    /// </summary>
    public partial class OutputsRemoteSettings : UserControl
    {
        public OutputsRemoteSettings()
        {
            InitializeComponent();
        }

        private void NumberValidationTextBox(object sender, TextCompositionEventArgs e)
        {
            try
            {
                // Comma is refused because parsing uses the invariant culture, where only '.'
                // separates decimals.
                if (e.Text == ",")
                {
                    e.Handled = true;
                    return;
                }
                double voltage;
                // Text that does not parse is refused, except a lone '.' that starts a value below
                // one.
                if (!double.TryParse(voltageAlarm.Text + e.Text, NumberStyles.Any, CultureInfo.InvariantCulture,
                    out voltage) && voltageAlarm.Text + e.Text != ".")
                {
                    e.Handled = true;
                    return;
                }
                // Value must be from 0 (so "0.5" can be typed) to 40: typing 5 after "4" gives 45,
                // which is refused.
                if (voltage < 0 || voltage > 40)
                {
                    e.Handled = true;
                    return;
                }

                // At most one decimal digit: "12.3" passes, "12.34" is refused.
                if ((voltageAlarm.Text + e.Text).Split('.').Count() == 2 &&
                    (voltageAlarm.Text + e.Text).Split('.')[1].Length > 1)
                {
                    e.Handled = true;
                }
            }
            catch (Exception exc)
            {
                if (exc is FormatException ||
                    exc is OverflowException)
                {
                    e.Handled = true;
                }
                else
                {
                    throw;
                }
            }
        }
    }
}
