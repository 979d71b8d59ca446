using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using TallaLin.BaseUserControls;
using TallaLin.Filters;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// The Analysis tool's jobs, each from the program's start (licence dialog, Try DEMO): with the
    /// indicator stand-in streaming captures, and off-line (the on-line switch off) on recordings
    /// opened through the program's own file dialog.
    /// </summary>
    [Collection("Program")]
    public class AnalysisJobsTests
    {
        // ---- helpers (they run in the program's domain) ----

        static UAnalysis A(frmMain f) => All(f).OfType<UAnalysis>().First();
        /// <summary>
        /// Controls are looked up by designer name below the Analysis control, not the whole form;
        /// lblWeight and usldOffline are searched from the form with Find instead.
        /// </summary>
        static T C<T>(frmMain f, string name) where T : Control => Find<T>(A(f), name);
        /// <summary>
        /// Entries of a list panel in child order: pnlWeighs holds recordings, pnlFilters holds
        /// kept filter chains. Open and Captured wait on this count to know that an item arrived.
        /// </summary>
        static List<UWeigh> Items(frmMain f, string panel = "pnlWeighs") => C<Panel>(f, panel).Controls.OfType<UWeigh>().ToList();
        /// <summary>
        /// The recording now selected in the list; with no selection the cast gives null and
        /// reading ScaleDataItem throws.
        /// </summary>
        static TallaLin.ScaleData Shown(frmMain f) => ((UWeigh)Get(A(f), "_SelectedWeigh")).ScaleDataItem;
        static double[] Kg(TallaLin.ScaleData d) => Enumerable.Range(0, d.WeightData.GetLength(0)).Select(i => d.WeightData[i, 1]).ToArray();
        /// <summary>
        /// Work is in progress if the wait flag is set, the wait picture is visible (a missing
        /// picture counts as not visible) or either background worker is busy; results are read
        /// only after this turns false, since filtering and splitting finish on those workers.
        /// </summary>
        static bool Busy(frmMain f) => (bool)Get(A(f), "_Waiting") || ((Control)Get(A(f), "_WaitingPicture"))?.Visible == true || ((BackgroundWorker)Get(A(f), "_BgdWorker")).IsBusy || ((BackgroundWorker)Get(A(f), "_SplitWorker")).IsBusy;
        /// <summary>
        /// Commands are sent only when the communication manager allows them and no analysis work
        /// is running; the tests use this as "connected and idle".
        /// </summary>
        static bool CommandAllowed(frmMain f) => (bool)Call(Get(f, "_CommunicationManager"), "IsCommandAllowed") && !Busy(f);

        /// <summary>Clicks the button as soon as it is enabled and the program takes commands (the click happens in the same UI call as the check).</summary>
        static void ClickWhenAllowed(ProgramHarness h, string button) =>
            h.Until(f => { if (!CommandAllowed(f) || !C<Button>(f, button).Enabled) return false; Click(C<Button>(f, button)); return true; }, button + " clicked");
        /// <summary>
        /// Label text as shown, for exact comparisons.
        /// </summary>
        static string Label(frmMain f, string name) => C<Label>(f, name).Text;
        /// <summary>
        /// Second space-separated token as an invariant number: "T1 0.500 s" gives 0.5. A label
        /// with no space throws here.
        /// </summary>
        static double Value(frmMain f, string name) => double.Parse(Label(f, name).Split(' ')[1], CultureInfo.InvariantCulture);
        /// <summary>
        /// The newest visible window other than the main form, for message boxes and dialogs; null
        /// once none is left, which the waits use to see it closed.
        /// </summary>
        static Form Top() => Application.OpenForms.Cast<Form>().LastOrDefault(x => x.Visible && !(x is frmMain));

        /// <summary>Clicks c after the current call returns, for clicks that open a modal window.</summary>
        static void Later(ProgramHarness h, Func<frmMain, Control> c) => h.Ui(f => { f.BeginInvoke(new MethodInvoker(() => Click(c(f)))); });

        /// <summary>Waits for a message box, answers it with its first button (OK, Yes) and returns its text.</summary>
        static string Message(ProgramHarness h)
        {
            // The message box is recognised by its type name, as it is not a public type here.
            h.Until(f => Top()?.GetType().Name == "MessageBoxForm", "a message");
            // Text and buttons come from the box's msgbox_text and buttons members; button 0 is
            // the first one shown, so an OK or Yes answer.
            string text = h.Ui(f => { var m = Top(); string t = (string)Get(m, "msgbox_text"); Click(((Button[])Get(m, "buttons"))[0]); return t; });
            // Waiting for the main form to be enabled again keeps the next step from running while
            // the modal loop is still unwinding.
            h.Until(f => Top() == null && f.Enabled, "the message closed");
            return text;
        }

        /// <summary>Opens a recording (weighs panel shown) or a filter chain (filters panel shown) through the Open dialog.</summary>
        static void Open(ProgramHarness h, string path)
        {
            // The extension picks the panel that must grow: .xsf is a filter chain, anything else
            // a recording.
            string panel = path.EndsWith(".xsf") ? "pnlFilters" : "pnlWeighs";
            // The count is taken before opening so the wait below needs exactly one new item; a
            // file that adds nothing makes Open time out, so the malformed-file test calls the
            // dialog steps itself.
            int n = h.Ui(f => Items(f, panel).Count);
            // The Open label shows the file dialog modally, so the click is queued with Later and
            // ChooseFile answers the dialog from outside.
            Later(h, f => C<Label>(f, "lblOpenItem"));
            Dialogs.ChooseFile(h, path);
            h.Until(f => Items(f, panel).Count == n + 1 && !Busy(f), "loaded");
        }

        /// <summary>The on-line switch turned off, as a user does at the start.</summary>
        static void Offline(ProgramHarness h)
        {
            // Clicking the slide is the user's own way off-line; the test then waits for the main
            // form's _WorkOffLine flag instead of assuming the click took effect at once.
            h.Ui(f => Click(Find<XSpeedTool.BaseUserControls.USlide>(f, "usldOffline")));
            h.Until(f => (bool)Get(f, "_WorkOffLine"), "off-line");
        }

        /// <summary>Writes a recording (.xsd) of kg(t) sampled at rate, in the layout the program saves, and returns its path.</summary>
        static string Recording(string name, Func<double, double> kg, double seconds, int rate = 80)
        {
            // a folder that stays: the file dialog remembers the last one it used
            string dir = Path.Combine(Path.GetTempPath(), "xst-analysis", Guid.NewGuid().ToString("N"));
            // A new GUID folder on every call, so files from earlier runs or tests never collide
            // by name.
            Directory.CreateDirectory(dir);
            // Sample count is seconds times rate, truncated: 3 s at 80 Hz gives 240 samples, the
            // length SaveAndOpen checks after the round trip.
            int n = (int)(seconds * rate);
            // Header in the key= value layout the program reads; Values must equal the number of
            // sample lines, which the malformed-file test breaks on purpose.
            var sb = new StringBuilder("Description=" + name + "\nHwId= 24\nCheckApp= true\nRefWeightComputation= true\nCaptureType= Start/stop\nUnit= kg\n" +
                "Capacity= 10000\nDivision= 1\nDecimals= 2\nCalib. weight= 10000\nADC 0= 0\nADC 1= 1000000\nADC rate= " + rate + "\nValues= " + n + "\nZero= 0\n");
            // Sample i is taken at i / rate seconds, and each kg value is written times 10000 and
            // rounded: 40 kg becomes 400000, sample 80 lies at 1.0 s.
            for (int i = 0; i < n; i++) sb.Append((int)Math.Round(kg((double)i / rate) * 10000)).Append('\n');
            string path = Path.Combine(dir, name + ".xsd");
            File.WriteAllText(path, sb.ToString());
            return path;
        }

        /// <summary>
        /// Pulse k covers the odd second 2k+1 to 2k+2: t = 1.2 gives kg[0], t = 3.5 gives kg[1], t
        /// = 2.5 gives 0, and seconds past the last pulse give 0.
        /// </summary>
        static double Pulses(double t, params double[] kg) => (int)t % 2 == 1 && (int)t / 2 < kg.Length ? kg[(int)t / 2] : 0;  // 1 s pulses at 1, 3, 5 s

        /// <summary>A left drag on the chart from time (or frequency) x1 to x2.</summary>
        static void Drag(frmMain f, double x1, double x2)
        {
            // Chart values are turned into pixels with the axis's own ToPixel over the plot
            // rectangle, so the drag lands on the wanted times whatever the window size.
            var chart = C<Chart>(f, "crtGraphic");
            var area = chart.ChartAreas[0];
            var rect = (Rectangle)Call(area, "PlotRect");
            int y = rect.Top + rect.Height / 2, p1 = (int)(float)Call(area.AxisX, "ToPixel", x1, rect), p2 = (int)(float)Call(area.AxisX, "ToPixel", x2, rect);
            // Down, move and up go straight to the chart's protected mouse handlers, as a real
            // left drag would, at mid height of the plot.
            Call(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, p1, y, 0));
            Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, p2, y, 0));
            Call(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, p2, y, 0));
        }

        /// <summary>Right click on the chart, then the entry of the menu it shows.</summary>
        static void ChartMenu(frmMain f, string entry)
        {
            // A right button release at a fixed point in the plot opens the chart's context menu.
            Call(C<Chart>(f, "crtGraphic"), "OnMouseUp", new MouseEventArgs(MouseButtons.Right, 1, 200, 150, 0));
            // The open menu is found through the ToolStripManager's non-public static list of weak
            // references, taking the last visible ContextMenuStrip.
            var strips = (List<WeakReference>)typeof(ToolStripManager).GetField("toolstrips", BindingFlags.Static | BindingFlags.NonPublic).GetValue(null);
            var menu = strips.Select(w => w.Target).OfType<ContextMenuStrip>().LastOrDefault(m => m.Visible);
            // The failure text lists every tool strip still alive and whether it is visible, plus
            // the current time selection, to show why no menu appeared.
            if (menu == null) throw new Exception("no menu: " + string.Join(",", strips.Select(w => w.Target?.GetType().Name + (w.Target is Control c ? c.Visible + "" : ""))) + " sel " + Get(A(f), "_TimeSelection"));
            var item = menu.Items.Cast<ToolStripItem>().First(i => i.Text == entry);
            // The menu is closed before the item's click, so the action runs with no menu left
            // open, as after a user's click.
            menu.Close();
            item.PerformClick();
        }

        /// <summary>Picks a capture kind and its values, and clicks Start capture once the program takes commands.</summary>
        static void StartCapture(ProgramHarness h, int kind, string start = "", string stop = "")
        {
            // Capture kinds by combo index as the tests use them: 0 start/stop, 1 time, 2 load
            // pulse, 3 load step, 4 unload step, 5 unload pulse, 6 to 9 photocells; start and stop
            // are the trigger texts, empty when unused.
            h.Ui(f => { C<UComboBox>(f, "ucboCapture").SelectedIndex = kind; C<UTextBox>(f, "utxtStart").TextValue = start; C<UTextBox>(f, "utxtStop").TextValue = stop; });
            ClickWhenAllowed(h, "btnCapture");
            // The button's caption switching to Stop capture is the sign that the program accepted
            // the start.
            h.Until(f => C<Button>(f, "btnCapture").Text == "Stop capture", "capturing");
        }

        static TallaLin.ScaleData Captured(ProgramHarness h, int count)
        {
            // A capture ends when the list holds count recordings, the button reads Start capture
            // again and no analysis work runs; 20 is passed to Until because triggers wait for
            // device input first.
            h.Until(f => Items(f).Count == count && C<Button>(f, "btnCapture").Text == "Start capture" && !Busy(f), "recording W" + count, 20);
            // Captures are named W1, W2 and so on in the order they arrive.
            Assert.Equal("W" + count, h.Ui(f => Items(f).Last().Value));
            return h.Ui(f => Items(f).Last().ScaleDataItem);
        }

        // ---- 1. capture ----

        [Fact]
        public void Capture_StartStop_PlotsLive_StopAddsTheRecording()
        {
            Run(h =>
            {
                // Kind 0 records from the click until the next click of the same button.
                StartCapture(h, 0);
                h.DeviceInput("pulse 30 1.5");
                // The pulse must reach the live series during the capture, not only the final
                // recording.
                h.Until(f => ((Series)Get(A(f), "_CapturingSeries")).Points.Any(p => p.YValues[0] > 29.9), "the pulse plotted live");
                h.Until(f => ((Series)Get(A(f), "_CapturingSeries")).Points.Last().YValues[0] < 0.05, "and its end");
                h.Ui(f => Click(C<Button>(f, "btnCapture")));
                var w = Kg(Captured(h, 1));
                Assert.InRange(w.Max(), 29.9, 30.1);
                Assert.InRange(w.Last(), -0.05, 0.05);
                Assert.Equal(100, h.Ui(f => Shown(f).ScaleObj.Rate));       // 400 Hz nominal on 4 channels
                Assert.False(h.Device.Streaming);
            });
        }

        [Fact]
        public void Capture_TimeAndLoadTriggers_RecordTheirWindows()
        {
            Run(h =>
            {
                // Time capture of "1": between 50 and 100 samples at the 100 Hz of this setup, so
                // 0.5 to 1 s.
                StartCapture(h, 1, "1");
                Assert.InRange(Kg(Captured(h, 1)).Length, 50, 100);

                StartCapture(h, 2, "20", "10");                              // load pulse: from 20 kg up to 10 kg down
                h.DeviceInput("pulse 40 1.5");
                // Load pulse 20/10: recording starts before the rise through 20 kg and ends after
                // the fall through 10 kg, so the 40 kg peak is inside.
                var w = Kg(Captured(h, 2));
                Assert.True(w[0] < 20 && w.Max() > 39.9 && w.Last() <= 10, "load pulse");

                StartCapture(h, 3, "10", "30");                              // load step
                h.DeviceInput("load 40");
                w = Kg(Captured(h, 3));
                // Load step 10/30: the first sample is below 10 kg, the last already past 30 kg.
                Assert.True(w[0] < 10 && w.Last() >= 30, "load step");

                StartCapture(h, 4, "30", "10");                              // unload step
                h.DeviceInput("load 0");
                w = Kg(Captured(h, 4));
                // Unload step 30/10 from 40 kg down to 0: starts above 30, ends at or below 10.
                Assert.True(w[0] > 30 && w.Last() <= 10, "unload step");

                h.DeviceInput("load 40");
                // An unload pulse needs load on the scale before the capture starts, so the test
                // waits for the display to read 40.00.
                h.Until(f => Find<Label>(f, "lblWeight").Text == "40.00", "40 kg on the scale");
                StartCapture(h, 5, "10", "30");                              // unload pulse
                h.DeviceInput("pulse 0 1.5");
                w = Kg(Captured(h, 5));
                // Unload pulse 10/30: starts loaded, dips near 0, ends back above 30 kg.
                Assert.True(w[0] > 10 && w.Min() < 0.1 && w.Last() >= 30, "unload pulse");
            });
        }

        [Fact]
        public void Capture_Photocells_RecordTheirEdges()
        {
            Run(h =>
            {
                // One play per photocell kind, photocell 2 following photocell 1 by 0.5 s; the
                // first two kinds trigger on the edges, the last two record for a time.
                string[][] plays =
                {
                    new[] { "photocell 1 on", "after 0.5 photocell 2 on" },     // triggers, high
                    new[] { "photocell 1 off", "after 0.5 photocell 2 off" },   // triggers, low
                    new[] { "photocell 1 on", "after 0.5 photocell 2 on" },     // time, high
                    new[] { "photocell 1 off", "after 0.5 photocell 2 off" },   // time, low
                };
                for (int k = 0; k < 4; k++)
                {
                    // Kinds 6 to 9; the two time kinds get "2" as start value, the trigger kinds
                    // none.
                    StartCapture(h, 6 + k, k < 2 ? "" : "2");
                    h.DeviceInput("load 20");
                    foreach (string line in plays[k]) h.DeviceInput(line);
                    var d = Captured(h, k + 1);
                    Assert.Single(d.PhCell1Edge);
                    Assert.Single(d.PhCell2Edge);
                    // Edges are sample indexes, so 0.5 s at 100 Hz is about 50 apart.
                    Assert.InRange(d.PhCell2Edge[0] - d.PhCell1Edge[0], 45, 55);          // 0.5 s at 100 Hz
                    // The load goes back to 0 so the next round starts unloaded.
                    h.DeviceInput("load 0");
                }
            });
        }

        [Fact]
        public void Capture_Photocells_RefusedByAnIndicatorWithoutCheckApplication()
        {
            Run(h =>
            {
                h.Until(f => CommandAllowed(f), "connected");
                h.Ui(f => C<UComboBox>(f, "ucboCapture").SelectedIndex = 6);
                // The refusal is a modal message box, so the click is queued with Later and
                // answered by Message.
                Later(h, f => C<Button>(f, "btnCapture"));
                Assert.Equal("Capture type not allowed with the connected indicator", Message(h));
                Assert.False(h.Device.Streaming);
                Assert.Equal("Start capture", h.Ui(f => C<Button>(f, "btnCapture").Text));
            }, "--control", "checkapp off");
        }

        // ---- 2-10, 12: off-line ----

        [Fact]
        public void Filters_ChangeAndRefresh_AndTheUnstableFilterWarning_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                // One 40 kg pulse from 1 to 2 s in 3 s at 80 Hz.
                Open(h, Recording("P", t => Pulses(t, 40), 3));
                h.Ui(f =>
                {
                    foreach (var n in new[] { "uFilter1", "uFilter2", "uFilter3" }) C<UFilter>(f, n).FilterEnabled = true;
                    C<UFilter>(f, "uFilter1").FilterValue = 2;
                    // Selective 2 at 10 Hz, below the 40 Hz half rate, so it is accepted.
                    C<UFilter>(f, "uFilter3").FilterValue = 10;                                 // notch below half the rate (80 Hz)
                    Click(C<Button>(f, "btnRefresh"));
                });
                h.Until(f => !Busy(f), "filtered");
                // Expected chain for the three enabled filters, in this order of ids.
                Assert.Equal(new[] { "AT", "LP", "KL", "NT" }, h.Ui(f => Shown(f).FilterChain.Select(x => x.Id).ToArray()));
                Assert.Equal(3, h.Ui(f => C<Chart>(f, "crtGraphic").Series.Count));           // one line per filter
                // Sample 85 at 80 Hz lies at 1.0625 s, 0.0625 s after the step to 40 kg; a 2 Hz
                // low pass must still be well below 40 there but already above 1.
                double late = h.Ui(f => Shown(f).FilteredValue(1, 85));                          // low pass 2 Hz, 0.06 s after the step to 40 kg
                Assert.InRange(late, 1, 30);
                // 60 Hz is above half of 80 Hz, which must raise the coarse filter warning,
                // answered with OK.
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterValue = 60; Click(C<Button>(f, "btnRefresh")); });    // cut-off above half the rate
                Assert.Equal("Warning: Coarse filter could generate unstable or stuck weight, use a higher rate", Message(h));
            });
        }

        [Fact]
        public void Spectrum_ShowsTheVibration_WithFrequencySelection_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                // An 8 Hz, 2 kg swing around 20 kg; 6.4 s at 80 Hz gives 512 samples.
                Open(h, Recording("V", t => 20 + 2 * Math.Sin(2 * Math.PI * 8 * t), 6.4));
                h.Ui(f => { C<UCheckBox>(f, "uchkRawData").Checked = true; C<UCheckBox>(f, "uchkSpectrum").Checked = true; });
                h.Until(f => !Busy(f) && C<Chart>(f, "crtGraphic").Series.Any(s => s.Name == "Spectrum"), "the spectrum");
                // Points at 2 Hz or below are skipped so the constant 20 kg part does not count as
                // the peak.
                var peak = h.Ui(f => C<Chart>(f, "crtGraphic").Series.First(s => s.Name == "Spectrum").Points.Where(p => p.XValue > 2).OrderBy(p => -p.YValues[0]).First().XValue);
                Assert.InRange(peak, 7.5, 8.5);
                // With no selection the second frequency cursor sits at the top of the band, 80 /
                // 2 = 40 Hz.
                Assert.Equal("F2 40.0 Hz", h.Ui(f => Label(f, "lblSelection2X")));                 // whole band up to half the rate
                // Selection in the spectrum is in Hz: a drag from 5 to 10 Hz.
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 5, 10); });
                Assert.InRange(h.Ui(f => Value(f, "lblSelection1X")), 4.8, 5.2);
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionDeltaX")), 4.6, 5.4);
                Assert.EndsWith("dB", h.Ui(f => Label(f, "lblSelectionMaxY")));
            });
        }

        [Fact]
        public void Selection_Statistics_ExpandNarrowMoveAndClear_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                Open(h, Recording("P", t => Pulses(t, 40), 3));
                h.Ui(f => { C<UCheckBox>(f, "uchkRawData").Checked = true; Click(C<Button>(f, "btnRefresh")); });
                h.Until(f => !Busy(f), "drawn");
                // The window 0.5 to 1.5 s is half before the pulse (0 kg) and half on it (40 kg).
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 0.5, 1.5); });
                double t1 = h.Ui(f => Value(f, "lblSelection1X")), t2 = h.Ui(f => Value(f, "lblSelection2X"));
                Assert.InRange(t1, 0.45, 0.55);
                Assert.InRange(t2, 1.45, 1.55);
                Assert.Equal(40.0, h.Ui(f => Value(f, "lblSelectionMaxY")));
                Assert.Equal(0.0, h.Ui(f => Value(f, "lblSelectionMinY")));
                // Equal halves of 0 and 40 give a mean of 20 and a standard deviation of 20, hence
                // both ranges.
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionAvgValue")), 19, 21);             // half the window on the pulse
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionStdDevValue")), 19, 21);

                // The selection buttons get mouse down and up through their handlers rather than
                // Click, as the tests use them.
                void Press(string button) => h.Ui(f => { var b = C<Button>(f, button); Call(b, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)); Call(b, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0)); });
                // Cursors are sample indexes in _TimeSelection; times follow as index / 80.
                int[] Cursors() => h.Ui(f => { var s = Get(A(f), "_TimeSelection"); return new[] { (int)Get(s, "Cursor1Index"), (int)Get(s, "Cursor2Index") }; });
                var c = Cursors();
                // Expanding moves each cursor one sample outward, narrowing undoes it, moving
                // shifts both by one.
                Press("btnExpandOut");                                                           // one sample each side
                Assert.Equal(new[] { c[0] - 1, c[1] + 1 }, Cursors());
                Assert.Equal((c[0] - 1) / 80.0, h.Ui(f => Value(f, "lblSelection1X")), 3);
                Press("btnNarrowIn");
                Assert.Equal(c, Cursors());
                Press("btnMoveRight");
                Assert.Equal(new[] { c[0] + 1, c[1] + 1 }, Cursors());
                h.Ui(f => Click(C<Button>(f, "btnClearSelection")));
                // Clearing puts cursor 1 back at the start, 0.000 s.
                Assert.Equal("T1 0.000 s", h.Ui(f => Label(f, "lblSelection1X")));                // the whole recording again
            });
        }

        [Fact]
        public void Zoom_WheelPanAndReset_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                Open(h, Recording("P", t => Pulses(t, 40), 5));
                h.Ui(f => { C<UCheckBox>(f, "uchkRawData").Checked = true; Click(C<Button>(f, "btnRefresh")); });
                h.Until(f => !Busy(f), "drawn");
                double[] View(frmMain f) { var x = C<Chart>(f, "crtGraphic").ChartAreas[0].AxisX.ScaleView; return new[] { x.ViewMinimum, x.ViewMaximum }; }
                var full = h.Ui(View);
                // One wheel notch (delta 120) over the plot must shrink the shown range by 1.5.
                h.Ui(f => Call(C<Chart>(f, "crtGraphic"), "OnMouseWheel", new MouseEventArgs(MouseButtons.None, 0, 250, 150, 120)));
                var zoomed = h.Ui(View);
                Assert.Equal((full[1] - full[0]) / 1.5, zoomed[1] - zoomed[0], 3);
                h.Ui(f =>
                {
                    var chart = C<Chart>(f, "crtGraphic");
                    // Dragging left by 30 pixels pans the view to later times and keeps its width.
                    Call(chart, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 250, 150, 0));
                    Call(chart, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 220, 150, 0));
                    Call(chart, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 220, 150, 0));
                });
                var panned = h.Ui(View);
                Assert.True(panned[0] > zoomed[0], "panned to later times");
                Assert.Equal(zoomed[1] - zoomed[0], panned[1] - panned[0], 3);
                // The zoom picture resets the view to the full range read before zooming.
                h.Ui(f => Click(C<PictureBox>(f, "picZoom")));
                Assert.Equal(full, h.Ui(View));
            });
        }

        /// <summary>Check settings through the dialog (frmCheckSettings): post trigger (or mode) at 20 kg, 0.2 s settling, 0.3 s measuring.</summary>
        static void ExportCheckSettings(ProgramHarness h, int startRefMode = 0, TallaLin.Scale.CheckSettings.eCheckMode mode = TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger)
        {
            // Later, because the check settings dialog is modal.
            Later(h, f => C<Button>(f, "btnCheckSettings"));
            h.Until(f => Top() is frmCheckSettings, "the check settings dialog");
            h.Ui(f =>
            {
                var u = ((frmCheckSettings)Top()).CheckTool;
                var rate = (UComboBox)Get(u, "ucboRate");
                var weigh = (UWeigh)Get(A(f), "_SelectedWeigh");
                // The rate comes from the selected recording's scale when there is one, otherwise
                // from the analysis control's scale.
                int real = (weigh != null ? weigh.ScaleDataItem.ScaleObj : A(f).ScaleObj).Rate;
                // The rate is chosen only if none is selected, by the entry whose real rate
                // matches, so an existing choice stays.
                if (rate.SelectedIndex < 0) rate.SelectedIndex = rate.Items.Cast<TallaLin.Scale.AdcRateMap>().ToList().FindIndex(r => r.RealRate == real);
                ((UComboBox)Get(u, "ucboMode")).SelectedIndex = (int)mode;
                ((UTextBox)Get(u, "utxtThreshold")).TextValue = "20";
                ((UTextBox)Get(u, "utxtSettingTime")).TextValue = "0.2";
                ((UTextBox)Get(u, "utxtMeasuringTime")).TextValue = "0.3";
                ((UTextBox)Get(u, "utxtFactor")).TextValue = "1";
                ((UComboBox)Get(u, "ucboStartRefMode")).SelectedIndex = startRefMode;
                ((UTextBox)Get(u, "utxtStartRefSettingTime")).TextValue = "0.1";
                ((UTextBox)Get(u, "utxtStartRefMeasuringTime")).TextValue = "0.2";
                // Export fills the analysis check settings and closes the dialog; the wait below
                // checks the dialog is gone and the work done.
                Click((Button)Get(u, "btnExport"));
            });
            h.Until(f => Top() == null && f.Enabled && !Busy(f), "exported");
        }

        [Fact]
        public void Overlap_ThreeRecordings_WithAverageAndDeviation_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                // Three recordings with pulses of 38, 40 and 42 kg.
                foreach (double kg in new[] { 38, 40, 42 }) Open(h, Recording("P" + kg, t => Pulses(t, kg), 3));
                h.Ui(f =>
                {
                    // Coarse and Selective 1 with Fine off: the last filter's slot (3) is not its stage in the chain (2)
                    C<UFilter>(f, "uFilter1").FilterEnabled = true;
                    C<UFilter>(f, "uFilter3").FilterEnabled = true;
                    C<UFilter>(f, "uFilter3").FilterValue = 10;
                });
                ExportCheckSettings(h);
                // Exported check settings set a time selection, the measuring window.
                Assert.NotNull(h.Ui(f => Get(A(f), "_TimeSelection")));                            // the check windows
                h.Ui(f => C<UCheckBox>(f, "uchkOverlap").Checked = true);
                h.Until(f => !Busy(f), "overlapped");
                // Overlap draws one weight line per recording.
                Assert.Equal(3, h.Ui(f => C<Chart>(f, "crtGraphic").Series.Count(s => s.Name.StartsWith("Weight"))));
                string[] data = h.Ui(f => Items(f).Select(w => ((Label)Get(w, "lblData")).Text).ToArray());
                for (int i = 0; i < 3; i++)
                {
                    var m = System.Text.RegularExpressions.Regex.Match(data[i], @"^W (\d+\.\d+)kg / σ (\d+\.\d+)kg$");
                    Assert.True(m.Success, data[i]);
                    // Recording i reports a weight within 1 kg of 38 + 2i.
                    Assert.InRange(double.Parse(m.Groups[1].Value, CultureInfo.InvariantCulture), 37.0 + 2 * i, 39.0 + 2 * i);
                }
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 1.3, 1.7); });
                // Dragging in overlap keeps its 0.4 s as the measuring window.
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionDeltaX")), 0.35, 0.45);             // the drag kept as the measuring window

                // on the photocells: recordings without photocell edges have no window, so no result
                h.Ui(f => C<UCheckBox>(f, "uchkOverlap").Checked = false);
                ExportCheckSettings(h, mode: TallaLin.Scale.CheckSettings.eCheckMode.Trigger2PhotocellsHigh);
                h.Ui(f => C<UCheckBox>(f, "uchkOverlap").Checked = true);
                h.Until(f => !Busy(f), "overlapped on the photocells");
                // With photocell triggers and no photocell edges in these recordings, every result
                // label is empty.
                Assert.Equal(new[] { "", "", "" }, h.Ui(f => Items(f).Select(w => ((Label)Get(w, "lblData")).Text).ToArray()));
            });
        }

        [Fact]
        public void ChartMenu_NewItemFromSelection_Cut_AndSplitWithThresholds_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                // Pulses of 30, 40 and 50 kg at 1, 3 and 5 s, 7 s long.
                Open(h, Recording("P", t => Pulses(t, 30, 40, 50), 7));
                h.Ui(f => { C<UCheckBox>(f, "uchkRawData").Checked = true; Click(C<Button>(f, "btnRefresh")); });
                h.Until(f => !Busy(f), "drawn");
                int[] Cursors() => h.Ui(f => { var c = Get(A(f), "_TimeSelection"); return new[] { (int)Get(c, "Cursor1Index"), (int)Get(c, "Cursor2Index") }; });
                // 2.5 to 4.5 s holds only the 40 kg pulse.
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 2.5, 4.5); });
                var sel = Cursors();
                h.Ui(f => ChartMenu(f, "Add new weigh with selected data"));
                h.Until(f => Items(f).Count == 2 && !Busy(f), "new item");
                // The new item keeps both cursor samples, hence the + 1.
                Assert.Equal(sel[1] - sel[0] + 1, h.Ui(f => Kg(Shown(f)).Length));                // 2.5 to 4.5 s, both ends
                Assert.Equal(40, h.Ui(f => Kg(Shown(f)).Max()));

                // In the new item the pulse sits near 0.5 to 1.5 s, so this window covers it.
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 0.4, 1.6); });
                var cut = Cursors();
                h.Ui(f => ChartMenu(f, "Cut selected data"));
                // Cutting removes cut[1] - cut[0] samples from the new item.
                h.Until(f => !Busy(f) && Kg(Shown(f)).Length == sel[1] - sel[0] + 1 - (cut[1] - cut[0]), "cut");
                Assert.Equal(0, h.Ui(f => Kg(Shown(f)).Max()));                                   // the pulse is gone

                h.Ui(f => Click(Items(f)[0]));
                h.Ui(f => { C<UCheckBox>(f, "uchkSelection").Checked = true; Drag(f, 0.5, 1.5); });
                // Split data opens the thresholds dialog modally, so the menu entry is chosen from
                // a queued call.
                h.Ui(f => f.BeginInvoke(new MethodInvoker(() => ChartMenu(f, "Split data"))));
                h.Until(f => Top() is frmOverlap, "the thresholds dialog");
                h.Ui(f =>
                {
                    var u = (UThresholds)Get(Top(), "_Tool");
                    ((UTextBox)Get(u, "utxtStartTh")).TextValue = "20";
                    ((UTextBox)Get(u, "utxtStopTh")).TextValue = "10";
                    Click((Button)Get(u, "btnOk"));
                });
                // Three pieces after the two items, and the wait also needs the main form's
                // _CoverLocked flag cleared.
                h.Until(f => Items(f).Count == 5 && !Busy(f) && !(bool)Get(f, "_CoverLocked"), "three pieces", 20);
                Assert.Equal(new[] { "WT 1", "WT 2", "WT 3" }, h.Ui(f => Items(f).Skip(2).Select(w => w.Value).ToArray()));
                // Each piece holds one pulse, in order of time.
                Assert.Equal(new[] { 30.0, 40.0, 50.0 }, h.Ui(f => Items(f).Skip(2).Select(w => Kg(w.ScaleDataItem).Max()).ToArray()));
            });
        }

        [Fact]
        public void List_PanelsSelectRenameDeleteClear_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                Open(h, Recording("A", t => 10, 1));
                Open(h, Recording("B", t => 20, 1));
                h.Ui(f => Click(C<Button>(f, "btnFilters")));
                Assert.True(h.Ui(f => C<Panel>(f, "pnlFilters").Visible && !C<Panel>(f, "pnlWeighs").Visible));
                h.Ui(f => Click(C<Button>(f, "btnWeighs")));
                h.Ui(f => Click(Items(f)[0]));
                // Clicking selects the item once the analysis work ends; the check compares the
                // shown data with A's.
                h.Until(f => !Busy(f) && Shown(f) == Items(f)[0].ScaleDataItem, "A selected");
                Assert.Equal(10, h.Ui(f => Kg(Shown(f)).Max()));
                h.Ui(f => Items(f)[0].Value = "A renamed");
                // Renaming marks the item Modified.
                Assert.Equal(UWeigh.eState.Modified, h.Ui(f => (UWeigh.eState)Get(Items(f)[0], "_State")));
                // The close button asks for confirmation modally, so it is queued with Later.
                Later(h, f => (Button)Get(Items(f)[1], "btnClose"));
                Assert.Equal("Remove selected data?", Message(h));
                h.Until(f => Items(f).Count == 1, "B deleted");
                Assert.Equal("A renamed", h.Ui(f => Items(f)[0].Value));
                h.Ui(f => Click(C<Label>(f, "lblClearList")));
                Assert.Empty(h.Ui(f => Items(f)));
            });
        }

        [Fact]
        public void SaveAndOpen_RecordingAndFilterChain_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                // A throwaway recording only to get a folder for the saved files.
                string dir = Path.GetDirectoryName(Recording("x", t => 0, 0.1));
                Open(h, Recording("P", t => Pulses(t, 40), 3));
                // Only a modified item can be saved, so it is renamed first.
                h.Ui(f => Items(f)[0].Value = "Saved pulse");                                    // modified: can be saved
                Later(h, f => (Button)Get(Items(f)[0], "btnSave"));
                Dialogs.ChooseFile(h, Path.Combine(dir, "pulse.xsd"));
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterEnabled = true; C<UFilter>(f, "uFilter1").FilterValue = 4; Click(C<Button>(f, "btnSaveFilter")); });
                Later(h, f => (Button)Get(Items(f, "pnlFilters")[0], "btnSave"));
                Dialogs.ChooseFile(h, Path.Combine(dir, "chain.xsf"));
                Assert.Equal(UWeigh.eState.Saved, h.Ui(f => (UWeigh.eState)Get(Items(f, "pnlFilters")[0], "_State")));

                h.Ui(f => Click(C<Label>(f, "lblClearList")));
                h.Ui(f => Click(C<Button>(f, "btnWeighs")));
                h.Ui(f => Click(C<Label>(f, "lblClearList")));
                Open(h, Path.Combine(dir, "pulse.xsd"));
                Assert.Equal("Saved pulse", h.Ui(f => Items(f)[0].Value));
                // 3 s at 80 Hz: 240 samples after saving and opening again.
                Assert.Equal(240, h.Ui(f => Kg(Shown(f)).Length));
                Assert.Equal(40, h.Ui(f => Kg(Shown(f)).Max()));
                // The filter is turned off before opening the chain, so the check rests on the
                // file's contents.
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterEnabled = false; Click(C<Button>(f, "btnFilters")); });
                Open(h, Path.Combine(dir, "chain.xsf"));
                var chain = h.Ui(f => Items(f, "pnlFilters")[0].ScaleDataItem.FilterChain);
                Assert.Equal(new[] { "AT", "LP" }, chain.Select(x => x.Id).ToArray());
                // The low pass value 4 survives the round trip.
                Assert.Equal(4, chain[1].Parameters[0].Value);
            });
        }

        [Fact]
        public void Open_MalformedFiles_FilterFilesAreReported_RecordingsAreNotAdded_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                string dir = Path.GetDirectoryName(Recording("x", t => 0, 0.1));
                // The header claims 81 samples while 1 s at 80 Hz wrote 80.
                File.WriteAllText(Path.Combine(dir, "short.xsd"), File.ReadAllText(Recording("S", t => 5, 1)).Replace("Values= 80", "Values= 81"));
                File.WriteAllText(Path.Combine(dir, "text.xsf"), "not a filters file");
                File.WriteAllText(Path.Combine(dir, "root.xsf"), "<?xml version=\"1.0\"?>\n<Weighs/>\n");
                Later(h, f => C<Label>(f, "lblOpenItem"));
                Dialogs.ChooseFile(h, Path.Combine(dir, "short.xsd"));
                // A malformed recording is not added, and no message is waited for.
                Assert.Empty(h.Ui(f => Items(f)));
                h.Ui(f => Click(C<Button>(f, "btnFilters")));
                Later(h, f => C<Label>(f, "lblOpenItem"));
                Dialogs.ChooseFile(h, Path.Combine(dir, "text.xsf"));
                // Text that is not XML fails in the XML reader, whose message is shown.
                Assert.StartsWith("Data at the root level is invalid", Message(h));
                Later(h, f => C<Label>(f, "lblOpenItem"));
                Dialogs.ChooseFile(h, Path.Combine(dir, "root.xsf"));
                // Well-formed XML with the wrong root element gets the program's own format
                // message.
                Assert.Equal("Wrong filters file format", Message(h));
                Assert.Empty(h.Ui(f => Items(f, "pnlFilters")));
            });
        }

        [Fact]
        public void KeepFilterChain_AsListItem_AndSelectItBack_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                Open(h, Recording("P", t => Pulses(t, 40), 3));
                // With no filter enabled, keeping a chain is refused with a message.
                Later(h, f => C<Button>(f, "btnSaveFilter"));
                Assert.Equal("No set filters", Message(h));
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterEnabled = true; C<UFilter>(f, "uFilter1").FilterValue = 5; C<UFilter>(f, "uFilter3").FilterEnabled = true; Click(C<Button>(f, "btnSaveFilter")); });
                Assert.Equal(new[] { "F 1" }, h.Ui(f => Items(f, "pnlFilters").Select(w => w.Value).ToArray()));
                Assert.Equal(new[] { "AT", "LP", "NT" }, h.Ui(f => Items(f, "pnlFilters")[0].ScaleDataItem.FilterChain.Select(x => x.Id).ToArray()));
                // Changing the filters and then clicking the kept chain must bring its values
                // back.
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterValue = 9; C<UFilter>(f, "uFilter3").FilterEnabled = false; Click(Items(f, "pnlFilters")[0]); });
                h.Until(f => !Busy(f), "chain applied");
                Assert.Equal(5, h.Ui(f => C<UFilter>(f, "uFilter1").FilterValue));
                Assert.True(h.Ui(f => C<UFilter>(f, "uFilter3").FilterEnabled));
            });
        }

        [Fact]
        public void CheckSettingsDialog_CancelCloses_ExportAppliesToAnalysis_OffLine()
        {
            Run(h =>
            {
                Offline(h);
                Open(h, Recording("P", t => Pulses(t, 40), 3));
                h.Ui(f => C<UFilter>(f, "uFilter1").FilterEnabled = true);
                Later(h, f => C<Button>(f, "btnCheckSettings"));
                h.Until(f => Top() is frmCheckSettings, "the dialog");
                // Cancel must close the dialog without setting a time selection.
                h.Ui(f => Click((Button)Get(((frmCheckSettings)Top()).CheckTool, "btnCancel")));
                h.Until(f => Top() == null, "closed");
                Assert.Null(h.Ui(f => Get(A(f), "_TimeSelection")));

                // Start reference mode LevelPostEndTrigger adds a reference window after the end.
                ExportCheckSettings(h, (int)TallaLin.Scale.CheckSettings.eStartWeightRefMode.LevelPostEndTrigger);
                Assert.Equal(TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger, h.Ui(f => A(f).CheckSettings.CheckMode));
                Assert.Equal(20, h.Ui(f => A(f).CheckSettings.ThresholdLevel));
                Assert.True(h.Ui(f => C<UFilter>(f, "uFilter1").FilterEnabled));
                // the measuring window: 0.2 s after the fall through 20 kg at 2 s, for 0.3 s
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionDeltaX")), 0.28, 0.32);
                // zero-window selection: the reference window after the end
                h.Ui(f => C<UCheckBox>(f, "uchkZeroSelection").Checked = true);
                h.Until(f => !Busy(f), "zero window");
                Assert.InRange(h.Ui(f => Value(f, "lblSelectionDeltaX")), 0.18, 0.22);
                // The zero window lies after the pulse's end at 2 s, 0.2 s wide.
                Assert.InRange(h.Ui(f => Value(f, "lblSelection1X")), 2.05, 2.3);
            });
        }

        // ---- 11, 13: with the indicator ----

        [Fact]
        public void Filters_SendToTheIndicator_AndReceiveBack()
        {
            Run(h =>
            {
                h.Until(f => CommandAllowed(f), "connected");
                h.Ui(f =>
                {
                    var rate = C<UComboBox>(f, "ucboRate");
                    rate.SelectedIndex = rate.Items.Cast<TallaLin.Scale.AdcRateMap>().ToList().FindIndex(r => r.ExternalRate == 200);
                    C<UFilter>(f, "uFilter1").FilterEnabled = true;
                    C<UFilter>(f, "uFilter1").FilterValue = 5;
                    C<UFilter>(f, "uFilter2").FilterEnabled = false;
                    C<UFilter>(f, "uFilter3").FilterEnabled = false;
                });
                ClickWhenAllowed(h, "btnSend");
                h.Until(f => h.Device.Saved.Banks[0].Filters[0] == 1, "stored by the indicator");
                // 5.0 Hz is stored in tenths, 50.
                Assert.Equal(new ushort[] { 1, 50, 0, 0, 0, 0 }, h.Device.Saved.Banks[0].Filters);    // low pass, 5.0 Hz
                // The rate lands in word 9 of the bank's Metro block.
                Assert.Equal(200, h.Device.Saved.Banks[0].Metro[9]);
                // Local values are changed so receiving visibly restores them.
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterEnabled = false; C<UFilter>(f, "uFilter1").FilterValue = 9; });
                ClickWhenAllowed(h, "btnReceive");
                h.Until(f => C<UFilter>(f, "uFilter1").FilterEnabled, "received");
                Assert.Equal(5, h.Ui(f => C<UFilter>(f, "uFilter1").FilterValue));
                Assert.Equal(200, h.Ui(f => ((TallaLin.Scale.AdcRateMap)C<UComboBox>(f, "ucboRate").Items[C<UComboBox>(f, "ucboRate").SelectedIndex]).ExternalRate));
            }, "--control", "checkapp off");
        }

        [Fact]
        public void CheckConfiguration_SendToTheIndicator_AndReceiveBack()
        {
            Run(h =>
            {
                h.Until(f => CommandAllowed(f), "connected");
                h.Ui(f => C<UFilter>(f, "uFilter1").FilterEnabled = true);
                ExportCheckSettings(h);
                ClickWhenAllowed(h, "btnSend");
                // Check settings go to the holding registers at 42801, mapped to Live.Check.
                h.Until(f => h.Device.Live.Check[0] == 2, "check mode stored");
                // The threshold is a 32-bit value across two words, high word first: 20 kg times
                // 100 gives 2000.
                Assert.Equal(2000, (h.Device.Live.Check[1] << 16) | h.Device.Live.Check[2]);        // threshold, x10^2
                // The enabled low pass is stored as the check application filter at 41011.
                Assert.Equal(1, h.Device.Live.AppFilters[0]);                                           // the low pass as check filter
                h.Until(f => CommandAllowed(f), "sent");
                h.Ui(f => { C<UFilter>(f, "uFilter1").FilterEnabled = false; A(f).CheckSettings = null; });
                ClickWhenAllowed(h, "btnReceive");
                h.Until(f => A(f).CheckSettings != null && C<UFilter>(f, "uFilter1").FilterEnabled, "received");
                Assert.Equal(TallaLin.Scale.CheckSettings.eCheckMode.LevelPostTrigger, h.Ui(f => A(f).CheckSettings.CheckMode));
                Assert.Equal(20, h.Ui(f => A(f).CheckSettings.ThresholdLevel));
            });
        }
    }
}
