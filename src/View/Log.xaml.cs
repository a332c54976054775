/*
 * Code-behind for a user control whose button opens a save-file dialog and writes the chosen path
 * to the console only when the dialog returns true.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Microsoft.Win32;


namespace DalteNo.View
{
    /// <summary>
    /// Logika interakcji dla klasy Log.xaml
    /// </summary>
    public partial class Log : UserControl
    {
        public Log()
        {
            InitializeComponent();
        }

        private void Button_Click(object sender, RoutedEventArgs e)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            // ShowDialog returns a nullable bool, so comparing with true treats both false and
            // null as no choice.
            if (saveFileDialog.ShowDialog() == true)
            {
                Console.WriteLine(saveFileDialog.FileName);
            }
        }
    }
}
