using DalteNo.Model;
using Xunit;

namespace DalteNo.Tests
{
    /// <summary>
    /// The handshake that starts both the firmware update's re-detection (J26) and a new
    /// receiver's tab (J13): CustomSerialPort reads the answer to USBConnector's probes, and
    /// MainViewModel and MainInner pick the tab and its pages from softwareUpdateMode and the ID.
    /// </summary>
    public class HandshakeTests
    {
        /// <summary>
        /// After "$BOOT" the device comes back as its bootloader, which answers the shake 0x90 0x6F
        /// with 0x90 0x6F and its ID (here after its refusal of "$CHEC"). The port is then in update
        /// mode, so it gets the "...softwareUpdate" tab with the Update page, and keeps the ID that
        /// chooses the file filter.
        /// </summary>
        [Fact]
        public void BootloaderAnswerPutsThePortInUpdateMode()
        {
            using (var port = new CustomSerialPort("TESTPORT7BOOT"))
            {
                Assert.True(port.handleHandshake(new byte[] { 0x92, 0x6D, 0x90, 0x6F, (byte)'A' }));
                Assert.True(port.connected);
                Assert.True(port.softwareUpdateMode);
                Assert.Equal('A', port.getHardwareID());
            }
        }

        /// <summary>
        /// A new receiver's firmware answers "$CHEC" with the ID 0 (MainInner's New RX page): the
        /// port is connected with that ID, not in update mode.
        /// </summary>
        [Fact]
        public void NewReceiverAnswersCheckWithIdZero()
        {
            using (var port = new CustomSerialPort("TESTPORT7NEWRX"))
            {
                Assert.True(port.handleHandshake(new byte[] { (byte)'C', (byte)'H', (byte)'E', (byte)'C', 0 }));
                Assert.True(port.connected);
                Assert.False(port.softwareUpdateMode);
                Assert.Equal(0, port.getHardwareID());
            }
        }

        /// <summary>
        /// An answer whose ID has not arrived yet, or bytes that are no answer, leave the port
        /// unconnected, so USBConnector probes it again.
        /// </summary>
        [Fact]
        public void IncompleteAnswerLeavesThePortUnconnected()
        {
            using (var port = new CustomSerialPort("TESTPORT7PART"))
            {
                Assert.False(port.handleHandshake(new byte[0]));
                Assert.False(port.handleHandshake(new byte[] { 0x90, 0x6F }));
                Assert.False(port.handleHandshake(new byte[] { (byte)'C', (byte)'H', (byte)'E', (byte)'C' }));
                Assert.False(port.handleHandshake(new byte[] { 0x92, 0x6D, 0x6F, 0x90 }));
                Assert.False(port.connected);
                Assert.False(port.softwareUpdateMode);
            }
        }
    }
}
