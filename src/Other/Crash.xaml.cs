/*
 * Crash window whose button ends the whole application.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalteNo.Other
{
    public partial class Crash : Window
    {
        public Crash()
        {
            InitializeComponent();
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            // Exit code 0 ends the whole process, not just this window.
            System.Environment.Exit(0);
        }
    }
}
