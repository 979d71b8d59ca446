using System;
using System.Linq;
using System.Windows.Forms;
using static XSpeedTool.Tests.ProgramHarness;

namespace XSpeedTool.Tests
{
    /// <summary>Answers the modal dialogs the program opens, as a user would.</summary>
    internal static class Dialogs
    {
        /// <summary>
        /// Call on the UI thread, then let the program open the dialog (queue the click with BeginInvoke):
        /// a timer, which keeps running inside the dialog's own message loop, hands the dialog to answer once it shows.
        /// </summary>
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

        /// <summary>
        /// Types path into the program's open or save dialog (Mono's) and confirms it, as a user does; call it once the click
        /// that opens the dialog is queued. The dialog's own notices (a folder it remembers that is gone) are answered OK
        /// whenever they come, before or after the path is typed; after one that the confirmed path brought, the dialog is
        /// taken to a folder that is there (its Personal place, the home folder) and the path confirmed again. Every click is
        /// queued, so that nothing here waits inside such a notice. Returns once the file dialog has closed.
        /// </summary>
        public static void ChooseFile(ProgramHarness h, string path)
        {
            var step = FileStep(path);
            h.Until(f => step(f), "the file dialog confirmed with " + path);
        }

        /// <summary>ChooseFile as the step of a timer on the UI thread (the window handed in is not used): true once done.</summary>
        public static Func<Form, bool> FileStep(string path)
        {
            bool typed = false, pending = false, elsewhere = false;
            Form answered = null;
            return top =>
            {
                var forms = Application.OpenForms.Cast<Form>().ToList();
                var notice = forms.LastOrDefault(m => m.GetType().Name == "MessageBoxForm" && m.Visible);
                var dialogs = forms.Where(d => d.GetType().Name == "DialogForm").ToList();
                if (notice != null && notice != answered && dialogs.Any(d => d.Visible || !typed))    // not the program's own message after it
                {
                    answered = notice;
                    elsewhere = typed;
                    var ok = ButtonOf(notice, "OK");
                    ok.BeginInvoke(new MethodInvoker(() => Click(ok)));
                    return false;
                }
                var dialog = dialogs.FirstOrDefault(d => d.Visible && d.DialogResult == DialogResult.None);
                if (pending || notice != null && notice == answered) return false;
                if (dialog == null) return typed;
                var click = elsewhere ? All(dialog).First(c => c.GetType().Name == "PopupButton" && c.Text == "Personal")
                                      : All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == "Open" || b.Text.Replace("&", "") == "Save");
                if (!elsewhere) All(dialog).OfType<ComboBox>().First(c => c.GetType() == typeof(ComboBox) && c.DropDownStyle == ComboBoxStyle.DropDown).Text = path;
                typed = pending = true;
                elsewhere = false;
                click.BeginInvoke(new MethodInvoker(() => { try { Click(click); } finally { pending = false; } }));
                return false;
            };
        }

        /// <summary>The dialog's button captioned text (mnemonic ampersands ignored).</summary>
        public static Button ButtonOf(Form dialog, string text) => All(dialog).OfType<Button>().First(b => b.Text.Replace("&", "") == text);
    }
}
