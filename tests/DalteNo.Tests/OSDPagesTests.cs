using System.Collections.Generic;
using DalteNo.Model;
using DalteNo.Model.Hardware;
using DalteNo.ViewModel;
using GalaSoft.MvvmLight.Ioc;
using Xunit;

namespace DalteNo.Tests
{
    /// <summary>
    /// The parts of the OSD pages that run without WPF: the style bytes the OSD sends back (read on
    /// connect, after a screen switch and after a factory reset) and the settings page's limits.
    /// The OSD's reply handler, OSDPositions and OSDInformation (which holds a Visibility) need
    /// WPF.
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

        /// <summary>
        /// The settings page takes white brightness 750 to 2250 and black brightness 1 to 50 (what
        /// saveConfig sends); a value outside is dropped with no change raised, and the last good
        /// value stays.
        /// </summary>
        [Fact]
        public void SettingsPageKeepsBrightnessInRange()
        {
            const string portName = "TESTPORT_OSD1";
            var serialPort = new CustomSerialPort(portName);
            SimpleIoc.Default.Register<OSD>(() => { return new OSD(serialPort); }, portName, true);
            SimpleIoc.Default.Register<OSDSettings>(() => { return new OSDSettings(portName); }, portName);
            try
            {
                OSDSettings settings = SimpleIoc.Default.GetInstance<OSDSettings>(portName);
                var changes = new List<string>();
                settings.PropertyChanged += (s, e) => changes.Add(e.PropertyName);

                settings.WhiteBrightness = 750;
                settings.WhiteBrightness = 749;
                Assert.Equal(750, settings.WhiteBrightness);
                settings.WhiteBrightness = 2250;
                settings.WhiteBrightness = 2251;
                Assert.Equal(2250, settings.WhiteBrightness);

                settings.BlackBrightness = 1;
                settings.BlackBrightness = 0;
                Assert.Equal(1, settings.BlackBrightness);
                settings.BlackBrightness = 50;
                settings.BlackBrightness = 51;
                Assert.Equal(50, settings.BlackBrightness);

                Assert.Equal(new[] { "WhiteBrightness", "WhiteBrightness", "BlackBrightness", "BlackBrightness" }, changes);
            }
            finally
            {
                SimpleIoc.Default.GetInstance<OSDSettings>(portName).Cleanup();
                SimpleIoc.Default.GetInstance<OSD>(portName).Cleanup();
                SimpleIoc.Default.Unregister<OSDSettings>(portName);
                SimpleIoc.Default.Unregister<OSD>(portName);
                serialPort.Dispose();
            }
        }
    }
}
