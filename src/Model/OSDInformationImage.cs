using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DalteNo.Model
{
    /// <summary>
    /// An OSD element drawn as a picture of fixed size; xOffset is the height it takes on the grid.
    /// </summary>
    public class OSDInformationImage : OSDInformation
    {
        public OSDInformationImage(string name, BitmapImage image, int x = 0, int y = 0, string align = "Left", bool Active = false, int xOffset = 0)
            : base(name, align, Active, xOffset)
        {
            X = x;
            Y = y;
            control = new ContentControl { Content = new Image { Source = image, Stretch = System.Windows.Media.Stretch.None } };
        }

        public override int ObjType { get { return 1; } }

        public override bool canSizeChange { get { return false; } }

        public override string Description { get { return "Picture element; its size is fixed."; } }
    }
}
