using System;
using System.Drawing;
using System.Windows.Forms;

namespace XSpeedTool
{
    /// <summary>
    /// Debug console opened with the "-c" argument. Any class can write to it through the static
    /// AddConsoleMessage, after checking DEBUG_CONSOLE, which is true while a console is open.
    /// </summary>
    public class frmDebugConsole : Form
    {
        public static bool DEBUG_CONSOLE = false;

        private static frmDebugConsole _Console = null;

        private TextBox txtMessages;

        public frmDebugConsole()
        {
            InitializeComponent();
            _Console = this;
            DEBUG_CONSOLE = true;
        }

        /// <summary>
        /// Appends a time-stamped line. Calls from other threads are passed to the console's own
        /// thread; with no console open the message is dropped.
        /// </summary>
        public static void AddConsoleMessage(string message)
        {
            frmDebugConsole console = _Console;
            if (console == null || console.IsDisposed)
            {
                return;
            }
            string line = DateTime.Now.ToString("HH:mm:ss.fff") + " " + message + Environment.NewLine;
            if (console.InvokeRequired)
            {
                console.BeginInvoke(new Action<string>(console.AppendLine), line);
            }
            else
            {
                console.AppendLine(line);
            }
        }

        public void CloseConsole()
        {
            if (!IsDisposed)
            {
                Close();
            }
        }

        private void AppendLine(string line)
        {
            txtMessages.AppendText(line);
        }

        /// <summary>
        /// Closing the window, by CloseConsole or by the user, stops the messages.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_Console == this)
            {
                _Console = null;
                DEBUG_CONSOLE = false;
            }
            base.OnFormClosed(e);
        }

        private void InitializeComponent()
        {
            this.txtMessages = new TextBox();
            this.SuspendLayout();
            // 
            // txtMessages
            // 
            this.txtMessages.BackColor = Color.Black;
            this.txtMessages.Dock = DockStyle.Fill;
            this.txtMessages.Font = new Font("Courier New", 9F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.txtMessages.ForeColor = Color.LightGray;
            this.txtMessages.Multiline = true;
            this.txtMessages.Name = "txtMessages";
            this.txtMessages.ReadOnly = true;
            this.txtMessages.ScrollBars = ScrollBars.Vertical;
            // 
            // frmDebugConsole
            // 
            this.ClientSize = new Size(600, 400);
            this.Controls.Add(this.txtMessages);
            this.Name = "frmDebugConsole";
            this.StartPosition = FormStartPosition.WindowsDefaultLocation;
            this.Text = "Debug console";
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
