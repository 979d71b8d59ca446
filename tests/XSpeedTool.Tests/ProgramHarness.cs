using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;

namespace XSpeedTool.Tests
{
    /// <summary>
    /// Starts the real program as a user does and lets a test reach its objects. Run copies the
    /// test output (which holds XSpeedTool.exe with its Config.xml, Language files and the
    /// stand-in Device.exe) to a temp folder, points Config.xml at a pty link of its own, and runs
    /// XSpeedTool.exe's Main in a fresh AppDomain based there: so GetEntryAssembly is
    /// XSpeedTool.exe (its embedded images load) and Application.StartupPath is that folder. The
    /// indicator stand-in runs in the same domain on its own thread. A timer on the program's UI
    /// thread clicks "Try DEMO" on the licence dialog once it is enabled, as a user would, and
    /// waits for the main window. The body then runs in the program's domain (it must not capture
    /// locals of the test method); Ui runs code on the UI thread. At the end the main window is
    /// closed, the stand-in stopped and the domain unloaded. One program at a time.
    /// Needs LD_PRELOAD=stubs/ptyshim/ptyshim.so and MONO_IOMAP=all in the test process.
    /// </summary>
    public class ProgramHarness : MarshalByRefObject
    {
        static readonly object OneAtATime = new object();
        [DllImport("__Internal")] static extern int mono_runtime_set_main_args(int argc, string[] argv);

        /// <summary>Starts the program against the stand-in (started with deviceArgs, e.g. "--opmode", "2", "2") and runs body.</summary>
        public static void Run(Action<ProgramHarness> body, params string[] deviceArgs) => Run(new string[0], null, body, deviceArgs);

        /// <summary>As Run, started as `mono XSpeedTool.exe programArgs` in a folder prepare (given its path) has added files to (Style, Language ...).</summary>
        public static void Run(string[] programArgs, Action<string> prepare, Action<ProgramHarness> body, params string[] deviceArgs)
        {
            lock (OneAtATime)
            {
                string dir = Path.Combine(Path.GetTempPath(), "xst-" + Guid.NewGuid().ToString("N")), exe = Path.Combine(dir, "XSpeedTool.exe");
                Copy(AppDomain.CurrentDomain.BaseDirectory, dir);
                string config = Path.Combine(dir, "Config.xml"), port = Path.Combine(dir, "tty");
                File.WriteAllText(config, Regex.Replace(File.ReadAllText(config), "<PortName>.*?</PortName>", "<PortName>" + port + "</PortName>"));
                prepare?.Invoke(dir);
                string[] args = Environment.GetCommandLineArgs();
                // Application.StartupPath is the folder of the process's first argument: as with `mono XSpeedTool.exe`
                mono_runtime_set_main_args(1, new[] { exe });
                var domain = AppDomain.CreateDomain("XSpeedTool", null, new AppDomainSetup { ApplicationBase = dir, ConfigurationFile = exe + ".config" });
                ProgramHarness h = null;
                try
                {
                    h = (ProgramHarness)domain.CreateInstanceFromAndUnwrap(Path.Combine(dir, typeof(ProgramHarness).Assembly.GetName().Name + ".dll"), typeof(ProgramHarness).FullName);
                    h.Start(exe, port, programArgs, deviceArgs);
                    h.Execute(body);
                }
                finally
                {
                    try { if (h != null) h.Stop(); } catch (Exception) { }    // not h?.Stop(): that calls past the proxy
                    mono_runtime_set_main_args(args.Length, args);
                    // The domain is not unloaded: Mono may still call back into its marshalled delegates (X11,
                    // GDI+) afterwards, and aborted the test host at times when it was gone.
                    try { Directory.Delete(dir, true); } catch (Exception) { }
                }
            }
        }

        static void Copy(string from, string to)
        {
            Directory.CreateDirectory(to);
            foreach (string f in Directory.GetFiles(from)) File.Copy(f, Path.Combine(to, Path.GetFileName(f)));
            foreach (string d in Directory.GetDirectories(from)) Copy(d, Path.Combine(to, Path.GetFileName(d)));
        }

        // ---- in the program's domain ----

        /// <summary>The program's main window (use it on the UI thread, through Ui).</summary>
        public frmMain Main { get; private set; }
        /// <summary>The pty link the program's Config.xml names and the stand-in serves.</summary>
        public string Port { get; private set; }
        /// <summary>The stand-in's state, to check what the program's commands did to it (read only).</summary>
        internal DeviceStandIn.Indicator Device => DeviceStandIn.Program.dev;
        /// <summary>Exceptions the program raised on its UI thread; Run fails when there are any.</summary>
        public readonly List<Exception> Errors = new List<Exception>();
        Thread _Ui, _Device;

        [MethodImpl(MethodImplOptions.NoInlining)]   // called through the domain proxy: Mono must not inline it
        void Start(string exe, string port, string[] programArgs, string[] deviceArgs)
        {
            Port = port;
            StartDevice(deviceArgs);
            var ready = new ManualResetEventSlim();
            _Ui = new Thread(() =>
            {
                Application.ThreadException += (s, e) => { lock (Errors) Errors.Add(e.Exception); };
                bool clicked = false;
                var timer = new System.Windows.Forms.Timer { Interval = 100 };
                timer.Tick += (s, e) =>
                {
                    var licence = Application.OpenForms.OfType<ClassLicense.FormStartup>().FirstOrDefault(f => f.Visible);
                    var tryDemo = licence?.Controls.Find("btnTry", true).OfType<Button>().FirstOrDefault(b => b.Enabled && b.Visible);
                    if (tryDemo != null && !clicked)
                    {
                        clicked = true;
                        tryDemo.BeginInvoke(new MethodInvoker(tryDemo.PerformClick));
                    }
                    var main = Application.OpenForms.OfType<frmMain>().FirstOrDefault();
                    if (main == null) return;
                    timer.Dispose();
                    main.Shown += (_, __) => { Main = main; ready.Set(); };    // after frmMain_Load, licence check included
                };
                timer.Start();
                AppDomain.CurrentDomain.ExecuteAssembly(exe, programArgs);
            });
            _Ui.SetApartmentState(ApartmentState.STA);
            _Ui.Start();
            if (!ready.Wait(TimeSpan.FromSeconds(60)))
                throw new TimeoutException("no main window; open: " + string.Join(", ", Application.OpenForms.Cast<Form>().Select(f => f.GetType().Name + " '" + f.Text + "'")) + Failures());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]   // called through the domain proxy: Mono must not inline it
        void Execute(Action<ProgramHarness> body)
        {
            try { body(this); }
            catch (Exception ex) { throw new Exception(ex.ToString() + Failures()); }    // assertion exceptions may not cross domains
            if (Errors.Count > 0) throw new Exception("the program failed on its UI thread:" + Failures());
            string open = Main.IsDisposed ? "" : Ui(m => string.Join(", ", Application.OpenForms.Cast<Form>().Where(f => f != m && f.Visible).Select(f => f.GetType().Name + " '" + f.Text + "'")));
            if (open != "") throw new Exception("a window was left open: " + open);
        }

        string Failures() { lock (Errors) return string.Concat(Errors.Select(e => "\n" + e)); }

        [MethodImpl(MethodImplOptions.NoInlining)]   // called through the domain proxy: Mono must not inline it
        void Stop()
        {
            for (int i = 0; i < 4 && _Ui != null && _Ui.IsAlive; i++)    // the topmost window first: a dialog left open keeps its own loop
            {
                var top = Application.OpenForms.Cast<Form>().LastOrDefault();
                try { top?.BeginInvoke(new MethodInvoker(top.Close)); } catch (Exception) { }
                _Ui.Join(TimeSpan.FromSeconds(3));
            }
            StopDevice();
        }

        /// <summary>Starts the stand-in on Port (e.g. after StopDevice), as `Device.exe --link Port args`.</summary>
        public void StartDevice(params string[] args)
        {
            _Device = new Thread(() => DeviceStandIn.Program.Main(new[] { "--link", Port }.Concat(args).ToArray())) { IsBackground = true };
            _Device.Start();
            for (int i = 0; i < 100 && !File.Exists(Port); i++) Thread.Sleep(50);
        }

        /// <summary>Stops the stand-in as if its process ended: the link goes, the pty closes.</summary>
        public void StopDevice()
        {
            if (_Device == null || !_Device.IsAlive) return;
            DeviceInput("quit");
            _Device.Join(TimeSpan.FromSeconds(5));
        }

        /// <summary>A control line for the stand-in, as written to its FIFO: "load 12.5", "load 2 3.4", "opmode 2 2".</summary>
        public void DeviceInput(string line) => DeviceStandIn.Program.control.Enqueue(line);

        /// <summary>Runs f on the program's UI thread.</summary>
        public T Ui<T>(Func<frmMain, T> f) => (T)Main.Invoke(f, Main);
        public void Ui(Action<frmMain> f) => Main.Invoke(f, Main);

        /// <summary>Waits until condition (checked on the UI thread every 100 ms) holds; fails after the timeout, saying what.</summary>
        public void Until(Func<frmMain, bool> condition, string what, double seconds = 30)
        {
            for (var end = DateTime.Now.AddSeconds(seconds); !Ui(condition); Thread.Sleep(100))
                if (DateTime.Now > end) throw new TimeoutException("not within " + seconds + " s: " + what + Failures());
        }

        /// <summary>The control named name under root (designer names), of type T.</summary>
        public static T Find<T>(Control root, string name) where T : Control => root.Controls.Find(name, true).OfType<T>().First();

        /// <summary>All controls under root, depth first.</summary>
        public static IEnumerable<Control> All(Control root) => root.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));

        /// <summary>Clicks c as a user would (on the UI thread): its OnClick, if it is visible and enabled (PerformClick skips unselectable buttons).</summary>
        public static void Click(Control c)
        {
            if (!c.Visible || !c.Enabled) throw new InvalidOperationException($"{c.GetType().Name} {c.Name} '{c.Text}' is {(c.Visible ? "disabled" : "hidden")}");
            Call(c, "OnClick", EventArgs.Empty);
        }

        /// <summary>Calls a (private) method of target by name, e.g. a handler: Call(f, "uctWeight_ZeroEvent").</summary>
        public static object Call(object target, string method, params object[] args) =>
            target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy)
                .First(m => m.Name == method && m.GetParameters().Length == args.Length).Invoke(target, args);

        /// <summary>Reads a (private) field or property of target by name, e.g. Get(f, "_Scale").</summary>
        public static object Get(object target, string name)
        {
            for (var t = target.GetType(); t != null; t = t.BaseType)
            {
                const BindingFlags all = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
                var f = t.GetField(name, all);
                if (f != null) return f.GetValue(target);
                var p = t.GetProperty(name, all);
                if (p != null) return p.GetValue(target);
            }
            throw new MissingMemberException(target.GetType().Name, name);
        }

        public override object InitializeLifetimeService() => null;
    }
}
