/*
 * Drives the running program's main window end to end to check the Settings tool, the off-line
 * slide, command-line switches and style files. Each test calls Run with arguments, an optional
 * callback that edits the program folder (Config.xml, language or style files) before start, and a
 * body given the harness h. The body reads and clicks controls inside h.Ui and waits for later
 * states with h.Until. Controls are reached by designer name through Find and All, and private
 * fields through Get, so renaming any of them breaks these tests.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Forms;
using TallaLin.BaseUserControls;
using XSpeedTool.BaseUserControls;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The Settings tool, the off-line switch, the command-line options and the styles, used from the start.</summary>
    [Collection("Program")]
    public class SettingsJobsTests
    {
        /// <summary>
        /// Gives the libc symlink call, which returns 0 on success; the first test uses it to make
        /// a port name appear under /dev, so it needs a platform where libc loads.
        /// </summary>
        [DllImport("libc")] static extern int symlink(string target, string link);

        /// <summary>
        /// The link counts as up only from what the window shows: the device label, trimmed of
        /// padding, must read the indicator's model text.
        /// </summary>
        static bool Connected(frmMain f) => Find<Label>(f, "lblDeviceValue").Text.Trim() == "DGT4X";

        static USettings ShowSettings(frmMain f)
        {
            // Single throws unless exactly one sidebar item links to the settings control;
            // clicking its title label brings that tool up as a user would.
            var item = All(f).OfType<UToolItem>().Single(i => i.LinkedTool is USettings);
            Click(Find<Label>(item, "lblToolTitle"));
            return (USettings)item.LinkedTool;
        }

        [Fact]
        public void Settings_RescanListsANewPort_ApplySavesConfigSwitchesLanguageAndReopensTheLinkThereWithLog()
        {
            Run(new string[0], dir =>
            {
                // The language file is written as UTF-16 with one section whose SETTINGS key holds
                // the translated title checked after Apply.
                File.WriteAllText(Path.Combine(dir, "Language", "Italiano.ini"), "[Italiano]\r\nSETTINGS=\"Impostazioni\"\r\n", Encoding.Unicode);
                string config = Path.Combine(dir, "Config.xml");
                // Replace changes nothing unless the exact Expert element is present, and then the
                // Advanced check at the end fails.
                File.WriteAllText(config, File.ReadAllText(config).Replace("<Usermode>Expert</Usermode>", "<Usermode>Advanced</Usermode>"));
            }, h =>
            {
                // a serial port that appears while the program runs: the stand-in's pty under /dev, where GetPortNames looks
                string link = "/dev/ttyUSB" + (1000 + Process.GetCurrentProcess().Id % 9000);
                // With pid 12345, 12345 % 9000 = 3345 and +1000 gives /dev/ttyUSB4345, so names
                // stay in 1000..9999; deleting first clears a link left by a killed run, which
                // would make symlink fail.
                File.Delete(link);
                Assert.Equal(0, symlink(h.Port, link));
                try
                {
                    // Waiting for the first connection lets the rescan below happen while the link
                    // is up.
                    h.Until(Connected, "connected on the configured port");
                    string[] ports = h.Ui(f =>
                    {
                        var s = ShowSettings(f);
                        Click(Find<Button>(s, "btnSearchPort"));
                        return Find<UComboBox>(s, "ucboPort").Items.Select(i => i.ToString()).ToArray();
                    });
                    Assert.Contains(link, ports);
                    // Both lists are deduplicated or sorted so order does not matter, but a name
                    // listed twice in the combo still fails.
                    Assert.Equal(SerialPort.GetPortNames().Distinct().OrderBy(p => p), ports.OrderBy(p => p));

                    string item = h.Ui(f =>
                    {
                        var s = ShowSettings(f);
                        // Setting the port, Id index 1, the log box and Italiano, then OK, applies
                        // all four changes at once.
                        Find<UComboBox>(s, "ucboPort").SelectedText = link;
                        Find<UComboBox>(s, "ucboId").SelectedIndex = 1;
                        Click(Find<UCheckBox>(s, "uchkLogEnable").TextLabel);
                        Click(All(s).OfType<URadioButton>().Single(r => r.TextValue == "Italiano").RadioLabel);
                        Click(Find<Button>(s, "btnOk"));
                        return All(f).OfType<UToolItem>().Single(i => i.LinkedTool == s).ToolText;
                    });
                    Assert.Equal("Impostazioni", item);
                    // the program's own reading of Config.xml, as at the next start; the user mode read at this start is kept
                    var saved = Config.LoadConfig(Path.Combine(Application.StartupPath, "Config.xml"));
                    // Comparing one array of four values shows every mismatch in a single failure
                    // message.
                    Assert.Equal(new object[] { link, 1, "Italiano", Config.eUsermode.Advanced }, new object[] { saved.PortName, saved.Id, saved.Language, saved.Usermode });

                    // the link is reopened, on the new port, with the TX/RX log that the open starts
                    string log = Path.Combine(Application.StartupPath, "Log");
                    // A log line starting "RX (" means an answer came back on the reopened link;
                    // Single below assumes only one log file exists.
                    h.Until(f => Directory.Exists(log) && Directory.GetFiles(log).Any(l => File.ReadAllLines(l).Any(x => x.StartsWith("RX ("))), "link reopened with a log");
                    string[] lines = File.ReadAllLines(Directory.GetFiles(log).Single());
                    // A matching line reads like "TX (12.345): 0103": digits and dots in brackets,
                    // then uppercase hex byte pairs.
                    Assert.Matches(@"^TX \([\d.]+\): ([0-9A-F]{2})+$", lines.First(x => x.StartsWith("TX")));
                    Assert.Equal(link, Get(Get(h.Main, "_CommunicationDevice"), "_PortName"));
                }
                finally
                {
                    // Removing the link in finally keeps it out of /dev even when an assertion
                    // fails.
                    File.Delete(link);
                }
            });
        }

        [Fact]
        public void OffLine_OnClosesTheLinkAndShowsOffLine_SettingsAppliedThereAreUsedOnReconnect_RefusedWhileAPortChangeIsUnderWay()
        {
            Run(new string[0], dir =>
            {
                string config = Path.Combine(dir, "Config.xml");
                // With Id 5 the port opens but Connected never holds, so the wait below watches
                // the port state instead.
                File.WriteAllText(config, File.ReadAllText(config).Replace("<Id>0</Id>", "<Id>5</Id>"));    // an Id the indicator (1) does not answer
            }, h =>
            {
                Func<frmMain, CommunicationDevice.eDeviceState> port = f => ((CommunicationDevice)Get(f, "_CommunicationDevice")).DeviceState;
                h.Until(f => port(f) == CommunicationDevice.eDeviceState.Open, "the port open, nothing answering Id 5");
                h.Ui(f => Click(Find<USlide>(f, "usldOffline")));
                // The link closing is not enough; the polling timer must stop too.
                h.Until(f => port(f) == CommunicationDevice.eDeviceState.Closed && !((Timer)Get(f, "tmrCom")).Enabled, "the link closed, no more polling");
                Assert.Equal("Off-line -", h.Ui(f => Find<Label>(f, "lblOnline").Text + " " + Find<Label>(f, "lblDeviceValue").Text));

                // off-line, the right Id applied; going on-line uses it
                h.Ui(f =>
                {
                    var s = ShowSettings(f);
                    // The program's own default value for a combo selection is not used here.
                    Find<UComboBox>(s, "ucboPort").SelectedText = h.Port;      // kept: the list (under /dev) does not hold this test's port
                    Find<UComboBox>(s, "ucboId").SelectedIndex = 1;
                    Click(Find<Button>(s, "btnOk"));
                    // The second slide click in the same UI call goes back on-line with the
                    // settings just applied.
                    Click(Find<USlide>(f, "usldOffline"));
                });
                Assert.Equal("On-line", h.Ui(f => Find<Label>(f, "lblOnline").Text));
                // Serial number and release only appear once the indicator answers on Id 1.
                h.Until(f => Connected(f) && Find<Label>(f, "lblSNValue").Text.Trim() == "1234567" && Find<Label>(f, "lblReleaseValue").Text.Trim() == "01.12.03", "connected with Id 1");

                // Apply with a changed log setting starts a port change; the switch is refused until the next tick takes it
                var refused = h.Ui(f =>
                {
                    var s = ShowSettings(f);
                    Click(Find<UCheckBox>(s, "uchkLogEnable").TextLabel);
                    Click(Find<Button>(s, "btnOk"));
                    Click(Find<USlide>(f, "usldOffline"));
                    // tmrCom is a Forms timer and ticks on the UI thread, so no tick can run
                    // inside this call; all three values show the state before the pending port
                    // change is taken.
                    return Find<USlide>(f, "usldOffline").Status + " " + Find<Label>(f, "lblOnline").Text + " " + Get(f, "_WorkOffLine");
                });
                Assert.Equal("Off On-line False", refused);
            });
        }

        [Fact]
        public void CommandLine_C_OpensTheDebugConsoleClosedWithTheProgram_IsAdminReplacesTheCaptureTypeTexts()
        {
            Run(new[] { "-c", "ISADMIN" }, null, h =>
            {
                // Single fails if the console is missing or open twice.
                var console = h.Ui(f => Application.OpenForms.OfType<frmDebugConsole>().Single(c => c.Visible));
                var captures = h.Ui(f => Find<UComboBox>(All(f).OfType<UAnalysis>().Single(), "ucboCapture").Items.Select(i => i.ToString()).ToArray());
                Assert.Equal(new[] { "Start/stop", "Time", "Triggers impulso carico", "Triggers gradino carico", "Triggers gradino scarico", "Triggers impulso scarico",
                    "Triggers 2 fotocellule H", "Triggers 2 fotocellule L", "Tempo fotocellule H", "Tempo fotocellule L" }, captures);
                // Closing the main form must also dispose the console and clear its static flag.
                h.Ui(f => f.Close());
                Assert.True(console.IsDisposed);
                Assert.False(frmDebugConsole.DEBUG_CONSOLE);
            });
        }

        [Fact]
        public void CommandLine_ShowError_ShowsTheWriteErrorBoxWhenTheIndicatorRefusesAConfigurationWrite()
        {
            Run(new[] { "SHOWERROR" }, dir =>
            {
                string config = Path.Combine(dir, "Config.xml");
                File.WriteAllText(config, File.ReadAllText(config).Replace("<Protocol>Modbus</Protocol>", "<Protocol>AsciiWrje</Protocol>"));
            }, h =>
            {
                // Waits for the ProtocolWWS protocol object, a polled weight of 0.00, and the
                // device's Wrje flag false; 60 is an extra argument for this longer wait.
                h.Until(f => Connected(f) && !h.Device.Wrje && Get(f, "_Protocol").GetType().Name == "ProtocolWWS" && ((UWeight)Get(f, "uctWeight")).Weight == "0.00", "weight polled over WWS", 60);
                // The device is locked before Send so the configuration write is refused.
                h.DeviceInput("lock on");
                h.Ui(f =>
                {
                    var scale = All(f).OfType<UToolItem>().Single(i => i.LinkedTool is UScale);
                    Click(Find<Label>(scale, "lblToolTitle"));
                    Click(Find<Button>((UScale)scale.LinkedTool, "btnSend"));
                });
                h.Until(f => Application.OpenForms.Cast<Form>().Any(b => b.Text == "ERROR" && b.Visible), "the write-error box");
                h.DeviceInput("lock off");
                // OK closes it; the refused answer shows it again until the write is sent again, then the configuration reaches the indicator
                h.Until(f =>
                {
                    // ToList copies the open forms first, since clicking OK closes a box and
                    // changes OpenForms while it is read; the wait repeats until the device's
                    // CalStatus is 4.
                    foreach (var box in Application.OpenForms.Cast<Form>().Where(b => b.Text == "ERROR").ToList())
                        Click(All(box).OfType<Button>().Single());
                    return h.Device.CalStatus == 4 && !h.Device.Wrje;
                }, "configuration written, each box closed with OK");
            });
        }

        [Fact]
        public void Styles_AStyleFileRecoloursAndRefontsTheWindowAndItsTool_WithoutOneTheToolKeepsItsDefault()
        {
            Run(new string[0], dir =>
            {
                Directory.CreateDirectory(Path.Combine(dir, "Style"));
                // side_bar_color is a decimal string: 32768 is 0x008000, read back below as
                // FF008000.
                File.WriteAllText(Path.Combine(dir, "Style", "application.css"), "{\"top_bar_color\":\"#FF0000\",\"side_bar_color\":\"32768\",\"side_bar_font\":\"DejaVu Serif\",\"side_bar_font_size\":14}");
                // The titles_fon_size key is spelled as written; its 14.5 shows up below as the
                // title font size.
                File.WriteAllText(Path.Combine(dir, "Style", "tool_settings.css"), "{\"titles_font\":\"DejaVu Serif\",\"titles_fon_size\":14.5,\"titles_font_color\":\"#FFFF00\",\"titles_backcolor\":\"#0000FF\"}");
            }, h =>
            {
                string look = h.Ui(f =>
                {
                    var title = Find<Label>(ShowSettings(f), "lblLanguage");
                    var weight = Find<Label>(f, "lblWeight");
                    // Colours are ARGB in hex with alpha FF, and float sizes print as 14 and 14.5.
                    return string.Join(" ", Find<SplitContainer>(f, "spcMain").Panel1.BackColor.ToArgb().ToString("X"), Find<SplitContainer>(f, "spcSidebar").Panel1.BackColor.ToArgb().ToString("X"),
                        Find<Label>(f, "lblDevice").Font.Size, title.Font.Size, title.ForeColor.ToArgb().ToString("X"), title.BackColor.ToArgb().ToString("X"), weight.Font.Size, weight.Font.Bold);
                });
                // the weight display has no file: its default style (44 pt regular) replaces the designer's 44.25 pt bold
                Assert.Equal("FFFF0000 FF008000 14 14.5 FFFFFF00 FF0000FF 44 False", look);
            });
        }
    }
}
