/*
 * Window that shows a named image resource; its button closes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DalteNo.Other
{
    public partial class ImageBox : Window
    {
        public ImageBox(string imageName)
        {
            InitializeComponent();
            // The path is relative, so imageName must name a file under Style/Resource, one level
            // above this folder.
            photo.Source = new BitmapImage(new Uri("../Style/Resource/" + imageName, UriKind.Relative));
        }

        private void button_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
