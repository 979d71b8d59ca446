/*
 * Runs the program through ProgramHarness as a user starts it and checks the main window behind
 * the licence dialog. One test clicks each sidebar item and checks that only its linked tool is
 * visible. The other drives the window's own mouse handlers through reflection to move, resize,
 * maximize and restore it, then closes it with its close button. Bounds are compared exactly, so
 * each step's expected rectangle is derived from the bounds read before the gestures.
 */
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
                // Each entry is the sidebar text and then the type of the tool that item shows, in
                // sidebar order.
                var tools = new[] { "Analysis UAnalysis", "Scale UScale", "Loadcells ULoadcells", "Check UTest", "Settings USettings" };
                Assert.Equal(tools.Select(t => t.Split(' ')[0]), h.Ui(f => All(f).OfType<UToolItem>().Select(i => i.ToolText).ToArray()));
                foreach (string tool in tools.Reverse())
                    Assert.Equal(tool, h.Ui(f =>
                    {
                        var item = All(f).OfType<UToolItem>().Single(i => i.ToolText == tool.Split(' ')[0]);
                        Click(Find<Label>(item, "lblToolTitle"));
                        // Any visible tool other than the item's linked one is added with the
                        // prefix "other ", which breaks the equality. For example, "Scale
                        // UScale,other UAnalysis" would fail.
                        return item.ToolText + " " + string.Join(",", All(f).OfType<UTool>().Where(t => t.Visible).Select(t => (t == item.LinkedTool ? "" : "other ") + t.GetType().Name));
                    }));
            });
        }

        [Fact]
        public void TheWindow_DragsByItsTopBar_ResizesByItsCorner_MaximizesOnDoubleClick_AndCloses()
        {
            Run(h =>
            {
                var was = h.Ui(f => f.Bounds);
                h.Ui(f =>
                {
                    var bar = Find<SplitContainer>(f, "spcMain").Panel1;
                    // Pressing at (500,10) on the top bar and moving to (540,40) drags the window
                    // by (40,30).
                    Call(bar, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 500, 10, 0));
                    Call(bar, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 540, 40, 0));
                    Call(bar, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 540, 40, 0));
                    var panel = Find<SplitContainer>(f, "spcSidebar").Panel2;
                    // A point 5 pixels inside the bottom-right corner of the content panel. It is
                    // first hovered with no button down, then dragged by (50,20).
                    int x = panel.Width - 5, y = panel.Height - 5;
                    Call(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, x, y, 0));
                    Call(panel, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, x, y, 0));
                    Call(panel, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, x + 50, y + 20, 0));
                    Call(panel, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, x + 50, y + 20, 0));
                });
                var moved = new System.Drawing.Rectangle(was.X + 40, was.Y + 30, was.Width + 50, was.Height + 20);
                h.Until(f => f.Bounds == moved, "moved by (40,30), grown by (50,20) to " + moved);
                // The first double-click on the top bar fills the working area, and the second
                // restores the bounds from before.
                h.Ui(f => Call(Find<SplitContainer>(f, "spcMain").Panel1, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 500, 10, 0)));
                h.Until(f => f.Bounds == Screen.PrimaryScreen.WorkingArea, "fills the screen");
                h.Ui(f => Call(Find<SplitContainer>(f, "spcMain").Panel1, "OnMouseDoubleClick", new MouseEventArgs(MouseButtons.Left, 2, 500, 10, 0)));
                h.Until(f => f.Bounds == moved, "back to " + moved);
                h.Ui(f => Click((Control)Get(f, "_BtnClose")));
                // Polls for up to 5 seconds (50 × 100 ms) for the window to be disposed.
                for (int i = 0; i < 50 && !h.Main.IsDisposed; i++) System.Threading.Thread.Sleep(100);
                Assert.True(h.Main.IsDisposed, "closed");
            });
        }
    }
}
