using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using TallaLin.Filters;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// The jobs of the ASCII path, run from the start with &lt;Protocol&gt;AsciiWrje&lt;/Protocol&gt;:
    /// WWS greeting, WRJE parameter read, back to WWS, WEIGHTA polling.
    /// </summary>
    [Collection("Program")]
    public class AsciiJobsTests
    {
        /// <summary>Runs the program with Protocol AsciiWrje in the Config.xml it starts with (the harness copies the test output's one).</summary>
        static void RunAscii(Action<ProgramHarness> body)
        {
            string config = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Config.xml"), shipped = File.ReadAllText(config);
            File.WriteAllText(config, shipped.Replace("<Protocol>Modbus</Protocol>", "<Protocol>AsciiWrje</Protocol>"));
            try { Run(body); }
            finally { File.WriteAllText(config, shipped); }
        }

        static UWeight Weight(frmMain f) => (UWeight)Get(f, "uctWeight");
        static object Tool(frmMain f, int i) => ((List<UToolItem>)Get(f, "_ToolItems"))[i].LinkedTool;    // 0 Analysis, 1 Scale
        static string Text(frmMain f, string label) => ((Label)Get(f, label)).Text.Trim();

        static void Connected(ProgramHarness h) =>
            h.Until(f => Weight(f).Weight == "0.00" && !h.Device.Rtu && !h.Device.Wrje && Get(f, "_Protocol").GetType().Name == "ProtocolWWS", "weight polled over WWS after the WRJE read", 60);

        /// <summary>Back to weight polling, where the program takes the next command.</summary>
        static void Polling(ProgramHarness h) =>
            h.Until(f => ((CommunicationManager)Get(f, "_CommunicationManager")).ComState == CommunicationManager.eComState.GetWeightWWSProt, "back to weight polling");

        [Fact]
        public void Ascii_ConnectsIdentifiesAndShowsWeight_ZeroAndTareReachTheIndicator()
        {
            RunAscii(h =>
            {
                Connected(h);
                Assert.Equal("DGT4X 1234567 01.12.03 MAX 100.00 kg", h.Ui(f => Text(f, "lblDeviceValue") + " " + Text(f, "lblSNValue") + " " + Text(f, "lblReleaseValue") + " " + Weight(f).MaxValue));
                h.DeviceInput("load 12.34");
                h.Until(f => Weight(f).Weight == "12.34", "12.34 shown");
                h.Ui(f => Click((Button)Get(Weight(f), "btnTare")));
                h.Until(f => Weight(f).Weight == "0.00" && Weight(f).Tare == "12.34 kg", "tare 12.34");
                h.DeviceInput("load 0.5");
                h.Until(f => Weight(f).Weight == "-11.84", "net -11.84");
                h.Ui(f => Click((Button)Get(Weight(f), "btnZero")));
                h.Until(f => Weight(f).Weight == "0.00" && Weight(f).Tare == "0.00 kg" && Weight(f).Gross == "0.00 kg", "zeroed, tare cleared");
            });
        }

        /// <summary>Over this path the Scale tool never enters its calibrating states (only the Modbus path sets them), so
        /// the point's Capture button stays disabled: the test raises its Click, which the program joins to the WEIGHTD capture.</summary>
        [Fact]
        public void Ascii_CapturedPointAndSentConfiguration_CalibrateTheIndicator()
        {
            RunAscii(h =>
            {
                Connected(h);
                h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.ToolText == "Scale"), "lblToolTitle")));
                h.DeviceInput("load 50");
                h.Until(f => Weight(f).Weight == "50.00", "50.00 shown");
                var point = h.Ui(f => ((List<UCalPoint>)Get(Tool(f, 1), "_UCalPoints"))[0]);
                Assert.False(h.Ui(f => ((Button)Get(point, "btnCapture")).Enabled));
                string before = h.Ui(f => point.ADC);
                h.Ui(f => Call(Get(point, "btnCapture"), "OnClick", EventArgs.Empty));
                h.Until(f => point.ADC != before, "WEIGHTD ADC on point 1", 15);
                int adc = (int)Math.Round(h.Device.Scales[0].Adc);
                Assert.Equal(adc + " ADC", h.Ui(f => point.ADC));
                // the dead load captured with no cell data typed: there is nothing to compute it from, and the capture ends
                Func<frmMain, string> deadLoad = f => ((TallaLin.BaseUserControls.UTextBox)Get(Tool(f, 1), "utxtDaedLoad")).TextValue;
                string deadLoadBefore = h.Ui(deadLoad);
                h.Until(f => { if (!(bool)Call(f, "IsCommandAllowed")) return false; Call(Get(Tool(f, 1), "btnCaptureDL"), "OnClick", EventArgs.Empty); return true; }, "dead load capture asked");
                h.Until(f => (int)Get(f, "_RequestAdcpoint") == 0, "dead load capture ended", 15);
                Assert.Equal(deadLoadBefore, h.Ui(deadLoad));
                h.Ui(f =>
                {
                    point.CalWeight = "50.00";
                    ((TallaLin.BaseUserControls.UTextBox)Get(Tool(f, 1), "utxtMax")).TextValue = "150.00";
                    Click((Button)Get(Tool(f, 1), "btnSend"));
                });
                h.Until(f => h.Device.Saved.Banks[0].W(1) == 5000 && h.Device.Saved.Banks[0].Adc(1) == adc && h.Device.Live.Banks[0].Cap1 == 15000 && !h.Device.Wrje,
                    "CALPOINT 1 = 50.00 kg at the captured ADC stored, capacity 150.00");
                h.DeviceInput("load 25");
                h.Until(f => Weight(f).Weight == "25.00" && Weight(f).MaxValue == "MAX 150.00 kg", "25.00 of 150.00");
            });
        }

        /// <summary>Start (calibration) and Set mode are Modbus commands: over this path the program refuses them and goes on polling.</summary>
        [Fact]
        public void Ascii_StartAndSetMode_Refused_TheProgramStaysConnected()
        {
            RunAscii(h =>
            {
                Connected(h);
                h.Ui(f => Click(Find<Label>(All(f).OfType<UToolItem>().Single(i => i.ToolText == "Scale"), "lblToolTitle")));
                h.Ui(f => Click((Button)Get(Tool(f, 1), "btnStore")));
                Assert.False(h.Ui(f => ((CommunicationManager)Get(f, "_CommunicationManager")).Result));
                h.Ui(f => Click((Button)Get(Tool(f, 1), "btnOpmode")));
                Assert.False(h.Ui(f => ((CommunicationManager)Get(f, "_CommunicationManager")).Result));
                h.DeviceInput("load 7.5");
                h.Until(f => Weight(f).Weight == "7.50", "7.50 still shown over WWS");
            });
        }

        /// <summary>Analysis filters out (RATES, FILTERSDS, ALTRS, FILTERSSS, FILTERSB), back in (RATEG, ALTRG, FILTERSNS, FILTERSGS), out again.</summary>
        [Fact]
        public void Ascii_AnalysisFilters_SentReceivedAndSentAgain()
        {
            RunAscii(h =>
            {
                Connected(h);
                Func<frmMain, string, UFilter> filter = (f, type) => All((Control)Tool(f, 0)).OfType<UFilter>().Single(u => u.FilterType == type);
                Action<frmMain, string> tick = (f, type) => Call(Find<CheckBox>(filter(f, type), "_chkBox"), "OnClick", EventArgs.Empty);
                h.Ui(f => { tick(f, "Coarse"); Click((Button)Get(Tool(f, 0), "btnSend")); });
                h.Until(f => string.Join(",", h.Device.Live.Banks[0].Filters) == "1,30,0,0,0,0", "LP 3.0 Hz stored");
                Polling(h);
                h.Ui(f => { tick(f, "Coarse"); Find<NumericUpDown>(filter(f, "Coarse"), "numValue").Value = 5; Click((Button)Get(Tool(f, 0), "btnReceive")); });
                h.Until(f => filter(f, "Coarse").FilterEnabled && Find<NumericUpDown>(filter(f, "Coarse"), "numValue").Value == 3, "LP 3.0 received back");
                Polling(h);
                // in a locale with a decimal comma too (the link's thread sends), the notch's frequency goes out with a dot
                CultureInfo.DefaultThreadCurrentCulture = new CultureInfo("it-IT");
                h.Ui(f => { tick(f, "Selective 1"); tick(f, "Fine"); Click((Button)Get(Tool(f, 0), "btnSend")); });
                h.Until(f => string.Join(",", h.Device.Live.Banks[0].Filters) == "1,30,5,1000,4,500", "LP 3.0, Kalman R 10.00, notch 50.0 stored");
            });
        }
    }
}
