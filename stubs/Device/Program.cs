// Stand-in for the weighing indicator the program talks to over a serial port. It opens a
// pseudo-terminal pair through libc, links the slave as /dev/ttyUSB0 (or the --link path), keeps
// its own handle on the slave so the program can close and reopen the port, and answers on the
// master: the WWS greeting, then Modbus RTU (Indicator.cs, Protocols.cs). A line-oriented control
// input on stdin and, with --fifo, on a named pipe sets the simulated load.
//
//   mono Device.exe [--link /dev/ttyUSB0] [--fifo PATH] [--start wws|rtu] [--id N] [--opmode 1|2 COUNT]
//                   [--serial N] [--noise COUNTS] [--any-baud] [--control LINE] [-v]
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;

namespace DeviceStandIn
{
    static class Program
    {
        [StructLayout(LayoutKind.Sequential)] struct PollFd { public int fd; public short events, revents; }
        [DllImport("libc", SetLastError = true)] static extern int posix_openpt(int flags);
        [DllImport("libc", SetLastError = true)] static extern int grantpt(int fd);
        [DllImport("libc", SetLastError = true)] static extern int unlockpt(int fd);
        [DllImport("libc")] static extern IntPtr ptsname(int fd);
        [DllImport("libc", SetLastError = true)] static extern int open(string path, int flags);
        [DllImport("libc", SetLastError = true)] static extern IntPtr read(int fd, byte[] buf, IntPtr n);
        [DllImport("libc", SetLastError = true)] static extern IntPtr write(int fd, byte[] buf, IntPtr n);
        [DllImport("libc", SetLastError = true)] static extern int poll([In, Out] PollFd[] fds, UIntPtr n, int timeout);
        [DllImport("libc", SetLastError = true)] static extern int tcgetattr(int fd, byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int tcsetattr(int fd, int when, byte[] termios);
        [DllImport("libc")] static extern void cfmakeraw(byte[] termios);
        [DllImport("libc")] static extern int cfsetspeed(byte[] termios, uint speed);
        [DllImport("libc")] static extern uint cfgetospeed(byte[] termios);
        [DllImport("libc", SetLastError = true)] static extern int symlink(string target, string link);
        [DllImport("libc", SetLastError = true)] static extern int unlink(string path);
        [DllImport("libc", SetLastError = true)] static extern int mkfifo(string path, int mode);
        [DllImport("libc")] static extern int close(int fd);

        const int O_RDWR = 2, O_NOCTTY = 0x100, POLLIN = 1, B9600 = 13;
        // termios speed codes (Linux) and the baud rates they stand for
        static readonly (uint code, int baud)[] Speeds = { (9, 1200), (11, 2400), (12, 4800), (13, 9600), (14, 19200), (15, 38400), (0x1001, 57600), (0x1002, 115200), (0x1003, 230400), (0x1004, 460800) };

        static int master, slave;
        static string link = "/dev/ttyUSB0";
        static bool verbose, anyBaud;
        internal static Indicator dev;                    // internal: the test harness runs the stand-in in-process
        internal static readonly ConcurrentQueue<string> control = new ConcurrentQueue<string>();

        internal static int Main(string[] args)
        {
            string fifo = null; bool rtu = false; int mode = 1, count = Indicator.Channels, id = 1; uint serial = 1234567; double noise = 0;
            for (int i = 0; i < args.Length; i++)
                switch (args[i])
                {
                    case "--link": link = args[++i]; break;
                    case "--fifo": fifo = args[++i]; break;
                    case "--start": rtu = args[++i] == "rtu"; break;
                    case "--id": id = int.Parse(args[++i]); break;
                    case "--opmode": mode = int.Parse(args[++i]); count = int.Parse(args[++i]); break;
                    case "--serial": serial = uint.Parse(args[++i]); break;
                    case "--noise": noise = double.Parse(args[++i], System.Globalization.CultureInfo.InvariantCulture); break;
                    case "--any-baud": anyBaud = true; break;
                    case "-v": verbose = true; break;
                    case "--control": control.Enqueue(args[++i]); break;     // a control line run at start, e.g. "uncal"
                    default: Console.Error.WriteLine("usage: Device.exe [--link PATH] [--fifo PATH] [--start wws|rtu] [--id N] [--opmode 1|2 COUNT] [--serial N] [--noise COUNTS] [--any-baud] [-v]"); return 2;
                }

            master = posix_openpt(O_RDWR | O_NOCTTY);
            if (master < 0 || grantpt(master) != 0 || unlockpt(master) != 0) { Console.Error.WriteLine("cannot open a pseudo-terminal: errno " + Marshal.GetLastWin32Error()); return 1; }
            string pts = Marshal.PtrToStringAnsi(ptsname(master));
            slave = open(pts, O_RDWR | O_NOCTTY);           // kept open: the master never sees a hang-up when the program closes the port
            var tio = new byte[256];
            tcgetattr(slave, tio); cfmakeraw(tio); cfsetspeed(tio, B9600); tcsetattr(slave, 0, tio);
            unlink(link);
            if (symlink(pts, link) != 0) { Console.Error.WriteLine($"cannot link {link} -> {pts}: errno {Marshal.GetLastWin32Error()}"); return 1; }

            dev = new Indicator(rtu, mode, count) { Addr = id, Serial = serial, Noise = noise };
            Console.WriteLine($"indicator stand-in: {link} -> {pts}, {Indicator.Name} id {id}, starts in {(rtu ? "Modbus RTU" : "WWS")} at 9600 baud, {dev.PlatformCount} platform(s)");
            Reader(Console.In);
            if (fifo != null)
            {
                if (!File.Exists(fifo)) mkfifo(fifo, Convert.ToInt32("666", 8));
                new Thread(() => { while (true) using (var r = new StreamReader(fifo)) Reader(r).Join(); }) { IsBackground = true }.Start();
            }

            var clock = Stopwatch.StartNew();
            var fds = new[] { new PollFd { fd = master, events = POLLIN } };
            var buf = new byte[4096];
            var rx = new System.Collections.Generic.List<byte>();
            double last = 0, lastByte = 0;
            while (true)
            {
                poll(fds, (UIntPtr)1, 10);
                double now = clock.Elapsed.TotalSeconds;
                while (control.TryDequeue(out string line))
                {
                    if (line.Trim() == "quit") { unlink(link); close(slave); close(master); return 0; }
                    string answer;
                    try { answer = dev.Control(line); } catch (Exception ex) { answer = "error: " + ex.Message; }
                    if (answer != null) Console.WriteLine(answer);
                }
                if (now - last >= 0.05) { dev.Tick(now - last); last = now; }
                var stream = dev.TakeStream();
                if (stream != null) write(master, stream, (IntPtr)stream.Length);
                if ((fds[0].revents & POLLIN) == 0) continue;
                int n = (int)read(master, buf, (IntPtr)buf.Length);
                if (n <= 0) continue;
                if (verbose) Console.WriteLine($"RX {ProgramBaud()} {Hex(buf, n)}");
                if (dev.Now < dev.SilentUntil || (!anyBaud && ProgramBaud() != dev.Baud)) continue;   // rebooting, or garbled by a baud mismatch
                if (now - lastByte > (dev.Rtu ? 0.02 : 1.0)) rx.Clear();                           // RTU frames end at a silence
                lastByte = now;
                rx.AddRange(buf.Take(n));
                if (dev.Rtu) RtuFrames(rx); else if (dev.Wrje) dev.WrjeFrames(rx).ForEach(Reply); else WwsLines(rx);
            }
        }

        /// <summary>Cuts complete RTU requests off the buffer; a request for another id or with a bad CRC is dropped.</summary>
        static void RtuFrames(System.Collections.Generic.List<byte> rx)
        {
            while (rx.Count >= 8)
            {
                int len = rx[1] == 16 ? (rx.Count >= 7 ? 9 + rx[6] : int.MaxValue) : rx[1] <= 6 ? 8 : -1;
                if (len < 0) { rx.Clear(); return; }
                if (rx.Count < len) return;
                byte[] f = rx.Take(len).ToArray();
                ushort crc = Indicator.Crc(f, len - 2);
                if (f[len - 2] != (byte)crc || f[len - 1] != (byte)(crc >> 8)) { rx.Clear(); return; }
                rx.RemoveRange(0, len);
                if (f[0] == dev.Addr) Reply(dev.Modbus(f));
            }
        }

        static void WwsLines(System.Collections.Generic.List<byte> rx)
        {
            int lf;
            while ((lf = rx.IndexOf(10)) >= 0)
            {
                string line = Encoding.ASCII.GetString(rx.Take(lf).ToArray()).TrimEnd('\r');
                rx.RemoveRange(0, lf + 1);
                string answer = dev.Wws(line);
                if (answer != null) Reply(Encoding.ASCII.GetBytes(answer + "\r\n"));
            }
            if (rx.Count > 512) rx.Clear();
        }

        /// <summary>Writes a reply in one burst, then lets the device act on it (baud or protocol switch, reboot).</summary>
        static void Reply(byte[] data)
        {
            write(master, data, (IntPtr)data.Length);
            if (verbose) Console.WriteLine($"TX {dev.Baud} {Hex(data, data.Length)}");
            var act = dev.AfterReply;
            dev.AfterReply = null;
            act?.Invoke();
        }

        /// <summary>The baud rate the program has set on its end: the master reports the slave's termios.</summary>
        static int ProgramBaud()
        {
            var tio = new byte[256];
            tcgetattr(master, tio);
            uint code = cfgetospeed(tio);
            return Speeds.FirstOrDefault(s => s.code == code).baud;
        }

        static Thread Reader(TextReader r)
        {
            var t = new Thread(() => { string line; while ((line = r.ReadLine()) != null) control.Enqueue(line); }) { IsBackground = true };
            t.Start();
            return t;
        }

        static string Hex(byte[] b, int n) => string.Join(" ", b.Take(n).Select(x => x.ToString("X2")));
    }
}
