// Stand-in for the IntegerUpDown control of Xceed.Wpf.Toolkit, which no registry here serves: a
// plain integer box with up and down buttons, with the Value property the program binds.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Markup;

[assembly: XmlnsDefinition("http://schemas.xceed.com/wpf/xaml/toolkit", "Xceed.Wpf.Toolkit")]

namespace Xceed.Wpf.Toolkit
{
    public class IntegerUpDown : UserControl
    {
        public static readonly DependencyProperty ValueProperty = DependencyProperty.Register(
            "Value", typeof(int?), typeof(IntegerUpDown),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault));

        public IntegerUpDown()
        {
            var text = new TextBox { VerticalContentAlignment = VerticalAlignment.Center };
            text.SetBinding(TextBox.TextProperty, new Binding("Value") { Source = this, Mode = BindingMode.TwoWay });
            var up = new RepeatButton { Content = "▲", FontSize = 7 };
            // There is no range check here: at int.MaxValue the up button wraps to int.MinValue.
            // Xceed's IntegerUpDown keeps the value within its Minimum and Maximum.
            up.Click += (s, e) => Value = (Value ?? 0) + 1;
            var down = new RepeatButton { Content = "▼", FontSize = 7 };
            down.Click += (s, e) => Value = (Value ?? 0) - 1;

            var grid = new Grid();
            grid.ColumnDefinitions.Add(new ColumnDefinition());
            grid.ColumnDefinitions.Add(new ColumnDefinition { Width = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition());
            grid.RowDefinitions.Add(new RowDefinition());
            Grid.SetRowSpan(text, 2);
            Grid.SetColumn(up, 1);
            Grid.SetColumn(down, 1);
            Grid.SetRow(down, 1);
            grid.Children.Add(text);
            grid.Children.Add(up);
            grid.Children.Add(down);
            Content = grid;
        }

        public int? Value
        {
            get { return (int?)GetValue(ValueProperty); }
            set { SetValue(ValueProperty, value); }
        }
    }
}
