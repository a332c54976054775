using DalteNo.Model;
using Xunit;

namespace DalteNo.Tests
{
    /// <summary>
    /// The part of the OSD pages that runs without WPF: the style bytes the OSD sends back (read on
    /// connect, after a screen switch and after a factory reset). The rest needs WPF: the OSD
    /// class binds its reply handler (which names Application and a dialog) in its constructor,
    /// and OSDInformation holds a Visibility, so neither the OSD nor either page's view model can
    /// be built under Mono.
    /// </summary>
    public class OSDPagesTests
    {
        /// <summary>
        /// A style byte is written as size | align &lt;&lt; 3 | design &lt;&lt; 5 (OSD.SetStyle) and read
        /// back by OSDStyle: every size (0 off, 1 Small, 2 Medium, 3 Large), alignment (0 Left,
        /// 1 Right) and design (0 Plain number, 1 Expression, 2 Units) comes back as it went out,
        /// whatever the unused bits 2, 4 and 7 and the second byte hold.
        /// </summary>
        [Fact]
        public void StyleByteDecodesAsTheOSDEncodesIt()
        {
            for (int size = 0; size <= 3; size++)
            {
                for (int align = 0; align <= 1; align++)
                {
                    for (int design = 0; design <= 2; design++)
                    {
                        int styleByte = size | align << 3 | design << 5;
                        foreach (int unused in new[] { 0, 0x04, 0x10, 0x80, 0x94 })
                        {
                            var style = new OSDStyle(styleByte | unused, unused);
                            string what = "byte " + (styleByte | unused);
                            Assert.True(size == style.Size, what);
                            Assert.True(align == style.Aligned, what);
                            Assert.True(design == style.Expression, what);
                        }
                    }
                }
            }

            // Medium, right aligned, Units: the example of OSD.SetStyle.
            var example = new OSDStyle(74, 0);
            Assert.Equal(new[] { 2, 1, 2 }, new[] { example.Size, example.Aligned, example.Expression });
        }
    }
}
