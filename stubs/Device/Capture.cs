// Stand-in for the weighing indicator: the continuous capture stream of raw ADC samples. Command 70
// starts it, 71 stops it; the samples go out in blocks of 0x02, 10 x 24-bit little-endian values,
// their 16-bit little-endian byte sum, 0x03, at the converter's output rate. The load the stream
// samples, its vibration and the two photocell inputs are played with control lines.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace DeviceStandIn
{
    partial class Indicator
    {
        const int Marker = 0x800000;                      // 0x800000 + n-1: edge of photocell n, sent twice

        enum Cap { Off, StartStop, Time, LoadPulse, LoadStep, UnloadStep, UnloadPulse, PhTrigHigh, PhTrigLow, PhTimeHigh, PhTimeLow }
        Cap cap;
        int capPlat, capRate, capThr1, capThr2, capAround, capPost = -1;
        double capLeft, capFrac, capLoad, capT;
        bool capOn;                                       // trigger kinds: the trigger has fired and samples go out
        readonly Queue<int> capPre = new Queue<int>();    // trigger kinds: the samples before the trigger
        readonly List<int> capWords = new List<int>();    // samples waiting to fill a block
        readonly List<byte> capOut = new List<byte>();
        public bool[] Photocell = new bool[2];
        readonly List<int> photoEdges = new List<int>();  // photocells that changed since the last sample (1, 2; negative: off)
        public double VibrationKg, VibrationHz;
        public int CheckAppFlags = 0x40 | 0x80;           // HwSwData2 b6 check application, b7 reference weight computation

        public bool Streaming => cap != Cap.Off;

        /// <summary>Command 70: [platform bit &lt;&lt; 28 | platform+1 &lt;&lt; 24 | kind &lt;&lt; 20 | 1 &lt;&lt; 16 | seconds &lt;&lt; 8 or samples around the trigger, threshold 1, threshold 2].</summary>
        int StartStream(int[] prm)
        {
            if (prm.Length < 3) return 2;
            int w = prm[0], plat = (w >> 24 & 0xF) - 1, kind = w >> 20 & 0xF, secs = w >> 8 & 0xFF;
            if (plat < 0 || plat >= PlatformCount || kind > 8 || (capRate = StreamRate(plat)) == 0) return 2;
            if (kind == 0) cap = secs > 0 ? Cap.Time : Cap.StartStop;
            else cap = Cap.Time + kind;
            if ((cap == Cap.Time || cap >= Cap.PhTimeHigh) && secs == 0) { cap = Cap.Off; return 2; }
            capPlat = plat; capLeft = secs; capThr1 = prm[1]; capThr2 = prm[2]; capAround = Math.Max(1, w & 0xFFFF);
            capOn = cap == Cap.StartStop || cap == Cap.Time || cap >= Cap.PhTimeHigh;
            capPost = -1; capFrac = 0; capT = 0; capLoad = Scales[plat].Load;
            capPre.Clear(); capWords.Clear(); capOut.Clear(); photoEdges.Clear();
            return 0;
        }

        /// <summary>Samples per second of each channel at the platform's rate setting with the channels in use (tables in Check.cs); 0 for a setting the converter lacks.</summary>
        int StreamRate(int plat)
        {
            int i = Array.IndexOf(RateNominal, (int)Live.Banks[plat].Metro[9]), n = Live.Count;
            return i < 0 ? 0 : n == 1 ? RateOne[i] : i < RateMulti[n - 2].Length ? RateMulti[n - 2][i] : 0;
        }

        /// <summary>Command 71, or the end of a time or trigger capture: an unfinished block is not sent.</summary>
        int StopStream()
        {
            cap = Cap.Off;
            capWords.Clear();
            return 0;
        }

        /// <summary>Samples the load at the converter rate since the last tick and queues whole blocks.</summary>
        void CaptureTick(double dt)
        {
            if (cap == Cap.Off) return;
            var b = Live.Banks[capPlat]; var s = Scales[capPlat];
            bool high = cap == Cap.PhTrigHigh || cap == Cap.PhTimeHigh;
            for (capFrac += dt * capRate; capFrac >= 1 && cap != Cap.Off; capFrac--)
            {
                capT += 1.0 / capRate;
                capLoad += (s.Target - capLoad) * (1 - Math.Exp(-1.0 / capRate / SettleTau));
                double kg = capLoad + VibrationKg * Math.Sin(2 * Math.PI * VibrationHz * capT);
                int adc = (int)Math.Max(-0x7FFFF6, Math.Min(0x7FFFFF, Math.Round(AdcOf(capPlat, kg, true))));
                double g = Interp(b, adc) - s.Zero;
                int edge1 = 0, edge2 = 0;                 // active edges of photocell 1 and 2 at this sample
                foreach (int e in photoEdges)
                    if (e > 0 == high) { if (Math.Abs(e) == 1) edge1++; else edge2++; }
                photoEdges.Clear();
                if (!capOn)
                {
                    bool fire = cap == Cap.LoadPulse || cap == Cap.LoadStep ? g >= capThr1
                              : cap == Cap.UnloadStep || cap == Cap.UnloadPulse ? g <= capThr1
                              : edge1 > 0;
                    if (!fire)
                    {
                        capPre.Enqueue(adc);
                        while (capPre.Count > capAround) capPre.Dequeue();
                        continue;
                    }
                    capOn = true;
                    capWords.AddRange(capPre);
                    capPre.Clear();
                }
                for (int k = 0; k < edge1; k++) capWords.AddRange(new[] { Marker, Marker });
                for (int k = 0; k < edge2; k++) capWords.AddRange(new[] { Marker + 1, Marker + 1 });
                capWords.Add(adc);
                if (capPost < 0)
                {
                    bool end = cap == Cap.LoadPulse || cap == Cap.UnloadStep ? g <= capThr2 && (cap == Cap.UnloadStep || g < capThr1)
                             : cap == Cap.LoadStep ? g >= capThr2
                             : cap == Cap.UnloadPulse ? g >= capThr2 && g > capThr1
                             : cap == Cap.PhTrigHigh || cap == Cap.PhTrigLow ? edge2 > 0
                             : false;
                    if (end) capPost = capAround;
                }
                bool done = capPost >= 0 && capPost-- == 0 || (cap == Cap.Time || cap >= Cap.PhTimeHigh) && capT >= capLeft;
                while (capWords.Count >= 10)
                {
                    var block = capWords.Take(10).SelectMany(v => new[] { (byte)v, (byte)(v >> 8), (byte)(v >> 16) }).ToArray();
                    int sum = block.Sum(x => x);
                    capOut.Add(2); capOut.AddRange(block); capOut.Add((byte)sum); capOut.Add((byte)(sum >> 8)); capOut.Add(3);
                    capWords.RemoveRange(0, 10);
                }
                if (done) StopStream();
            }
        }

        /// <summary>The blocks ready to go out on the link, or null.</summary>
        public byte[] TakeStream()
        {
            if (capOut.Count == 0) return null;
            var r = capOut.ToArray();
            capOut.Clear();
            return r;
        }

        /// <summary>Control input: pulse [platform] value seconds | photocell 1|2 on|off | vibration kg hz | rate [platform] hz | checkapp on|noref|off | after seconds line. Null for other lines.</summary>
        string ControlCapture(string[] a)
        {
            var inv = CultureInfo.InvariantCulture;
            switch (a[0].ToLowerInvariant())
            {
                case "pulse":                              // the load goes to value and back after the given time
                    if (a.Length < 3) return "usage: pulse [platform] value seconds";
                    int p = a.Length > 3 ? int.Parse(a[1]) - 1 : 0;
                    double before = Scales[p].Target * Live.Banks[p].CountsPerKg / Math.Pow(10, Live.Banks[p].Decimals);
                    string r = Control("load " + (p + 1) + " " + a[a.Length - 2]);
                    After(double.Parse(a[a.Length - 1], inv), () => Control("load " + (p + 1) + " " + before.ToString(inv)));
                    return r + $" for {a[a.Length - 1]} s";
                case "photocell":
                    int n = int.Parse(a[1]);
                    bool on = a.Length > 2 && a[2] == "on";
                    if (n < 1 || n > 2) return "usage: photocell 1|2 on|off";
                    if (Photocell[n - 1] != on && Streaming) photoEdges.Add(on ? n : -n);
                    Photocell[n - 1] = on;
                    return $"photocell {n} {(on ? "on" : "off")}";
                case "vibration":
                    VibrationKg = double.Parse(a[1], inv); VibrationHz = double.Parse(a[2], inv);
                    return $"vibration {VibrationKg} kg at {VibrationHz} Hz";
                case "rate":                               // the stored rate setting (nominal Hz) of a platform
                    int rp = a.Length > 2 ? int.Parse(a[1]) - 1 : 0;
                    if (!ushort.TryParse(a[a.Length - 1], out ushort nominal) || Array.IndexOf(RateNominal, (int)nominal) < 0) return "usage: rate [platform] 6|12|25|50|100|200|400|800|1600|3200";
                    Live.Banks[rp].Metro[9] = Saved.Banks[rp].Metro[9] = nominal;
                    return $"platform {rp + 1}: rate {nominal}";
                case "checkapp":                           // the firmware's check application: on, without reference weight computation, off
                    CheckAppFlags = a.Length < 2 || a[1] == "on" ? 0xC0 : a[1] == "noref" ? 0x40 : 0;
                    return $"check application flags 0x{CheckAppFlags:X2} (read at connection)";
                case "after":                              // runs a control line later, e.g. after 1.5 photocell 2 on
                    string line = string.Join(" ", a.Skip(2));
                    After(double.Parse(a[1], inv), () => Console.WriteLine(Control(line)));
                    return $"in {a[1]} s: {line}";
                default:
                    return null;
            }
        }
    }
}
