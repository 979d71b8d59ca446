using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaLin.BaseUserControls;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The Check tool's jobs: the stand-in (a check application) weighs each load put on it as it settles.</summary>
    [Collection("Program")]
    public class CheckJobsTests
    {
        /// <summary>Opens the tool once the program knows the indicator; package weight 20, tolerance 0.05; live reading if asked.</summary>
        static UTest Open(ProgramHarness h, bool readLive)
        {
            h.Until(f => ((BaseCommunicationManager)Get(f, "_CommunicationManager")).IsCommandAllowed() && ((TallaLin.Scale)Get(f, "_Scale")).CheckApplication, "the check application connected");
            h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.ToolText == "Check"), "lblToolTitle")));
            var tool = h.Ui(f => All(f).OfType<UTest>().Single());
            h.Until(f => Get(tool, "_ScaleObj") != null, "the tool given the scale");
            h.Ui(f =>
            {
                Find<UTextBox>(tool, "utxtPackageweight").TextBoxObj.Text = "20";
                Find<UTextBox>(tool, "uTxtTolerance").TextBoxObj.Text = "0.05";
                if (readLive) Click(Find<CheckBox>(Find<UCheckBox>(tool, "uchkReadWeighs"), "_chkBox"));
            });
            return tool;
        }

        static List<int> Buffered(ProgramHarness h) => (List<int>)Get(h.Device, "checkBuffered");

        /// <summary>Puts a package of load on the stand-in until it is weighed, then takes it off.</summary>
        static void Weigh(ProgramHarness h, string load)
        {
            int n = Buffered(h).Count;
            h.DeviceInput("load " + load);
            h.Until(f => Buffered(h).Count > n, "a weigh of " + load);
            h.DeviceInput("load 0");
            h.Until(f => (int)Get(h.Device, "checkPhase") == 0, "the package off");
        }

        static UTestWeigh[] Rows(UTest tool) => All(Find<Panel>(tool, "pnlWeighs")).OfType<UTestWeigh>().ToArray();
        static string Row(UTestWeigh r) => string.Join(" | ", new[] { "lblIndex", "lblWeigh", "lblDelta" }.Select(n => Find<Label>(r, n).Text));
        static string Text(Control c, string name) => Find<Control>(c, name).Text;

        [Fact]
        public void ReadWeighsLive_RowsWithDifferenceAndTolerance_Statistics_CounterReset()
        {
            Run(h =>
            {
                var tool = Open(h, true);
                foreach (string w in new[] { "20", "20.03", "19.9" }) Weigh(h, w);
                h.Until(f => Rows(tool).Length == 3, "three rows");
                Assert.Equal(new[] { "1 | 20.00 (20.000) | 0.00", "2 | 20.03 (20.030) | +0.03", "3 | 19.90 (19.900) | -0.10" }, h.Ui(f => Rows(tool).Select(Row).ToArray()));
                Assert.Equal(new[] { "Lime", "Lime", "Red" }, h.Ui(f => Rows(tool).Select(r => r.BackColor.Name).ToArray()));
                Assert.Equal("3 20.03kg 19.90kg 19.98kg 0.06kg", h.Ui(f => string.Join(" ", new[] { "Nr", "Max", "Min", "Avg", "Dev" }.Select(s => Text(tool, "lblWeighs" + s + "Value")))));
                Assert.Equal(3, (int)Get(h.Device, "checkCounter"));      // under 10 queued: no reset
                for (int k = 0; k < 7; k++) Weigh(h, "20");
                h.Until(f => Rows(tool).Length == 10 && (int)Get(h.Device, "checkCounter") == 0, "ten rows, then the indicator's counter reset by the program");
            });
        }

        [Fact]
        public void ReadBufferedWeighs_ListsTheWeighsStoredOnTheIndicator()
        {
            Run(h =>
            {
                var tool = Open(h, false);
                Weigh(h, "20.03");
                Weigh(h, "19.98");
                h.Ui(f => Click(Find<Button>(tool, "btnReadBufferedWeighs")));
                h.Until(f => Rows(tool).Length == 2, "two buffered rows");
                Assert.Equal(new[] { "1 | 20.03 (20.030) | +0.03", "2 | 19.98 (19.980) | -0.02" }, h.Ui(f => Rows(tool).Select(Row).ToArray()));
            });
        }

        [Fact]
        public void ClearBufferedWeighs_EmptiesTheIndicatorsBufferAndTheList()
        {
            Run(h =>
            {
                var tool = Open(h, true);
                Weigh(h, "20");
                h.Until(f => Rows(tool).Length == 1, "the row");
                h.Ui(f => Click(Find<Button>(tool, "btnClearBufferedWeighs")));
                h.Until(f => Buffered(h).Count == 0 && Rows(tool).Length == 0, "buffer and list empty");
            });
        }

        [Fact]
        public void ClearWeighs_EmptiesTheListAndStatisticsOnly()
        {
            Run(h =>
            {
                var tool = Open(h, true);
                Weigh(h, "20");
                h.Until(f => Rows(tool).Length == 1, "the row");
                h.Ui(f => Click(Find<Button>(tool, "btnClearWeighs")));
                Assert.Equal(new[] { 0, 0 }, h.Ui(f => new[] { Rows(tool).Length, Text(tool, "lblWeighsNrValue") == "-" ? 0 : 1 }));
                Assert.Single(Buffered(h));
            });
        }

        [Fact]
        public void ExportWeighs_TheChosenCsvHoldsHeaderAndOneLinePerRow()
        {
            Run(h =>
            {
                var tool = Open(h, true);
                Weigh(h, "20.03");
                Weigh(h, "120");                                            // over the range: a reject
                h.Until(f => Rows(tool).Length == 2, "two rows");
                string file = Path.Combine(Path.GetTempPath(), "xst-weighs-" + System.Guid.NewGuid().ToString("N") + ".csv");
                h.Ui(f => f.BeginInvoke(new MethodInvoker(() => Click(Find<Button>(tool, "btnExport")))));
                Dialogs.ChooseFile(h, file);
                h.Until(f => File.Exists(file) && File.ReadAllLines(file).Length == 3, "the exported file");
                var lines = File.ReadAllLines(file);
                File.Delete(file);
                Assert.Equal(new[]
                {
                    "Weight;Difference;Unit;Weigh in tolerance;Acquisition error;Rate;Filter 1;Filter 2;Filter 3;Mode;Threshold;Setting time [s] / Final skipped data [%];Measuring time [s] / Measured data [%];Correction;Correction factor",
                    "20.03;+0.03;kg;OK;;100;5.0Hz;;;Pre trigger;1.00;2.000;1.000;0.000;1.000000",
                    "120.00;;kg;;ERROR;100;5.0Hz;;;Pre trigger;1.00;2.000;1.000;0.000;1.000000",
                }, lines);
            });
        }
    }
}
