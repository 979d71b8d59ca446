using System.Linq;
using System.Windows.Forms;
using Xunit;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>The program started as a user starts it: licence dialog, Try DEMO, main window.</summary>
    [Collection("Program")]
    public class MainWindowTests
    {
        [Fact]
        public void BehindTheLicence_TheSideBarHoldsFiveTools_EachShownWhenClicked()
        {
            Run(h =>
            {
                var tools = new[] { "Analysis UAnalysis", "Scale UScale", "Loadcells ULoadcells", "Check UTest", "Settings USettings" };
                Assert.Equal(tools.Select(t => t.Split(' ')[0]), h.Ui(f => All(f).OfType<UToolItem>().Select(i => i.ToolText).ToArray()));
                foreach (string tool in tools.Reverse())
                    Assert.Equal(tool, h.Ui(f =>
                    {
                        var item = All(f).OfType<UToolItem>().Single(i => i.ToolText == tool.Split(' ')[0]);
                        Click(Find<Label>(item, "lblToolTitle"));
                        return item.ToolText + " " + string.Join(",", All(f).OfType<UTool>().Where(t => t.Visible).Select(t => (t == item.LinkedTool ? "" : "other ") + t.GetType().Name));
                    }));
            });
        }
    }
}
