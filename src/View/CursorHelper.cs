using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace DalteNo.View
{
    /// <summary>
    /// Makes a drag cursor that looks like the dragged element.
    /// </summary>
    internal static class CursorHelper
    {
        /// <summary>
        /// The cursor's hot spot is the element's top left corner, or its top right corner for a
        /// right-aligned element, so the drop point is the corner the element's X and Y mean.
        /// </summary>
        public static Cursor CreateCursor(UIElement element, bool alignRight)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            element.Arrange(new Rect(element.DesiredSize));
            int width = (int)element.DesiredSize.Width + 1;
            int height = (int)element.DesiredSize.Height + 1;
            var bitmap = new RenderTargetBitmap(width, height, 96, 96, PixelFormats.Pbgra32);
            bitmap.Render(element);

            var png = new MemoryStream();
            var encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            encoder.Save(png);

            // A .cur file holding one PNG image: header, one directory entry, then the image.
            var cursor = new MemoryStream();
            var writer = new BinaryWriter(cursor);
            writer.Write((short)0);
            writer.Write((short)2);
            writer.Write((short)1);
            writer.Write((byte)(width > 255 ? 0 : width));
            writer.Write((byte)(height > 255 ? 0 : height));
            writer.Write((byte)0);
            writer.Write((byte)0);
            writer.Write((short)(alignRight ? width - 1 : 0));
            writer.Write((short)0);
            writer.Write((int)png.Length);
            writer.Write(22);
            writer.Write(png.ToArray());
            writer.Flush();
            cursor.Position = 0;
            return new Cursor(cursor);
        }
    }
}
