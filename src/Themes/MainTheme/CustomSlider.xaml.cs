/*
 * UserControl that adds a plain, non-dependency Label string property.
 */
using System.Windows.Controls;

namespace DalteNo.Themes.MainTheme
{
    public class CustomSlider : UserControl
    {
        public string Label { get; set; }
    }
}
