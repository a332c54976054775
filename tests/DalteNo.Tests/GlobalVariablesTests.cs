using DalteNo.Model;
using Xunit;

namespace DalteNo.Tests
{
    public class GlobalVariablesTests
    {
        /// <summary>
        /// MainInner picks a device's page set from these rules: the TX pages, the RX pages (with
        /// the RX kind for its name), the OSD pages, the new-RX page, or none.
        /// </summary>
        [Fact]
        public void HardwareIdPicksThePageSet()
        {
            Assert.True(GlobalVariables.IsTX('H'));
            Assert.False(GlobalVariables.IsRX('H'));

            foreach (char rx in "2345678]^")
            {
                Assert.True(GlobalVariables.IsRX(rx), "RX " + rx);
                Assert.False(GlobalVariables.IsTX(rx) || GlobalVariables.IsOSD(rx) || GlobalVariables.IsNewRX(rx), "RX " + rx);
            }
            Assert.True(GlobalVariables.IsMicroRX('2'));
            Assert.True(GlobalVariables.IsCopterRX('3'));
            Assert.True(GlobalVariables.IsAdvancedRX('4') && GlobalVariables.IsAdvancedRX(']'));
            Assert.True(GlobalVariables.IsNanoRX('5') && GlobalVariables.IsNanoRX('6'));
            Assert.True(GlobalVariables.IsMicroRX2('7'));
            Assert.True(GlobalVariables.IsSlimRX('8'));
            Assert.True(GlobalVariables.IsAdvancedRX2('^'));

            Assert.True(GlobalVariables.IsOSD('R'));
            Assert.True(GlobalVariables.IsNewRX(0));

            int unknown = 'Z';
            Assert.False(GlobalVariables.IsTX(unknown) || GlobalVariables.IsRX(unknown) || GlobalVariables.IsOSD(unknown) || GlobalVariables.IsNewRX(unknown));
        }
    }
}
