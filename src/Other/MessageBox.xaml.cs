/*
 * Window that shows a message text; its button closes only this window.
 */
using System.Windows;
using System.Windows.Controls;

namespace DalteNo.Other
{
    public partial class MessageBox : Window
    {
        public MessageBox(string message)
        {
            InitializeComponent();
            textBlock.Text = message;
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
