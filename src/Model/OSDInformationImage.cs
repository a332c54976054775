using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace DalteNo.Model
{
    /// <summary>
    /// An OSD element drawn as a picture of fixed size; height is the room it takes on the grid.
    /// </summary>
    public class OSDInformationImage : OSDInformation
    {
        public OSDInformationImage(string name, BitmapImage image, int x = 0, int y = 0, string align = "Left", bool centerable = false, int height = 0)
            : base(name, align, centerable, height)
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
