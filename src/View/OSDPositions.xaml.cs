/*
 * Code-behind for a drag-and-drop editor that moves items between a list on the left and a cell
 * grid on the right, and binds a settings panel to the selected item. Both drag sources put the
 * same item into a DataObject under the "OSDInformation" format. Dropping onto the grid turns the
 * pointer position into whole cell indexes and makes the item visible. Dropping onto the list
 * collapses it. Choosing an item in the list, which the grid's mouse-down also does, runs
 * setBinding. setBinding points every editor at that item and moves a green glow from the
 * previously chosen element to the new one. The mouse-down handlers also toggle
 * myListBox.AllowDrop and build the cursor that the feedback handler shows.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Effects;
using DalteNo.Model;

namespace DalteNo.View
{
    /// <summary>
    ///     Logika interakcji dla klasy OSDPositions.xaml
    /// </summary>
    public partial class OSDPositions : UserControl
    {
        /// <summary>
        /// The item whose element last got the green marker; setBinding restores the black shadow
        /// on it before marking the next one, and it is null until the first selection.
        /// </summary>
        private OSDInformation previusOSDInformation;
        /// <summary>
        /// Built from the dragged element in PreviewElement_MouseDown and shown by
        /// PreviewElement_GiveFeedback; it is not cleared when a drag ends.
        /// </summary>
        private Cursor customCursor;


        public OSDPositions()
        {
            InitializeComponent();
        }

        //
        //  MouseDownEvent for left Table
        //
        private void ListBox_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A drag that starts in the list must not drop back onto the list; PreviewElement_MouseDown
            // turns dropping on again.
            myListBox.AllowDrop = false;
            try
            {
                // If the source is not a TextBlock, `as` gives null and reading DataContext
                // throws, which sends control to the catch to try a Border instead; if that fails
                // too, the click starts no drag.
                var textBlock = e.OriginalSource as TextBlock;
                var draggedItem = textBlock.DataContext;

                // The format name must match the one ListBox_Drop and Canvas_Drop pass to GetData.
                var dragDropObject = new DataObject("OSDInformation", draggedItem);
                // DoDragDrop blocks until the drop finishes; Copy is the only effect offered,
                // which is the case PreviewElement_GiveFeedback handles.
                DragDrop.DoDragDrop((DependencyObject) e.Source, dragDropObject, DragDropEffects.Copy);
            }
            catch
            {
                try
                {
                    var border = e.OriginalSource as Border;
                    var draggedItem = border.DataContext;

                    var dragDropObject = new DataObject("OSDInformation", draggedItem);
                    DragDrop.DoDragDrop((DependencyObject) e.Source, dragDropObject, DragDropEffects.Copy);
                }
                catch (Exception)
                {
                }
            }
        }

        //
        //  MouseDownEvent for right Table
        //

        [DllImport("User32.dll")]
        private static extern bool SetCursorPos(int X, int Y);

        private void PreviewElement_MouseDown(object sender, MouseButtonEventArgs e)
        {
            // Re-enables dropping on the list, so an item dragged from the grid can be dropped
            // there to collapse it.
            myListBox.AllowDrop = true;
            // An exact type match, so subclasses of Image or TextBlock and other elements start no
            // drag; if DataContext is not an OSDInformation, osdInformation is null and the Align
            // check throws.
            if (e.OriginalSource.GetType() == typeof(Image))
            {
                var osdInformation = ((Image) e.OriginalSource).DataContext as OSDInformation;

                var dragDropObject = new DataObject("OSDInformation", osdInformation);

                // Selecting the item raises myListBox_SelectionChanged, so the settings panel and
                // marker move to this item before the drag begins.
                myListBox.SelectedItem = osdInformation;

                // The comparison is case-sensitive; any Align other than exactly "Right" takes the
                // false branch.
                if (osdInformation.Align == "Right")
                {
                    customCursor = CursorHelper.CreateCursor(e.Source as UIElement, true);
                }
                else
                {
                    customCursor = CursorHelper.CreateCursor(e.Source as UIElement, false);
                }

                // Width is cast to int before the integer division, so the remainder is dropped: a
                // width of 730 over 30 columns gives a cellWidth of 24.
                var cellWidth = (int) myItemsControl.Width/GlobalVariables.GridWidthPal;
                var cellHeight = (int) myItemsControl.Height/GlobalVariables.GridHeightPal;

                // Moves the system pointer to the top-left corner of the item's cell in screen
                // coordinates, for example X = 3, cellWidth = 24 and a control left edge at 100
                // give 172, so the drag starts from the cell origin rather than the click point.
                SetCursorPos(osdInformation.X*cellWidth + (int) myItemsControl.PointToScreen(new Point(0, 0)).X,
                    osdInformation.Y*cellHeight + (int) myItemsControl.PointToScreen(new Point(0, 0)).Y);
                DragDrop.DoDragDrop((DependencyObject) e.Source, dragDropObject, DragDropEffects.Copy);
            }
            else if (e.OriginalSource.GetType() == typeof(TextBlock))
            {
                // Same steps as the Image branch, for an item shown as text.
                var osdInformation = ((TextBlock) e.OriginalSource).DataContext as OSDInformation;

                var dragDropObject = new DataObject("OSDInformation", osdInformation);

                myListBox.SelectedItem = osdInformation;


                if (osdInformation.Align == "Right")
                {
                    customCursor = CursorHelper.CreateCursor(e.Source as UIElement, true);
                }
                else
                {
                    customCursor = CursorHelper.CreateCursor(e.Source as UIElement, false);
                }
                var cellWidth = (int) myItemsControl.Width/GlobalVariables.GridWidthPal;
                var cellHeight = (int) myItemsControl.Height/GlobalVariables.GridHeightPal;

                SetCursorPos(osdInformation.X*cellWidth + (int) myItemsControl.PointToScreen(new Point(0, 0)).X,
                    osdInformation.Y*cellHeight + (int) myItemsControl.PointToScreen(new Point(0, 0)).Y);
                DragDrop.DoDragDrop((DependencyObject) e.Source, dragDropObject, DragDropEffects.Copy);
            }
        }


        //
        //  Set bindings for right Panel
        //

        private void setBinding(OSDInformation osdInformation)
        {
            // Both effects are built fresh on each call; the black zero-depth glow is what an
            // element gets back when it is no longer selected.
            var inactiveShadow = new DropShadowEffect();
            inactiveShadow.Color = Color.FromRgb(0, 0, 0);
            inactiveShadow.Opacity = 1;
            inactiveShadow.BlurRadius = 6;
            inactiveShadow.ShadowDepth = 0;

            // The green marker for the selected element keeps the default blur radius and shadow
            // depth.
            var marker = new DropShadowEffect();
            marker.Color = Color.FromRgb(0x87, 0xf4, 0x00);
            marker.Opacity = 1;
            marker.RenderingBias = RenderingBias.Performance;

            // Null on the first selection, so there is nothing to restore yet.
            if (previusOSDInformation != null)
            {
                // Only content whose type is exactly TextBlock or Image gets an effect; other
                // content is left as it is.
                if (previusOSDInformation.control.Content.GetType() == typeof (TextBlock))
                {
                    (previusOSDInformation.control.Content as TextBlock).Effect = inactiveShadow;
                }
                else if (previusOSDInformation.control.Content.GetType() == typeof (Image))
                {
                    (previusOSDInformation.control.Content as Image).Effect = inactiveShadow;
                }
            }

            if (osdInformation.control.Content.GetType() == typeof (TextBlock))
            {
                (osdInformation.control.Content as TextBlock).Effect = marker;
            }
            else if (osdInformation.control.Content.GetType() == typeof (Image))
            {
                (osdInformation.control.Content as Image).Effect = marker;
            }
            // Remembered so the next call can remove this marker.
            previusOSDInformation = osdInformation;


            // Every editor binding uses this item as Source and replaces the one from the previous
            // selection. Name is one-way because the label only displays it.
            var binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Name");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // ContentProperty is the ContentControl identifier that this UserControl inherits, so
            // the same identifier works on Settingsname.
            Settingsname.SetBinding(ContentProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("X");
            // Two-way with a PropertyChanged trigger, so each change of the up-down value writes X
            // back at once rather than when focus is lost.
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            XSettings.SetBinding(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            // Disables the X editor while the item's canXChange is false; Y and font size follow
            // the same pattern below.
            binding.Path = new PropertyPath("canXChange");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            XSettings.SetBinding(IsEnabledProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Y");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            YSettings.SetBinding(Xceed.Wpf.Toolkit.IntegerUpDown.ValueProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("canYChange");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            YSettings.SetBinding(IsEnabledProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("FontSizes");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;

            // The item supplies its own list of allowed sizes, so the choices differ per item.
            FontSizeSelector.SetBinding(ItemsControl.ItemsSourceProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("FontSize");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Bound after ItemsSource so the item's current FontSize can be matched against an
            // entry in the list.
            FontSizeSelector.SetBinding(Selector.SelectedItemProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("canSizeChange");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            FontSizeSelector.SetBinding(IsEnabledProperty, binding);


            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Aligns");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Align values come from the item's Aligns list; the chosen one also decides the drag
            // cursor in PreviewElement_MouseDown.
            AlignSelector.SetBinding(ItemsControl.ItemsSourceProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Align");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            AlignSelector.SetBinding(Selector.SelectedItemProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Description");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Description is display-only, so it is bound one-way into the Note label.
            Note.SetBinding(ContentProperty, binding);


            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Designs");
            binding.Mode = BindingMode.OneWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Same list-then-selection order as font size and align, for the design choice.
            DesignSelector.SetBinding(ItemsControl.ItemsSourceProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("Design");
            binding.Mode = BindingMode.TwoWay;
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            DesignSelector.SetBinding(Selector.SelectedItemProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("CenterVertically");
            // The item's CenterVertically property serves as the button's command; no mode is set,
            // so the Command property's default applies.
            centerVerticallyButton.SetBinding(ButtonBase.CommandProperty, binding);

            binding = new Binding();
            binding.Source = osdInformation;
            binding.Path = new PropertyPath("PossibleToCenterVerticaly");
            binding.UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged;
            // Enables the button only while the item reports PossibleToCenterVerticaly.
            centerVerticallyButton.SetBinding(IsEnabledProperty, binding);
        }


        //
        //  Do DragCursor
        //
        private void PreviewElement_GiveFeedback(object sender, GiveFeedbackEventArgs e)
        {
            // The custom cursor is used only during a Copy drag after one has been built;
            // otherwise the default cursors stay.
            if (e.Effects == DragDropEffects.Copy)
            {
                if (customCursor != null)
                {
                    e.UseDefaultCursors = false;
                    Mouse.SetCursor(customCursor);
                }
            }
            else
                e.UseDefaultCursors = true;
            // Marks the feedback as handled so no other handler replaces the cursor choice.
            e.Handled = true;
        }

        //
        //  Drop osdInformation from Right Table to Left Table
        //
        private void ListBox_Drop(object sender, DragEventArgs e)
        {
            // A hard cast, relying on both mouse-down handlers storing the item under this format.
            var osdInformation = (OSDInformation) e.Data.GetData("OSDInformation");
            osdInformation.Visibil = Visibility.Collapsed;
            // Reset here because a finished drop ends the drag without the DragLeave that would
            // otherwise restore the white background.
            myListBox.Background = Brushes.White;
        }

        //
        //  Drop osdInformation from Left Table to Right Table
        //

        private void Canvas_Drop(object sender, DragEventArgs e)
        {
            var osdInformation = (OSDInformation) e.Data.GetData("OSDInformation");

            // The position is measured from the top-left corner of the grid control.
            var p = e.GetPosition(myItemsControl);

            // Unlike the mouse-down handlers, these cell sizes stay as doubles.
            var cellWidth = myItemsControl.Width/GlobalVariables.GridWidthPal;
            var cellHeight = myItemsControl.Height/GlobalVariables.GridHeightPal;

            // Subtracting the remainder leaves an exact multiple, so the division gives a whole
            // index: with p.X = 50 and cellWidth = 24, 50 % 24 = 2 and 48 / 24 = 2.
            var xIndex = (p.X - p.X%cellWidth)/cellWidth;
            var yIndex = (p.Y - p.Y%cellHeight)/cellHeight;

            osdInformation.X = (int) xIndex;
            osdInformation.Y = (int) yIndex;

            // Makes the item visible on the grid again after a drop on the list collapsed it.
            osdInformation.Visibil = Visibility.Visible;
        }

        private void myListBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Clearing the selection adds no items, so the panel stays bound to the last item.
            if (e.AddedItems.Count > 0)
            {
                // Only the first added item is used.
                setBinding((OSDInformation) e.AddedItems[0]);
            }
        }

        private void DragEnterListBox(object sender, DragEventArgs e)
        {
            // Red marks the list as a drop target while a drag is over it. DragLeaveListBox and
            // ListBox_Drop set it back to white.
            myListBox.Background = Brushes.Red;
        }

        private void DragLeaveListBox(object sender, DragEventArgs e)
        {
            myListBox.Background = Brushes.White;
        }
    }
}
