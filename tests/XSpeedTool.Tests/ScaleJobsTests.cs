using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaLin.BaseUserControls;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The Scale tool's jobs, each from the start (licence dialog, Try DEMO, Scale tool) against the stand-in.</summary>
    [Collection("Program")]
    public class ScaleJobsTests
    {
        /// <summary>Selects the Scale tool and waits until the program is connected and polling (the Start button is shown at the first status poll).</summary>
        static UScale OpenScale(ProgramHarness h)
        {
            // Single throws unless exactly one tool item is linked to a UScale, so a second Scale
            // tool in the menu would fail here first.
            h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.LinkedTool is UScale), "lblToolTitle")));
            h.Until(f => ((Button)Get(Tool(f), "btnStore")).Visible && Polling(f), "connected, Scale tool shown", 60);
            return h.Ui(Tool);
        }

        /// <summary>
        /// Single also requires exactly one UScale anywhere under the main window.
        /// </summary>
        static UScale Tool(frmMain f) => All(f).OfType<UScale>().Single();
        /// <summary>
        /// Reads the private field by its designer name and casts it; a wrong T throws
        /// InvalidCastException inside the Ui call.
        /// </summary>
        static T Ctl<T>(UScale s, string field) => (T)Get(s, field);
        static TallaLin.Scale ToolScale(UScale s) => (TallaLin.Scale)Get(s, "_Scale");
        /// <summary>
        /// IsCommandAllowed is reached by reflection and unboxed; many waits add it so that no
        /// command is pressed while an earlier one is still running.
        /// </summary>
        static bool Polling(frmMain f) => (bool)Call(f, "IsCommandAllowed");     // back to reading weights and status
        /// <summary>Clicks a button of the tool once it can be clicked; later: returns at once, for a button that opens a modal window.</summary>
        static void Press(ProgramHarness h, UScale s, string button, bool later = false) => Press(h, () => Ctl<Button>(s, button), later);
        /// <summary>
        /// The button comes through a Func so that it is looked up again on every check, which
        /// matters for controls that only exist once a row has been added. CanSelect is false while
        /// the button is hidden or disabled, so the wait also covers a button the tool shows late.
        /// </summary>
        static void Press(ProgramHarness h, Func<Button> button, bool later = false)
        {
            h.Until(f => button().CanSelect, "button enabled");
            // With later, BeginInvoke lets Ui return before the click runs; a click that opens a
            // modal window would otherwise keep Invoke blocked until that window closes.
            h.Ui(f => { if (later) f.BeginInvoke(new MethodInvoker(button().PerformClick)); else button().PerformClick(); });
        }

        /// <summary>On the UI thread: no modal window's loop is left running. Mono leaves it at its next window message, which a
        /// user's click brings but a click made here may not, so a test waits for it before going on.</summary>
        static bool NoModalLoop() => !Environment.StackTrace.Contains("ShowDialog");

        /// <summary>
        /// Start (btnStore) puts the tool into WaitingCalibration; every capture test calls this
        /// first.
        /// </summary>
        static void StartCalibration(ProgramHarness h, UScale s)
        {
            Press(h, s, "btnStore");
            h.Until(f => s.ScaleStatus == UScale.eScaleStatus.WaitingCalibration && Polling(f), "waiting for calibration");
        }

        /// <summary>Puts kg on the platform and returns the ADC once it has settled.</summary>
        static int Load(ProgramHarness h, double kg)
        {
            // InvariantCulture writes 100.5 as "100.5" whatever the thread's culture, so the
            // control line never carries a decimal comma.
            h.DeviceInput("load " + kg.ToString(System.Globalization.CultureInfo.InvariantCulture));
            h.Until(f => Math.Abs(h.Device.Scales[0].Load - kg) < 1e-6 && h.Device.Weigh(0).Stable, "load settled");
            return (int)Math.Round(h.Device.Scales[0].Adc);
        }

        /// <summary>Captures the zero at the present load, then point 1 at kg; returns the ADC of kg.</summary>
        static int CaptureZeroAndPoint1(ProgramHarness h, UScale s, double kg)
        {
            // After the zero capture the tool moves _CalibratingPoint to 1, and after point 1 it
            // moves it to 2; the waits check both steps.
            Press(h, s, "btnCaptureZero");
            h.Until(f => s.ScaleStatus == UScale.eScaleStatus.Calibrating && (int)Get(s, "_CalibratingPoint") == 1 && Polling(f), "zero captured");
            int adc = Load(h, kg);
            // The first calibration row's capture button is looked up through the Func, since the
            // row is a UCalPoint and not a field of the tool.
            Press(h, () => All(s).OfType<UCalPoint>().First().CaptureButton);
            h.Until(f => (int)Get(s, "_CalibratingPoint") == 2 && All(s).OfType<UCalPoint>().First().ADC == h.Device.Live.Banks[0].Adc(1) + " ADC" && Polling(f), "point 1 captured");
            return adc;
        }

        [Fact]
        public void Receive_ShowsTheIndicatorsConfiguration()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                h.DeviceInput("opmode 1 2");                      // the indicator now sums two cells
                h.Until(f => h.Device.Live.Count == 2, "indicator changed");
                Press(h, s, "btnReceive");
                // Both the channel count and the zero ADC label must match the indicator's new
                // two-cell layout before the check passes.
                h.Until(f => ToolScale(s).ChannelsNum == 2 && Ctl<Label>(s, "lblCalADC0").Text == h.Device.Live.Banks[0].Adc(0) + " ADC" && Polling(f), "the two-channel calibration shown");
            });
        }

        [Fact]
        public void Send_WritesEveryPlatformAndKeepsTheMovingAverageWindow()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                Assert.Equal(1, h.Ui(f => ToolScale(s).CurrentPlatform));       // the tool shows the last platform read
                h.Ui(f => Ctl<UTextBox>(s, "utxtMax").TextValue = "150.00");
                Press(h, s, "btnSend");
                // "150.00" is stored in hundredths, so the typed capacity reaches platform 2 as
                // 15000.
                h.Until(f => h.Device.Saved.Banks[1].Cap1 == 15000 && Polling(f), "platform 2 written and applied after platform 1");
                Assert.NotEqual(0, h.Device.Live.Op[1] & 0x8000);               // the operative mode was written first
                Assert.Equal(1, h.Device.Live.Banks[1].Metro[10]);             // the moving-average window came back as read, not the average (0)
                Assert.Equal(4, h.Device.CalStatus);
            }, "--opmode", "2", "2");
        }

        [Fact]
        public void SendCurrentScaleOnly_WritesThatPlatformWithoutTheOperativeMode()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // The click goes to the checkbox's text label, the part a user clicks, not to the
                // box control itself.
                h.Ui(f => Click(Ctl<UCheckBox>(s, "uchkSendCurrentScale").TextLabel));
                h.Ui(f => Ctl<UTextBox>(s, "utxtMax").TextValue = "150.00");
                Press(h, s, "btnSend");
                h.Until(f => h.Device.Saved.Banks[1].Cap1 == 15000 && Polling(f), "platform 2 written and applied");
                // With only the current scale sent, the operative-mode bit stays clear and
                // platform 1 keeps its starting capacity of 10000, which is 100.00 in the same
                // hundredths.
                Assert.Equal(0, h.Device.Live.Op[1] & 0x8000);
                Assert.Equal(10000, h.Device.Live.Banks[0].Cap1);
            }, "--opmode", "2", "2");
        }

        [Fact]
        public void SetOperativeMode_IndependentChannels_TheToolReadsTheNewLayout()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // Clicking the independent-channels label selects that mode; index 1 of the
                // channel list then gives two platforms.
                h.Ui(f => Click(Ctl<Label>(s, "lblIndChsMode")));
                h.Ui(f => Ctl<UComboBox>(s, "ucbChannels").SelectedIndex = 1);
                Press(h, s, "btnOpmode");
                h.Until(f => h.Device.PlatformCount == 2 && ToolScale(s).PlatformsNum == 2 && Ctl<UCheckBox>(s, "uchkSendCurrentScale").Visible && Polling(f), "two platforms read back");
                Assert.Equal(2, h.Device.Live.Mode);
            });
        }

        [Fact]
        public void Calibration_RowsAddedAndRemoved_ZeroAndPointCapturedFromTheLoad()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                h.Ui(f =>
                {
                    // the pointer comes over the "Add a point" row, then onto its "+", and clicks
                    var add = Ctl<Button>(s, "btnNewCalPoint");
                    // The row's panel gets a mouse move first, then the "+" button, so the button
                    // is shown before the click lands on it.
                    Call(Ctl<Panel>(s, "pnlNewCalPoint"), "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 1, 1, 0));
                    Call(add, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 5, 5, 0));
                    Call(add, "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                });
                // The new row joins the one present at start, which gives two visible rows;
                // deleting the last one brings the count back to one.
                Assert.Equal(2, h.Ui(f => All(s).OfType<UCalPoint>().Count(p => p.Visible)));
                Press(h, () => Find<Button>(All(s).OfType<UCalPoint>().Last(), "btnDelete"));
                Assert.Equal(1, h.Ui(f => All(s).OfType<UCalPoint>().Count(p => p.Visible)));
                StartCalibration(h, s);
                int adc = CaptureZeroAndPoint1(h, s, 100.5);
                Assert.InRange(h.Device.Live.Banks[0].Adc(1), adc - 1, adc + 1);
                Assert.Equal(2, h.Device.CalStatus);
            });
        }

        [Fact]
        public void Calibration_RowAddedAndRemoved_BeforeTheIndicatorAnswers()
        {
            Run(new string[0], dir =>
            {
                string config = Path.Combine(dir, "Config.xml");
                File.WriteAllText(config, File.ReadAllText(config).Replace("<Id>0</Id>", "<Id>5</Id>"));    // an Id the indicator (1) does not answer
            }, h =>
            {
                // OpenScale is not used here: it would wait for polling, which never starts while
                // the indicator does not answer.
                h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.LinkedTool is UScale), "lblToolTitle")));
                var s = h.Ui(Tool);
                // The click goes straight to the "+" button, without the mouse moves that the
                // connected test sends first.
                h.Ui(f => Call(Ctl<Button>(s, "btnNewCalPoint"), "OnMouseClick", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0)));
                Press(h, () => Find<Button>(All(s).OfType<UCalPoint>().Last(), "btnDelete"));
                Assert.Equal(1, h.Ui(f => All(s).OfType<UCalPoint>().Count(p => p.Visible)));
            });
        }

        /// <summary>The indicator reports at connection whether it is sealed (legal for trade): then no calibration row can be edited.</summary>
        [Fact]
        public void Legality_ReadAtConnection_AppliesToEveryCalibrationRow()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // Joins the Enabled state of each visible row, for example "True,True" for two
                // editable rows.
                Func<frmMain, string> rows = f => string.Join(",", All(s).OfType<UCalPoint>().Where(p => p.Visible).Select(p => p.Enabled));
                Assert.Equal("False", h.Ui(rows));
                // unsealed, with a second point stored; the program connects again
                h.DeviceInput("lock off");
                var b = h.Device.Live.Banks[0];
                // Point 2 doubles both the weight and the span from zero: with zero 1000 and point
                // 1 at 5000, point 2 goes to 9000, a span of 8000 against 4000.
                b.SetPoint(2, 2 * b.W(1), 2 * b.Adc(1) - b.Adc(0));
                b.Cal[0] = 2;
                // Going off-line and back makes the program connect again, which is when it reads
                // the seal and the stored points.
                h.Ui(f => Click(Find<XSpeedTool.BaseUserControls.USlide>(f, "usldOffline")));
                h.Until(f => (bool)Get(f, "_WorkOffLine"), "off-line");
                h.Ui(f => Click(Find<XSpeedTool.BaseUserControls.USlide>(f, "usldOffline")));
                h.Until(f => rows(f).Split(',').Length == 2 && Polling(f), "connected again, two rows shown", 60);
                Assert.Equal("True,True", h.Ui(rows));
            }, "--control", "lock on");
        }

        [Fact]
        public void Capture_WhileTheWeightMoves_FailsAndKeepsThePoint()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // The stored zero is kept to prove that a failed capture leaves it unchanged.
                int zero = h.Device.Live.Banks[0].Adc(0);
                StartCalibration(h, s);
                // The noise keeps the weight from settling, so the indicator refuses the zero
                // capture.
                h.DeviceInput("noise 3000");
                Press(h, s, "btnCaptureZero");
                h.Until(f => h.Device.CalStatus == 3 && s.ScaleStatus == UScale.eScaleStatus.WaitingCalibration && Polling(f), "acquisition error, zero still to capture");
                Assert.Equal(zero, h.Device.Live.Banks[0].Adc(0));
            });
        }

        [Fact]
        public void DeadLoad_CapturedAsZero_TheSpanMovesWithIt()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                var b = h.Device.Live.Banks[0];
                // A dead-load capture moves the zero to the ADC of the present 5 kg load and must
                // shift point 1 by the same amount, so the span stays the same.
                int span = b.Adc(1) - b.Adc(0);
                StartCalibration(h, s);
                int adc = Load(h, 5);
                Press(h, s, "btnCaptureDL");
                h.Until(f => h.Device.CalStatus == 2 && Ctl<Label>(s, "lblCalADC0").Text == h.Device.Live.Banks[0].Adc(0) + " ADC" && Polling(f), "dead load captured");
                Assert.InRange(h.Device.Live.Banks[0].Adc(0), adc - 1, adc + 1);
                Assert.Equal(span, h.Device.Live.Banks[0].Adc(1) - h.Device.Live.Banks[0].Adc(0));
            });
        }

        [Fact]
        public void TheoreticalCalibration_FromCellData_ThePointsComeBack()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                StartCalibration(h, s);
                h.Ui(f =>
                {
                    Ctl<UTextBox>(s, "utxtLCCapacity").TextValue = "100.00";
                    Ctl<UTextBox>(s, "utxtLCOutput").TextValue = "1.50000";
                    Ctl<UTextBox>(s, "utxtDaedLoad").TextValue = "10.000";
                });
                Press(h, s, "btnSetThCalib");
                // The first row shows the dead load plus the full span: 10 kg of 100 kg gives
                // 162016, and 100 kg at 1.5 mV/V gives 1.5 × 1080108 = 1620162.
                h.Until(f => All(s).OfType<UCalPoint>().First().ADC == (162016 + 1620162) + " ADC" && Polling(f), "theoretical points shown");
                Assert.Equal(162016, h.Device.Saved.Banks[0].Adc(0));           // 10 kg of 100 kg at 1.5 mV/V, 1 080 108 points per mV/V
                // The cell output 1.50000 mV/V is kept in hundred-thousandths, so it is read back
                // as 150000.
                Assert.Equal(150000, h.Ui(f => ((TallaLin.Scale)Get(f, "_Scale")).CellDataValue.Sensitivity));

                // 5 mV/V with a dead load of 60 kg reaches 8 mV/V at capacity, more than the converter takes:
                // the indicator answers a calibration error, and the program goes back to reading the weight.
                StartCalibration(h, s);
                h.Ui(f =>
                {
                    Ctl<UTextBox>(s, "utxtLCOutput").TextValue = "5.00000";
                    Ctl<UTextBox>(s, "utxtDaedLoad").TextValue = "60.000";
                });
                Press(h, s, "btnSetThCalib");
                h.Until(f => h.Device.CalStatus == 5 && Polling(f), "calibration error, weights read again");
                // The refused calibration leaves the stored zero from the first theoretical
                // calibration in place.
                Assert.Equal(162016, h.Device.Saved.Banks[0].Adc(0));
            });
        }

        [Fact]
        public void EndCalibration_StoresThePointsAndRereadsTheCellData()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                StartCalibration(h, s);
                CaptureZeroAndPoint1(h, s, 100.5);
                int adc = h.Device.Live.Banks[0].Adc(1);
                Press(h, s, "btnEndCalib");
                // The cell's mV/V is read as a 32-bit register divided by 1e5 and formatted with
                // five decimals in invariant culture, the same form the text box shows.
                h.Until(f => h.Device.Saved.Banks[0].Adc(1) == adc && Ctl<UTextBox>(s, "utxtLCOutput").TextValue == (DeviceStandIn.Reg.Get32(h.Device.Saved.Banks[0].Cell, 2) / 1e5).ToString("0.00000", System.Globalization.CultureInfo.InvariantCulture) && Polling(f), "calibration stored, cell data shown");
                Assert.NotEqual("2.00000", h.Ui(f => Ctl<UTextBox>(s, "utxtLCOutput").TextValue));
            });
        }

        [Fact]
        public void CancelCalibration_TheLastStoredCalibrationComesBack()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // The saved zero is the value that Cancel must bring back into the live bank.
                int zero = h.Device.Saved.Banks[0].Adc(0);
                StartCalibration(h, s);
                Load(h, 3);
                Press(h, s, "btnCaptureZero");
                // The zero captured at 3 kg changes only the live bank; the wait needs it to
                // differ from the saved zero before Cancel is pressed.
                h.Until(f => h.Device.Live.Banks[0].Adc(0) != zero && s.ScaleStatus == UScale.eScaleStatus.Calibrating && Polling(f), "zero captured at 3 kg");
                Press(h, s, "btnCancelCalib");
                // After Cancel the live zero, the zero label and the tool's Idle status must all
                // match the stored calibration.
                h.Until(f => h.Device.Live.Banks[0].Adc(0) == zero && Ctl<Label>(s, "lblCalADC0").Text == zero + " ADC" && s.ScaleStatus == UScale.eScaleStatus.Idle && Polling(f), "stored zero back");
                Assert.Equal(0, h.Device.CalStatus);
            });
        }

        [Fact]
        public void AdvancedSettings_OkCopiesIntoTheScale_CancelCloses()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // the indicator holds a zero-tracking count that the list does not offer: Ok keeps it
                h.Device.Live.Banks[0].Metro[16] = 3;
                Press(h, s, "btnReceive");
                h.Until(f => ((TallaLin.Scale)Get(f, "_Scale")).ZeroTrackingDivisions == 3 && Polling(f), "received");
                // One pass confirms a zero band of 20 with Ok; the second types 30 and cancels, so
                // 20 must still hold after both.
                foreach (var (zero, button) in new[] { ("20", "btnOk"), ("30", "btnCancel") })
                {
                    // The settings open in a modal frmOverlap, so the press is queued and the test
                    // goes on to find the window.
                    Press(h, s, "btnAdvancedSettings", later: true);
                    h.Until(f => Application.OpenForms.OfType<frmOverlap>().Any(o => o.Visible), "advanced settings shown");
                    h.Ui(f =>
                    {
                        var a = All(Application.OpenForms.OfType<frmOverlap>().Single()).OfType<UAdvancedScaleSettings>().Single();
                        ((UTextBox)Get(a, "utxtZeroBand")).TextValue = zero;
                        Click((Button)Get(a, button));
                    });
                    // The test waits for the modal loop to end as well, since the form can be gone
                    // while its ShowDialog has not yet returned.
                    h.Until(f => !Application.OpenForms.OfType<frmOverlap>().Any() && NoModalLoop(), "advanced settings closed");
                    Assert.Equal(20, h.Ui(f => ((TallaLin.Scale)Get(f, "_Scale")).ZeroPerc));
                    // The program's scale and the tool's scale must both hold the confirmed value
                    // after each pass.
                    Assert.Equal(20, h.Ui(f => ToolScale(s).ZeroPerc));
                }
                // The zero-tracking count of 3, which the list does not offer, survives both the
                // Ok and the Cancel.
                Assert.Equal(3, h.Ui(f => ((TallaLin.Scale)Get(f, "_Scale")).ZeroTrackingDivisions));
            });
        }

        [Fact]
        public void SetupBackedUpToAMotFile_RestoredIntoTheIndicator_TheProgramReconnects()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                // The file sits next to the pty link in the temp folder that Run deletes at the
                // end.
                string mot = Path.Combine(Path.GetDirectoryName(h.Port), "setup.mot");
                // Backup opens a file dialog, so the press is queued and ChooseFile answers the
                // dialog.
                Press(h, s, "btnBackupConfig", later: true);
                Dialogs.ChooseFile(h, mot);
                h.Until(f => File.Exists(mot) && Polling(f), "setup saved");
                Assert.StartsWith("S224000000", File.ReadLines(mot).First());
                h.DeviceInput("opmode 1 4");                       // another layout, taken up by the tool
                Press(h, s, "btnReceive");
                h.Until(f => ToolScale(s).PlatformsNum == 1 && Polling(f), "one platform read");
                Press(h, s, "btnRestoreConfig", later: true);
                Dialogs.ChooseFile(h, mot);
                // The restore brings back the two-platform layout saved from the "--opmode 2 2"
                // start; 90 s leaves room for the indicator to restart and be read again.
                h.Until(f => h.Device.PlatformCount == 2 && ToolScale(s).PlatformsNum == 2 && Polling(f), "setup restored, indicator restarted and read again", 90);
            }, "--opmode", "2", "2");
        }

        [Fact]
        public void Restore_FromAFileWithABadChecksum_RefusedWithAMessage()
        {
            Run(h =>
            {
                var s = OpenScale(h);
                string mot = Path.Combine(Path.GetDirectoryName(h.Port), "bad.mot");
                File.WriteAllText(mot, "S2080000000102030400\n");         // the checksum of this record is ED
                Press(h, s, "btnRestoreConfig", later: true);
                Dialogs.ChooseFile(h, mot);
                // The message text is read from the private field msgbox_text of the message box
                // form.
                h.Until(f => Application.OpenForms.Cast<Form>().Any(m => m.GetType().Name == "MessageBoxForm" && ((string)Get(m, "msgbox_text")).StartsWith("File format error (line 1")), "format error shown");
                // The message is closed directly rather than through its OK button; the next wait
                // checks that its modal loop has ended.
                h.Ui(f => Application.OpenForms.Cast<Form>().Single(m => m.GetType().Name == "MessageBoxForm").Close());
                h.Until(f => NoModalLoop() && Polling(f), "message closed, polling again");
                Assert.NotEqual(28, h.Device.CmdLast);
            });
        }
    }
}
