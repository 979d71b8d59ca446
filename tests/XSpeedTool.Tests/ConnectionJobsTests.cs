using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The program finds the indicator on its own, says what it is, and follows it going away and coming back.</summary>
    [Collection("Program")]
    public class ConnectionJobsTests
    {
        static bool Connected(frmMain f) => Find<Label>(f, "lblConnectionState").BackColor.ToArgb() == Color.FromArgb(255, Color.FromArgb(0x00984A)).ToArgb();

        [Fact]
        public void Connect_ThroughWwsAndModbus_ShowsDeviceSerialReleaseAndConnected()
        {
            Run(h =>
            {
                h.Until(f => Connected(f) && Find<Label>(f, "lblWeight").Text == "0.00", "connected, weighing");
                Assert.Equal("DGT4X 1234567 01.12.03", h.Ui(f => string.Join(" ", new[] { "lblDeviceValue", "lblSNValue", "lblReleaseValue" }.Select(n => Find<Label>(f, n).Text.Trim()))));
                Assert.True(h.Device.Rtu);                    // switched from the WWS greeting to Modbus RTU
                Assert.Equal(115200, h.Device.Baud);          // and to 115200 by command 65
            });
        }

        [Fact]
        public void StandInStopped_ShowsDisconnected_StartedAgain_Reconnects()
        {
            Run(h =>
            {
                h.DeviceInput("load 12.5");
                h.Until(f => Connected(f) && Find<Label>(f, "lblWeight").Text == "12.50", "connected, weighing");
                h.StopDevice();
                h.Until(f => !Connected(f) && Find<Label>(f, "lblWeight").Text == "", "disconnected");
                h.StartDevice("--control", "load 40");
                h.Until(f => Connected(f) && Find<Label>(f, "lblWeight").Text == "40.00", "reconnected, weighing");
            });
        }
    }
}
