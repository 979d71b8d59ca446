using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows.Forms;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// Drives the licence dialogs as a user would: the code under test runs on its own STA thread,
    /// and a timer on that thread works through the steps, each one on the topmost visible window
    /// (a step returns false while the window it waits for is not there yet).
    /// </summary>
    static class LicenceUi
    {
        public static void Run(Action body, params Func<Form, bool>[] steps)
        {
            Exception error = null;
            int left = steps.Length;
            string seen = null;
            var thread = new Thread(() =>
            {
                ThreadExceptionEventHandler failed = (s, e) => error = error ?? e.Exception;
                Application.ThreadException += failed;
                var queue = new Queue<Func<Form, bool>>(steps);
                var timer = new System.Windows.Forms.Timer { Interval = 150 };
                timer.Tick += (s, e) =>
                {
                    Form top = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Visible);
                    seen = top?.GetType().Name + " " + top?.Text;
                    try
                    {
                        if (queue.Count > 0 && top != null && queue.Peek()(top)) queue.Dequeue();
                    }
                    catch (Exception ex)
                    {
                        error = error ?? ex;
                        queue.Clear();
                        top.Close();
                    }
                    left = queue.Count;
                };
                timer.Start();
                try { body(); }
                catch (Exception ex) { error = error ?? ex; }
                timer.Dispose();
                Application.ThreadException -= failed;
            });
            thread.SetApartmentState(ApartmentState.STA);
            thread.Start();
            if (!thread.Join(TimeSpan.FromSeconds(90)))
                throw new TimeoutException("dialogs still open at " + seen + ", steps left: " + left);
            if (error != null) throw new Exception("dialog step failed", error);
            if (left != 0) throw new Exception("steps never reached: " + left);
        }

        public static T Find<T>(Control root, string name) where T : Control
        {
            return (T)root.Controls.Find(name, true).Single();
        }

        /// <summary>Clicks the named button of a window of type T; false while such a window is not on top.</summary>
        public static Func<Form, bool> Click<T>(string button, Action<T> check = null) where T : Form
        {
            return f =>
            {
                if (!(f is T)) return false;
                check?.Invoke((T)f);
                Press(Find<Button>(f, button));
                return true;
            };
        }

        /// <summary>Answers a message box with the button whose text is given, handing its text to the check.</summary>
        public static Func<Form, bool> Answer(string button, Action<string> check = null)
        {
            return f =>
            {
                var b = AllControls(f).OfType<Button>().FirstOrDefault(x => x.Text.Replace("&", "") == button);
                if (b == null || f.GetType().Namespace == "ClassLicense") return false;
                check?.Invoke(string.Join("\n", AllControls(f).Where(c => !(c is Button)).Select(c => c.Text).Concat(new[] { f.Text })));
                Press(b);
                return true;
            };
        }

        /// <summary>Clicks after the timer step has returned, so a window the click opens gets the timer too.</summary>
        public static void Press(Button b)
        {
            b.BeginInvoke(new MethodInvoker(b.PerformClick));
        }

        public static IEnumerable<Control> AllControls(Control root)
        {
            foreach (Control c in root.Controls)
            {
                yield return c;
                foreach (Control d in AllControls(c)) yield return d;
            }
        }
    }
}
