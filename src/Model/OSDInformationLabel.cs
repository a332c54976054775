using System.Windows.Controls;

namespace DalteNo.Model
{
    /// <summary>
    /// An OSD element drawn as text; its preview shows the given sample text.
    /// </summary>
    public class OSDInformationLabel : OSDInformation
    {
        private readonly string text;

        public OSDInformationLabel(string name, string text, bool centerable = false, string align = "Left")
            : base(name, align, centerable, 0)
        {
            this.text = text;
            control = new ContentControl { Content = new TextBlock { Text = text } };
        }

        public override int ObjType { get { return 2; } }

        public override bool canSizeChange { get { return true; } }

        public override string Description { get { return "Text element, shown as: " + text; } }
    }
}
