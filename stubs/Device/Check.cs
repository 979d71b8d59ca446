// Stand-in for the weighing indicator: its check-weighing application (board flag b6). Platform 1
// weighs each package as its load settles: the weigh starts when the gross weight rises above the
// threshold level, waits the setting time, averages over the measuring time (counters in converter
// samples, in hundredths of a second in the photocell modes; the level is the trigger in every
// mode), takes off the dynamic zero and applies the factor. It is a reject (b31) when the scale is
// over or under its range, the spread passes the tolerance band, or the load left early. The weighs
// since the counter's reset (42823, or by itself at the auto-reset count) queue at 42901+, the newest
// last and at most a report's worth; up to 200 are kept at 46001+ (cleared at 46002).
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceStandIn
{
    partial class Indicator
    {
        const int CheckWindow = 10, CheckBuffer = 200;
        // converter output rates, Hz: nominal (40960), real with one channel, and per channel when 2, 3 or 4 channels are converted in turn
        static readonly int[] RateNominal = { 6, 12, 25, 50, 100, 200, 400, 800, 1600, 3200 }, RateOne = { 5, 10, 20, 40, 80, 160, 325, 650, 1300, 2600 };
        static readonly int[][] RateMulti = { new[] { 3, 5, 10, 20, 35, 60, 90, 205 }, new[] { 3, 5, 10, 15, 30, 45, 100 }, new[] { 3, 5, 10, 15, 30, 45, 100 } };
        readonly List<int> checkQueue = new List<int>(), checkBuffered = new List<int>();  // weighs as sent: x10^(decimals+1), b31 reject
        readonly List<double> checkSamples = new List<double>();
        int checkCounter, checkPhase;                      // phase: 0 waiting for a load, 1 setting, 2 measuring, 3 waiting for the load to go
        double checkSince;

        /// <summary>Check settings the device leaves the factory with: pre-trigger, threshold 1.00, setting 200 and measuring 100 samples (2 s and 1 s at the factory rate on 4 channels), a 5 Hz low-pass application filter.</summary>
        static void CheckDefaults(State s)
        {
            s.Check[0] = 1;
            Reg.Set32(s.Check, 1, 100);
            s.Check[5] = 200; s.Check[6] = 100;
            s.AppFilters[0] = 1; s.AppFilters[1] = 50;
        }

        /// <summary>Weighs a report holds: the auto-reset count if set, else 10.</summary>
        int CheckReport => Live.Check[11] > 0 ? Math.Min((int)Live.Check[11], CheckWindow) : CheckWindow;

        /// <summary>Samples per second of each channel at platform 1's rate with the channels in use.</summary>
        int ChannelRate()
        {
            int i = Math.Max(0, Array.IndexOf(RateNominal, (int)Live.Banks[0].Metro[9])), n = Live.Count;
            if (n == 1) return RateOne[i];
            return i < RateMulti[n - 2].Length ? RateMulti[n - 2][i] : Math.Max(1, RateOne[i] / n);
        }

        void TickCheck()
        {
            var k = Live.Check;
            double g = Scales[0].Raw - Scales[0].Zero, thr = Reg.Get32(k, 1);
            double rate = k[0] == 3 || k[0] == 4 ? 100 : ChannelRate();
            switch (checkPhase)
            {
                case 0:
                    if (g > thr) { checkPhase = 1; checkSince = Now; }
                    break;
                case 1:
                    if (g <= thr) checkPhase = 0;
                    else if (Now - checkSince >= k[5] / rate) { checkPhase = 2; checkSince = Now; checkSamples.Clear(); }
                    break;
                case 2:
                    if (g <= thr && checkSamples.Count > 0) { AddCheckWeigh(true); checkPhase = 0; break; }
                    checkSamples.Add(g);
                    if (Now - checkSince >= k[6] / rate) { AddCheckWeigh(false); checkPhase = 3; }
                    break;
                case 3:
                    if (g <= thr) checkPhase = 0;
                    break;
            }
        }

        void AddCheckWeigh(bool early)
        {
            var k = Live.Check; var r = Weigh(0);
            int tol = Reg.Get32(k, 7);
            int v = (int)Math.Round((checkSamples.Average() * 10 - Reg.Get32(k, 3)) * Reg.Get32(k, 9) / 1e6);
            bool reject = early || r.Over || r.Under || (tol > 0 && checkSamples.Max() - checkSamples.Min() > tol);
            int word = reject && v >= 0 ? (int)(v | 0x80000000) : v;
            if (k[11] > 0 && checkCounter >= k[11]) ResetCheckCounter();
            checkCounter++;
            checkQueue.Add(word);
            if (checkQueue.Count > CheckReport) checkQueue.RemoveAt(0);
            checkBuffered.Add(word);
            if (checkBuffered.Count > CheckBuffer) checkBuffered.RemoveAt(0);
        }

        void ResetCheckCounter() { checkCounter = 0; checkQueue.Clear(); }

        void BuildMapCheck()
        {
            Map(42823, 1, i => 0, (o, v) => { ResetCheckCounter(); return true; });
            Map(42901, 4 + 2 * CheckWindow, i =>
            {
                switch (i)
                {
                    case 0: return Hi(checkCounter);
                    case 1: return Lo(checkCounter);
                    case 2: return (ushort)checkQueue.Count;
                    case 3: return (ushort)Math.Min(0xFFFF, checkCounter - checkQueue.Count);
                }
                int w = (i - 4) / 2 < checkQueue.Count ? checkQueue[(i - 4) / 2] : 0;
                return i % 2 == 0 ? Hi(w) : Lo(w);
            });
            Map(46001, 2 + 2 * CheckBuffer, i =>
            {
                if (i < 2) return (ushort)(i == 0 ? CheckBuffer : checkBuffered.Count);
                int w = (i - 2) / 2 < checkBuffered.Count ? checkBuffered[(i - 2) / 2] : 0;
                return i % 2 == 0 ? Hi(w) : Lo(w);
            }, (o, v) =>
            {
                if (o != 1 || v.Length != 1) return false;
                checkBuffered.Clear();
                return true;
            });
        }

        /// <summary>Control input "check": the weighs held.</summary>
        string ControlCheck() =>
            $"  check mode {Live.Check[0]} threshold {Reg.Get32(Live.Check, 1)} phase {checkPhase}, counter {checkCounter}, queued {string.Join(" ", checkQueue.Select(CheckStr))}\n  buffered {checkBuffered.Count}: {string.Join(" ", checkBuffered.Select(CheckStr))}";

        static string CheckStr(int w) => (w < 0 && (w & 0x40000000) == 0 ? "!" + (w & 0x7FFFFFFF) : w.ToString());
    }
}
