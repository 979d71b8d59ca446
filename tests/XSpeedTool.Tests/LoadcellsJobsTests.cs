using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using DeviceStandIn;
using TallaLin.BaseUserControls;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The Loadcells tool's jobs on a single platform of four cells (the stand-in's default layout).</summary>
    [Collection("Program")]
    public class LoadcellsJobsTests
    {
        /// <summary>
        /// Clicks the tool's title label in the sidebar. It then waits for the four gauges and for
        /// the communication manager to allow commands, so later button presses are not refused.
        /// </summary>
        static ULoadcells Open(ProgramHarness h)
        {
            h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.ToolText == "Loadcells"), "lblToolTitle")));
            h.Until(f => All(f).OfType<ULoadcell>().Count() == 4 && ((BaseCommunicationManager)Get(f, "_CommunicationManager")).IsCommandAllowed(), "the connected indicator's four cells");
            return h.Ui(f => All(f).OfType<ULoadcells>().Single());
        }

        static ULoadcell[] Cells(ULoadcells tool) => All(tool).OfType<ULoadcell>().ToArray();
        static string Text(Control c, string name) => Find<Control>(c, name).Text;
        static void Press(ProgramHarness h, ULoadcells tool, string button) => h.Ui(f => Click(Find<Button>(tool, button)));

        /// <summary>Puts the load and the cells' shares of it on the stand-in and lets it settle.</summary>
        static void Load(ProgramHarness h, string shares, string load)
        {
            h.DeviceInput("cells " + shares);
            h.DeviceInput("load " + load);
            // A fixed pause rather than a condition, so cell weights read right after it reflect
            // the new shares and load.
            Thread.Sleep(3000);
        }

        [Fact]
        public void ReadLoadcells_EachGaugeShowsItsCellsWeightLoadAndStatus()
        {
            Run(h =>
            {
                var tool = Open(h);
                h.Device.Live.Unbalance[0] = 500;                        // the indicator holds: max unbalance 5%, 25% stored for each cell
                // Indices 3 to 6 are the stored share of cells 1 to 4. With shares 2 1 1 1, cell 1
                // carries 40% against its stored 25%, well past the 5% limit.
                for (int c = 0; c < 4; c++) h.Device.Live.Unbalance[3 + c] = 2500;
                Load(h, "2 1 1 1", "50");
                // The click goes to the inner _chkBox of the UCheckBox, whose OnClick toggles the
                // check.
                h.Ui(f => Click(Find<CheckBox>(Find<UCheckBox>(tool, "uchkEnableUnbalance"), "_chkBox")));

                var w = (int[])Call(h.Device, "CellWeights");
                // Each cell's share of the total in percent. The label shows tenths, so 40.0%
                // becomes 400 and then "40.0".
                var perc = w.Select(x => 100.0 * x / w.Sum()).ToArray();
                Assert.InRange(w[0], 1990, 2010);                          // two fifths of 50.00 kg
                h.Until(f => Cells(tool).Select((c, i) => Text(c, "lblWeight") == TallaLin.Scale.GetValueStr(w[i], 2)
                    && Text(c, "lblPercCursor") == TallaLin.Scale.GetValueStr((int)Math.Round(perc[i] * 10), 1) + "%").All(x => x), "each cell's weight and load %");
                h.Until(f => Find<Label>(Cells(tool)[0], "lblStatus").Visible && Text(Cells(tool)[0], "lblStatus") == "Over max imbalance", "cell 1 over its unbalance limit");
            });
        }

        [Fact]
        public void StoreLoads_EachCellsShareIsStoredSavedAndShown()
        {
            Run(h =>
            {
                var tool = Open(h);
                Load(h, "2 1 1 1", "50");
                Press(h, tool, "btnStoreImbalance");
                h.Until(f => Find<Label>(Cells(tool)[3], "lblStoredload").Visible, "the stored loads read back");
                for (int c = 0; c < 4; c++)
                {
                    // The register is read as a signed 16-bit value in hundredths of a percent.
                    // With 2 1 1 1, cell 1 stores about 4000 (40%) and each other cell about 2000.
                    short stored = (short)h.Device.Saved.Unbalance[3 + c];    // saved by command 28
                    Assert.InRange(stored, c == 0 ? 3950 : 1950, c == 0 ? 4050 : 2050);
                    // The label rounds hundredths to tenths: for example, 4003 plus 5 is 4008,
                    // divided by 10 is 400, shown as "40.0%".
                    Assert.Equal("Stored load " + TallaLin.Scale.GetValueStr((stored + 5) / 10, 1) + "%", h.Ui(f => Text(Cells(tool)[c], "lblStoredload")));
                }
            });
        }

        [Fact]
        public void SendUnbalance_TheThreeLimitsAreWrittenAndSaved()
        {
            Run(h =>
            {
                var tool = Open(h);
                h.Ui(f =>
                {
                    Find<UTextBox>(tool, "utxtMaxUnbalance").TextBoxObj.Text = "7";
                    Find<UTextBox>(tool, "utxtMaxUnbalanceZero").TextBoxObj.Text = "3";
                    Find<UTextBox>(tool, "utxtUnbalanceAlarmTime").TextBoxObj.Text = "12";
                });
                Press(h, tool, "btnSendUnbalance");
                // Percentages are saved in hundredths and the alarm time as whole seconds, so 7, 3
                // and 12 become 700, 300 and 12 in the first three registers.
                h.Until(f => h.Device.Saved.Unbalance.Take(3).SequenceEqual(new ushort[] { 700, 300, 12 }), "max 7%, 3% at zero, 12 s saved on the indicator");
            });
        }

        [Fact]
        public void Equalization_ZeroThenEachCellUnderTheTestWeight_CoefficientsStoredAndShown()
        {
            Run(h =>
            {
                var tool = Open(h);
                // The zero step runs with no load on any cell.
                Load(h, "1 1 1 1", "0");
                Press(h, tool, "btnEqualization");
                h.Until(f => Find<Button>(tool, "btnEqualization").Enabled && Text(tool, "btnEqualization") == "Equaliz. cell 1", "the zero step done");
                Press(h, tool, "btnEqualization");                          // no test weight yet: the step fails, cell 1 is asked again
                h.Until(f => Find<Button>(tool, "btnEqualization").Enabled, "the failed step's result");
                Assert.Equal(0, (int)Get(h.Device, "eqNext"));
                for (int c = 0; c < 4; c++)
                {
                    h.Until(f => Find<Button>(tool, "btnEqualization").Enabled && Text(tool, "btnEqualization") == "Equaliz. cell " + (c + 1), "the step for cell " + (c + 1));
                    // Puts the whole 20 kg test weight on cell c alone; for c = 2 the shares are
                    // "0 0 1 0".
                    Load(h, string.Join(" ", Enumerable.Range(0, 4).Select(k => k == c ? "1" : "0")), "20");
                    Press(h, tool, "btnEqualization");
                }
                h.Until(f => Text(tool, "btnEqualization") == "Start equalization", "the end of the equalization");
                // Requires at least one coefficient to differ from 1 by more than 0.005, so an
                // equalization that changed nothing fails. Each label shows six decimals, rounded:
                // 1.0000004 times 1e6 plus 0.5 truncates to 1000000, shown as "1.000000".
                h.Until(f => Enumerable.Range(0, 4).Any(c => Math.Abs(h.Device.Saved.Coeff(c) - 1) > 0.005)
                    && Enumerable.Range(0, 4).All(c => Text(Cells(tool)[c], "lblEqualCoeff") == "Eq. coeff. " + TallaLin.Scale.GetValueStr((int)(h.Device.Saved.Coeff(c) * 1e6 + 0.5), 6)), "the new coefficients saved and read back");
                Load(h, "1 1 1 1", "20");                                   // the equalized cells now weigh alike
                var w = (int[])Call(h.Device, "CellWeights");
                // With equal shares, the equalized cells may differ by at most one count.
                Assert.InRange(w.Max() - w.Min(), 0, 1);
            });
        }

        [Fact]
        public void CancelThenClearEqualization_CounterRestartsAndEveryCoefficientIs1()
        {
            Run(h =>
            {
                var tool = Open(h);
                Press(h, tool, "btnEqualization");
                h.Until(f => Find<Button>(tool, "btnCancel").Enabled && Text(tool, "btnEqualization") == "Equaliz. cell 1", "the zero step done");
                Press(h, tool, "btnCancel");
                h.Until(f => Text(tool, "btnEqualization") == "Start equalization" && Text(tool, "btnCancel") == "Clear equalization", "the equalization cancelled");
                Assert.Equal(-1, (int)Get(h.Device, "eqNext"));

                // Writes the bit pattern of 1.05f as a 32-bit integer at position 2 of Equ in both
                // the live and saved states. This gives the clear a coefficient other than 1 to
                // reset.
                foreach (var s in new[] { h.Device.Live, h.Device.Saved }) Reg.Set32(s.Equ, 2, BitConverter.ToInt32(BitConverter.GetBytes(1.05f), 0));
                h.Ui(f =>
                {
                    Dialogs.Answer(f, d => Click(Dialogs.ButtonOf(d, "Yes")));
                    // The click is posted rather than made inside this Invoke, so Ui can return
                    // even while a modal dialog the click opens runs its own loop. The answer for
                    // that dialog is set up before the click.
                    f.BeginInvoke(new MethodInvoker(() => Click(Find<Button>(tool, "btnCancel"))));
                });
                h.Until(f => Enumerable.Range(0, 4).All(c => h.Device.Saved.Coeff(c) == 1), "coefficients 1.0 saved on the indicator");
                h.Until(f => Cells(tool).All(c => Text(c, "lblEqualCoeff") == "Eq. coeff. 1.000000"), "1.0 shown for every cell");
            });
        }
    }
}
