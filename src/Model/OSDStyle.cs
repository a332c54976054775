namespace DalteNo.Model
{
    /// <summary>
    /// One OSD item's style as the OSD sends it: the first byte holds the size in bits 0-1 (0 off,
    /// 1 Small, 2 Medium, 3 Large), the alignment in bit 3 (1 Right) and the design in bits 5-6
    /// (0 Plain number, 1 Expression, 2 Units); the second byte is always 0.
    /// </summary>
    public class OSDStyle
    {
        public OSDStyle(int styleByte, int secondByte)
        {
            Size = styleByte & 0x03;
            Aligned = (styleByte >> 3) & 0x01;
            Expression = (styleByte >> 5) & 0x03;
        }

        public int Size { get; private set; }
        public int Aligned { get; private set; }
        public int Expression { get; private set; }
    }
}
