using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using ClassLicense;
using LanguageInterface;
using Xunit;
using static XSpeedTool.Tests.LicenceUi;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// The licence check as the program starts it (LicenseManager), with the dialogs driven as a
    /// user would. The licence server is the refusing stand-in, so no route ends licensed.
    /// </summary>
    [Collection("Licence")]
    public class LicenceFlowTests : IDisposable
    {
        const string NAME = "XSpeedTool", VERSION = "1.02.03";
        const ushort CODE = 0x1f4f;
        readonly string _Dir = Path.Combine(Path.GetTempPath(), "lic-" + Guid.NewGuid().ToString("N"));

        public LicenceFlowTests()
        {
            // The test host runs from elsewhere: the store and the texts are those of the output folder.
            Common.AppPath = AppDomain.CurrentDomain.BaseDirectory.TrimEnd('/') + "\\";
            ModuleLanguage.InitializeLanguages(Common.AppPath + "LicLanguage.ini", 0);
            Common.NoWaitCheckLicenseTimeout = true;
            Common.ApplicationTitle = NAME;
            Common.Logo = null;
            ModuleLicense.RevokeLicenseClient();
            Directory.CreateDirectory(_Dir);
        }

        public void Dispose()
        {
            ModuleLicense.RevokeLicenseClient();
            Directory.Delete(_Dir, true);
        }

        static string Stored => Common.ReadFile(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "License.dat"));

        static bool Check() => ModuleCheck.CheckLicense(NAME, VERSION, CODE, true);

        static Func<Form, bool> CloseWindow<T>() where T : Form =>
            f => { if (!(f is T)) return false; f.Close(); return true; };

        [Fact]
        public void Startup_ShowsTitleVersionLogoAndThreeButtons()
        {
            var logo = new Bitmap(82, 82);
            Common.Logo = logo;
            string title = null, product = null, version = null;
            Image shown = null;
            string[] buttons = null;
            Run(() => Check(), Click<FormStartup>("btnClose", f =>
            {
                title = f.Text;
                product = Find<Label>(f, "lblPrd").Text;
                version = Find<Label>(f, "lblVer").Text;
                shown = Find<PictureBox>(f, "PictureBox1").Image;
                buttons = new[] { "btnRegister", "btnTry", "btnClose" }.Select(n => Find<Button>(f, n))
                    .Where(b => b.Visible && b.Enabled).Select(b => b.Text).ToArray();
            }));
            Assert.Equal("Unregistered Software", title);
            Assert.Equal(NAME, product);
            Assert.Equal(VERSION, version);
            Assert.Same(logo, shown);
            Assert.Equal(new[] { "Register Now", "Try DEMO", "Close" }, buttons);
        }

        [Fact]
        public void TryDemo_ReturnsTrueInDemoMode_AndDemoTimeEndRaisesDemoTimerExpired()
        {
            bool result = false, expired = false;
            Timer timer = null;
            int interval = 0;
            ModuleCheck.DemoTimerExpiredEventHandler handler = (s, e) => expired = true;
            ModuleCheck.DemoTimerExpired += handler;
            try
            {
                Run(() =>
                {
                    result = Check();
                    timer = (Timer)typeof(ModuleCheck).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                        .Single(f => f.FieldType == typeof(Timer)).GetValue(null);
                    interval = timer.Enabled ? timer.Interval : 0;
                    // The demo time ends: the timer ticks.
                    typeof(Timer).GetMethod("OnTick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(timer, new object[] { EventArgs.Empty });
                }, Click<FormStartup>("btnTry"));
            }
            finally { ModuleCheck.DemoTimerExpired -= handler; }
            Assert.True(result);
            Assert.True(ModuleCheck.IsDemoMode);
            Assert.Equal(30 * 60 * 1000, interval);
            Assert.True(expired);
            Assert.False(timer.Enabled);
        }

        [Fact]
        public void Close_ReturnsFalse_AfterClosingTheWindowChecksAgain()
        {
            bool result = true;
            Form first = null, second = null;
            Run(() => result = Check(),
                f => { if (!(f is FormStartup)) return false; first = f; f.Close(); return true; },
                Click<FormStartup>("btnClose", f => second = f));
            Assert.False(result);
            Assert.False(ModuleCheck.IsDemoMode);
            Assert.NotSame(first, second);
        }

        [Fact]
        public void Register_Email_WritesLicenseRequest()
        {
            string request = Path.Combine(_Dir, "LicenseRequest.lic");
            string question = null;
            bool result = true;
            Run(() => result = Check(),
                Click<FormStartup>("btnRegister"),
                Click<FormRegistra>("btnEmail"),
                Answer("No", t => question = t),
                Answer("OK"),
                Dialogs.FileStep(request),
                CloseWindow<FormRegistra>(),
                Click<FormStartup>("btnClose"));
            Assert.Contains("Registration by e-mail", question);
            Assert.Equal("[VER=1]\r\n" + ModuleCrypto.Base32Encode(ModuleLicense.GetMask(null, false)), File.ReadAllText(request));
            Assert.Contains(Environment.MachineName, ModuleLicense.GetMask(null, false));
            Assert.False(result);
        }

        [Fact]
        public void Register_LoadedLicenceFile_IsStored_AndTheNextCheckStillRefuses()
        {
            string lic = Path.Combine(_Dir, "vendor.lic");
            File.WriteAllText(lic, "[VER=1]\r\nMZXW6YTBOI======\r\n");
            int startups = 0;
            bool result = true;
            Run(() => result = Check(),
                Click<FormStartup>("btnRegister", f => startups++),
                Click<FormRegistra>("btnEmail"),
                Answer("Yes"),
                Dialogs.FileStep(lic),
                Answer("OK"),
                Click<FormStartup>("btnClose", f => startups++));
            Assert.Equal("[VER=1]\r\nMZXW6YTBOI======", Stored);
            Assert.Equal(2, startups);
            Assert.False(result);
        }

        [Fact]
        public void Register_Phone_ShowsMachineCodeInCells_AndTheTypedAnswerIsRefused()
        {
            string[] answer = { "ABCDE", "FGHIJ", "KLMN*", "OPQRS", "TUVWX", "YZabc", "defgh", "ijklm", "n0123" };
            string[] code = null;
            int startups = 0;
            bool result = true;
            Run(() => result = Check(),
                Click<FormStartup>("btnRegister", f => startups++),
                Click<FormRegistra>("btnTel"),
                Answer("OK"),
                Click<FormRegistra>("btnAvanti", f =>
                    code = Find<FlowLayoutPanel>(f, "pnlCod1").Controls.OfType<Ucasella>().Select(c => c.Text).ToArray()),
                Click<FormRegistra>("btnRegistra", f =>
                {
                    var cells = Find<FlowLayoutPanel>(f, "pnlCod2").Controls.OfType<Ucasella>().ToArray();
                    Assert.Equal(answer.Length, cells.Length);
                    for (int i = 0; i < cells.Length; i++) cells[i].Text = answer[i];
                }),
                Answer("OK"),
                Click<FormStartup>("btnClose", f => startups++));
            string serial = ModuleLicense.GetVolumeSerial("");
            Assert.Matches("^[0-9A-F]{8}$", serial);
            Assert.Equal(Convert.ToBase64String(Encoding.UTF8.GetBytes(serial + Environment.MachineName.ToUpper())), string.Concat(code));
            Assert.All(code.Take(code.Length - 1), c => Assert.Equal(5, c.Length));
            Assert.Equal(ModuleCrypto.Base32Encode(string.Concat(answer).Replace("*", "/")), Stored);
            Assert.Equal(2, startups);
            Assert.False(result);
        }

        [Fact]
        public void Register_Automatic_ActivationIsRefusedWithErrorTextAndDiagnostics()
        {
            string message = null, diagnostics = null;
            bool diagnosticsOffered = false, result = true;
            Run(() => result = Check(),
                Click<FormStartup>("btnRegister"),
                Click<FormRegistra>("btnAuto"),
                Click<FormInputToken>("btnNext", f => Find<TextBox>(f, "txtToken").Text = "AB12CD34"),
                f =>
                {
                    if (!(f is FormInputToken) || !Find<Panel>(f, "pnlEnd").Visible) return false;
                    message = Find<Label>(f, "lblFine").Text;
                    diagnosticsOffered = Find<Button>(f, "btnDiagnostica").Visible;
                    Press(Find<Button>(f, "btnDiagnostica"));
                    return true;
                },
                Click<FormDiagnostics>("btnClose", f => diagnostics = Find<Label>(f, "lblInfo").Text),
                Click<FormInputToken>("btnNext"),
                Click<FormStartup>("btnClose"));
            Assert.Equal("Activation failed:\r\nServerUnreachable", message);
            Assert.True(diagnosticsOffered);
            Assert.Contains("Error code: 1", diagnostics);
            Assert.Equal(ModuleLicense.eActivationErrorCodes.ServerUnreachable, (ModuleLicense.eActivationErrorCodes)ModuleLicense.LastErrorCode);
            Assert.Equal("", Stored);
            Assert.False(result);
        }
    }
}
