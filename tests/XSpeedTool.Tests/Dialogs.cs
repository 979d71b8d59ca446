using System;
using System.Linq;
using System.Windows.Forms;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// Answers a modal dialog the program opens, as a user would. Call on the UI thread, then let
    /// the program open the dialog (queue the click with BeginInvoke): a timer, which keeps
    /// running inside the dialog's own message loop, hands the dialog to answer once it shows.
    /// </summary>
    internal static class Dialogs
    {
        public static void Answer(Form main, Action<Form> answer)
        {
            var timer = new Timer { Interval = 100 };
            timer.Tick += (s, e) =>
            {
                var dialog = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f != main && f.Visible && f.Modal);
                if (dialog == null) return;
                timer.Dispose();
                answer(dialog);
            };
            timer.Start();
        }

        /// <summary>The dialog's button captioned text (mnemonic ampersands ignored).</summary>
        public static Button ButtonOf(Form dialog, string text) => All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
    }
}
