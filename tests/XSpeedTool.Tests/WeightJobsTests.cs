/*
 * Checks the main window's weight display against load set on the harness device with DeviceInput
 * commands: following weight and stability, an uncalibrated board, zero and tare, and two
 * platforms. Each test starts the program with Run, sends commands, then waits with h.Until on
 * label texts, since the display changes some time after the input. Arguments after the body, such
 * as "--control uncal" or "--opmode 2 2", are passed to Run as options.
 */
using System.Windows.Forms;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The weight display (always on screen) against the stand-in's load: weight, zero, tare, platforms.</summary>
    [Collection("Program")]
    public class WeightJobsTests
    {
        static string Text(frmMain f, string name) => Find<Control>(f, name).Text;

        [Fact]
        public void Weight_FollowsTheLoad_WithUnitAndStability()
        {
            Run(h =>
            {
                h.DeviceInput("load 12.5");
                // Weight shows two decimals, so load 12.5 reads "12.50", and the stable flag must
                // be set as well.
                h.Until(f => Text(f, "lblWeight") == "12.50" && Find<UWeight>(f, "uctWeight").StableWeight, "12.50 stable");
                Assert.Equal("kg", h.Ui(f => Text(f, "lblUnit")));
                Assert.Equal("12.50 kg", h.Ui(f => Text(f, "lblGrossValue")));
                h.DeviceInput("load 40");
                h.Until(f => Text(f, "lblWeight") == "40.00", "40.00");
                // Noise alone, with the load unchanged, has to clear the stable flag.
                h.DeviceInput("noise 3000");
                h.Until(f => !Find<UWeight>(f, "uctWeight").StableWeight, "unstable under noise");
            });
        }

        [Fact]
        public void NotCalibratedBoard_ShowsNotCalibrated_AndNoWeight()
        {
            Run(h =>
            {
                h.DeviceInput("load 12.5");
                h.Until(f => Text(f, "lblStatus") == "NOT CALIBRATED", "not calibrated");
                // Uncalibrated, no weight text is shown and zeroing is disabled.
                Assert.Equal("", h.Ui(f => Text(f, "lblWeight")));
                Assert.False(h.Ui(f => Find<Button>(f, "btnZero").Enabled));
            }, "--control", "uncal");
        }

        [Fact]
        public void ZeroAndTare_ActOnTheIndicator_AndTheDisplayFollows()
        {
            Run(h =>
            {
                h.DeviceInput("load 5");
                h.Until(f => Text(f, "lblWeight") == "5.00" && Find<Button>(f, "btnZero").Enabled, "5.00, zero enabled");
                h.Ui(f => Click(Find<Button>(f, "btnZero")));
                h.Until(f => Text(f, "lblWeight") == "0.00", "zeroed");
                // Zero is held in display counts at two decimals, so 5.00 kg is 500; Round absorbs
                // a non-whole value.
                Assert.Equal(500, System.Math.Round(h.Device.Scales[0].Zero));      // display counts
                h.DeviceInput("load 12.5");
                // 12.5 less the 5 zeroed gives 7.50.
                h.Until(f => Text(f, "lblWeight") == "7.50" && Find<Button>(f, "btnTare").Enabled, "7.50 over the new zero");
                h.Ui(f => Click(Find<Button>(f, "btnTare")));
                h.Until(f => Text(f, "lblWeight") == "0.00", "tared");
                // Tare of 7.50 kg is 750 counts, while gross still reads 7.50 kg over the new
                // zero.
                Assert.Equal(750, h.Device.Scales[0].Tare);
                Assert.Equal("7.50 kg", h.Ui(f => Text(f, "lblTareValue")));
                Assert.Equal("7.50 kg", h.Ui(f => Text(f, "lblGrossValue")));
            });
        }

        [Fact]
        public void TwoPlatforms_ThePlatformButtonSwitchesThePlatformShown()
        {
            Run(h =>
            {
                h.DeviceInput("load 1 12.5");
                h.DeviceInput("load 2 40");
                // Which platform comes first is not fixed, so either pairing is accepted: button
                // "1" with 12.50, otherwise 40.00.
                h.Until(f => Find<Button>(f, "btnPlatform").Visible && Text(f, "lblWeight") == (Text(f, "btnPlatform") == "1" ? "12.50" : "40.00"), "a platform shown with its weight");
                string first = h.Ui(f => Text(f, "btnPlatform"));
                h.Ui(f => Click(Find<Button>(f, "btnPlatform")));
                h.Until(f => Text(f, "btnPlatform") != first, "the other platform");
                // After the click the other platform's weight must show.
                Assert.Equal(first == "1" ? "40.00" : "12.50", h.Ui(f => Text(f, "lblWeight")));
            }, "--opmode", "2", "2");
        }
    }
}
