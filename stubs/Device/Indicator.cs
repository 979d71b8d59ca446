// Stand-in for the weighing indicator (a DGT4X load-cell A/D board, 4 analog channels) that the
// program configures over a serial port. This file holds the device's state, its load-cell and
// weight model and its commands; Protocols.cs maps the state onto Modbus registers and the WWS
// greeting, Program.cs runs the pseudo-terminal and the control input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace DeviceStandIn
{
    /// <summary>One platform's parameter bank, kept in the register layout the program reads and writes.</summary>
    class Bank
    {
        public ushort[] Metro = new ushort[20];   // 40951-40970 unit, div1, div2, decimals, cap1(2), cap2(2), AT index, rate, MA win/avg/pit, autozero mode/%, zero %, zero-track div, stability div, gravity cal/use
        public ushort[] Metro2 = new ushort[3];   // 40974-40976
        public ushort[] Metro3 = new ushort[1];   // 40977
        public ushort[] Cal = new ushort[35];     // 40901-40935 points, W1-3(2), ADC0-3(2), W4-8(2), ADC4-8(2)
        public ushort[] Filters = new ushort[6];  // 41001-41006 (code, value) x 3
        public ushort[] Peak = new ushort[5];     // 41021-41025
        public ushort[] Cell = new ushort[6];     // 40801+6p capacity(2), sensitivity(2), dead load(2)
        public bool Calibrated;

        public int Unit => Metro[0];
        public int Div1 => Math.Max(1, (int)Metro[1]);
        public int Div2 => Metro[2];
        public int Decimals => Metro[3];
        public int Cap1 => Reg.Get32(Metro, 4);
        public int Cap2 => Reg.Get32(Metro, 6);
        public int ZeroPerc => Metro[15];
        public int StabilityDiv => Math.Max(1, (int)Metro[17]);
        public int Points => Math.Min((int)Cal[0], Indicator.MaxPoints);
        public int W(int i) => i == 0 ? 0 : Reg.Get32(Cal, i <= 3 ? 1 + 2 * (i - 1) : 15 + 2 * (i - 4));
        public int Adc(int i) => Reg.Get32(Cal, i <= 3 ? 7 + 2 * i : 25 + 2 * (i - 4));
        public void SetPoint(int i, int w, int adc)
        {
            if (i > 0) Reg.Set32(Cal, i <= 3 ? 1 + 2 * (i - 1) : 15 + 2 * (i - 4), w);
            Reg.Set32(Cal, i <= 3 ? 7 + 2 * i : 25 + 2 * (i - 4), adc);
        }
        /// <summary>Display counts per kg of the unit (g, kg, t, lb) and decimals.</summary>
        public double CountsPerKg => Math.Pow(10, Decimals) / new[] { 0.001, 1, 1000, 0.45359237 }[Math.Min(Unit, 3)];

        public Bank Clone()
        {
            var b = (Bank)MemberwiseClone();
            b.Metro = (ushort[])Metro.Clone(); b.Metro2 = (ushort[])Metro2.Clone(); b.Metro3 = (ushort[])Metro3.Clone();
            b.Cal = (ushort[])Cal.Clone(); b.Filters = (ushort[])Filters.Clone(); b.Peak = (ushort[])Peak.Clone(); b.Cell = (ushort[])Cell.Clone();
            return b;
        }
    }

    /// <summary>What the device keeps across power cycles once stored (command 28): banks and global settings.</summary>
    class State
    {
        public Bank[] Banks = new Bank[Indicator.Channels];
        public ushort[] Op = { 1, Indicator.Channels };    // 40971-40972 mode (1 dependent channels, 2 independent, 0 unspecified), count | b15 tare emulation
        public ushort[] Equ = new ushort[32];             // 40501-40532 equalization float per channel, high word first
        public ushort[] Unbalance = new ushort[19];       // 41042-41060
        public ushort[] AppFilters = new ushort[6];       // 41011-41016
        public ushort[] Check = new ushort[18];           // 42801-42818

        public int Mode => Op[0];
        public int Count => Op[1] & 0x7FFF;
        public int PlatformCount => Mode == 1 ? 1 : Count;
        public int[] ChannelsOf(int p) => Mode == 1 ? Enumerable.Range(0, Count).ToArray() : new[] { p };
        public double Coeff(int c) => BitConverter.ToSingle(BitConverter.GetBytes((uint)Reg.Get32(Equ, 2 * c)), 0);

        public State Clone()
        {
            var s = (State)MemberwiseClone();
            s.Banks = Banks.Select(b => b.Clone()).ToArray();
            s.Op = (ushort[])Op.Clone(); s.Equ = (ushort[])Equ.Clone(); s.Unbalance = (ushort[])Unbalance.Clone();
            s.AppFilters = (ushort[])AppFilters.Clone(); s.Check = (ushort[])Check.Clone();
            return s;
        }
    }

    /// <summary>Runtime of one platform: applied load, zero, tare and the latest samples.</summary>
    class Scale
    {
        public double Target, Load;          // kg on the platform: requested and settled
        public double Zero;                  // zero offset, display counts
        public int Tare;                     // display counts, 0 = no tare
        public double Adc, Raw;              // latest ADC sum and the weight it gives before zero (display counts)
        public Queue<double> Recent = new Queue<double>();
    }

    static class Reg
    {
        public static int Get32(ushort[] a, int i) => (int)((uint)a[i] << 16 | a[i + 1]);
        public static void Set32(ushort[] a, int i, int v) { a[i] = (ushort)((uint)v >> 16); a[i + 1] = (ushort)v; }
    }

    partial class Indicator
    {
        public const int Channels = 4, HwId = 24, FwMajor = 1, FwBcd = 0x1203, MaxPoints = 8, AdcPerMvV = 1080108, SetupSize = 1024;
        public const string Name = "DGT4X";
        const double CellCapKg = 100, CellMvV = 2.0, SettleTau = 0.2, StabilityWindow = 0.5;
        static readonly double[] CellZero = { 41000, 38500, 43700, 40200 };     // electrical zero of each cell, ADC counts
        static readonly double[] CellGain = { 1.000, 1.012, 0.991, 1.006 };     // cells differ slightly, so equalization has work to do
        static readonly int[] Bauds = { 1200, 2400, 4800, 9600, 19200, 38400, 57600, 115200 };

        public State Live, Saved;
        public Scale[] Scales = Enumerable.Range(0, Channels).Select(_ => new Scale()).ToArray();
        public uint Serial = 1234567;
        public int Addr = 1, Baud = 9600, Selected, Displayed, CalStatus;
        public int CmdCount, CmdResult, CmdLast;
        public bool Rtu, PowerOnRtu;
        public double Noise, Now, SilentUntil;
        public Action AfterReply;                          // run by the link once the current reply is written
        readonly List<(double at, Action act)> timers = new List<(double, Action)>();
        readonly Random rnd = new Random();

        public Indicator(bool rtu, int mode, int count)
        {
            Rtu = PowerOnRtu = rtu;
            Live = new State();
            for (int c = 0; c < 16; c++) Reg.Set32(Live.Equ, 2 * c, BitConverter.ToInt32(BitConverter.GetBytes(1.0f), 0));
            Reg.Set32(Live.Check, 9, 1000000);             // check factor 1.0
            CheckDefaults(Live);
            Live.Op = new[] { (ushort)mode, (ushort)count };
            Factory();
            Saved = Live.Clone();
            BuildMap();
        }

        Bank Sel => Live.Banks[Selected];
        public int PlatformCount => Live.PlatformCount;

        /// <summary>Factory setting of every bank: 100.00 kg by 0.01 kg, rate 400 (100 samples/s per channel on 4 channels), calibrated on the current layout with no noise.</summary>
        public void Factory()
        {
            for (int p = 0; p < Channels; p++)
            {
                var b = Live.Banks[p] = new Bank();
                ushort[] m = { 1, 1, 0, 2, 0, 10000, 0, 0, 0, 400, 1, 0, 0, 0, 0, 10, 0, 1, 10665, 10665 };
                m.CopyTo(b.Metro, 0);
                new ushort[] { 1000, 500, 0 }.CopyTo(b.Metro2, 0);   // zero-tracking speed, stability detection time, stability filter time (ms)
                Reg.Set32(b.Cell, 0, (int)(CellCapKg * 100)); Reg.Set32(b.Cell, 2, (int)(CellMvV * 100000));
                b.Cal[0] = 1;
                b.SetPoint(0, 0, (int)Math.Round(AdcOf(p, 0, false)));
                b.SetPoint(1, b.Cap1, (int)Math.Round(AdcOf(p, b.Cap1 / b.CountsPerKg, false)));
                b.Calibrated = p < PlatformCount;
            }
            foreach (var s in Scales) { s.Zero = 0; s.Tare = 0; s.Recent.Clear(); }
        }

        /// <summary>ADC sum of platform p's cells for a load in kg: each cell zero + gain x share, times its equalization coefficient.</summary>
        double AdcOf(int p, double kg, bool noisy)
        {
            var ch = Live.ChannelsOf(p);
            double sum = 0;
            foreach (int c in ch)
            {
                double raw = CellRaw(c, CellKg(c, ch, kg));
                if (noisy && Noise > 0) raw += Noise * Math.Sqrt(-2 * Math.Log(1 - rnd.NextDouble())) * Math.Cos(2 * Math.PI * rnd.NextDouble());
                sum += Live.Coeff(c) * raw;
            }
            return sum;
        }

        /// <summary>Weight in display counts for an ADC value, piecewise linear through the bank's points (extrapolated past the ends).</summary>
        static double Interp(Bank b, double adc)
        {
            int n = b.Points;
            if (n < 1) return 0;
            int s = 1;
            while (s < n && adc >= b.Adc(s)) s++;
            double a0 = b.Adc(s - 1), a1 = b.Adc(s);
            return a1 == a0 ? 0 : b.W(s - 1) + (adc - a0) * (b.W(s) - b.W(s - 1)) / (a1 - a0);
        }

        /// <summary>Advances time: loads settle, each platform is sampled and timers fire.</summary>
        public void Tick(double dt)
        {
            Now += dt;
            for (int p = 0; p < PlatformCount; p++)
            {
                var s = Scales[p];
                s.Load += (s.Target - s.Load) * (1 - Math.Exp(-dt / SettleTau));
                s.Adc = AdcOf(p, s.Load, true);
                s.Raw = Interp(Live.Banks[p], s.Adc);
                s.Recent.Enqueue(s.Raw);
                while (s.Recent.Count > Math.Max(2, StabilityWindow / dt)) s.Recent.Dequeue();
            }
            CaptureTick(dt);
            TickCheck();
            foreach (var t in timers.Where(t => t.at <= Now).ToList()) { timers.Remove(t); t.act(); }
        }

        public void After(double seconds, Action act) => timers.Add((Now + seconds, act));

        public struct Reading { public int Gross, Net, Tare; public bool Stable, Under, Over, ZeroZone; }

        /// <summary>Platform p's weight: zero subtracted, rounded to the division of its range, tare, stability, under/overload.</summary>
        public Reading Weigh(int p)
        {
            var b = Live.Banks[p]; var s = Scales[p];
            double g = s.Raw - s.Zero;
            int div = (b.Cap2 > b.Cap1 && b.Div2 > 0 && g > b.Cap1) ? b.Div2 : b.Div1;
            var r = new Reading { Gross = (int)Math.Round(g / div) * div, Tare = s.Tare };
            r.Net = r.Gross - r.Tare;
            r.Stable = s.Recent.Count > 1 && s.Recent.Max() - s.Recent.Min() <= b.StabilityDiv * b.Div1;
            r.Over = r.Gross > Math.Max(b.Cap1, b.Cap2) + 9 * b.Div1;
            r.Under = r.Gross < -20 * b.Div1;
            r.ZeroZone = Math.Abs(g) <= b.Div1 / 4.0;
            return r;
        }

        int Zero(int p)
        {
            var b = Live.Banks[p]; var s = Scales[p];
            if (!Weigh(p).Stable || Math.Abs(s.Raw) > b.ZeroPerc / 100.0 * b.Cap1) return 3;
            s.Zero = s.Raw; s.Tare = 0;
            return 0;
        }

        int Tare(int p)
        {
            var r = Weigh(p);
            if (!r.Stable || r.Gross < 0 || r.Over || r.Under) return 3;
            Scales[p].Tare = r.Gross;                   // tare on an empty platform clears it
            return 0;
        }

        /// <summary>Zero offset of platform p in the program's internal counts (weight x counts-per-division / division), as its CalcDiv scales them.</summary>
        public int ZeroCounts(int p)
        {
            var b = Live.Banks[p];
            int tmin = 0x7FFF;
            for (int i = 1; i <= b.Points; i++)
            {
                int d0 = i == 1 ? 0 : Math.Max(1, b.W(i - 1) / b.Div1), d1 = Math.Max(1, b.W(i) / b.Div1);
                tmin = Math.Min(tmin, d1 != d0 ? (b.Adc(i) - b.Adc(i - 1)) / (d1 - d0) : 0);
            }
            tmin = Math.Max(-0x8000, Math.Min(tmin, 0x7FFF)) & 0xFFFE;
            return (int)Math.Round(Scales[p].Zero) * tmin / b.Div1;
        }

        /// <summary>Runs a command written to 40232 and records it in the status register 40231 (count, result, last code).</summary>
        public void Command(int code, int[] prm)
        {
            int res = Execute(code, prm);
            CmdCount = (CmdCount + 1) & 0xF; CmdResult = res; CmdLast = code;
        }

        int Execute(int code, int[] prm)
        {
            int p0 = prm.Length > 0 ? prm[0] : 0;
            switch (code)
            {
                case 1:
                case 2:
                    int p = p0 == 0 ? Displayed : p0 - 1;
                    if (p < 0 || p >= PlatformCount) return 2;
                    return code == 1 ? Zero(p) : Tare(p);
                case 6: case 7: case 8: case 9:            // show platform 1-4
                    if (code - 6 >= PlatformCount) return 2;
                    Displayed = code - 6;
                    return 0;
                case 28:                                   // store the configuration
                    if (!StoreSetup()) return 2;
                    Saved = Live.Clone();
                    return 0;
                case 34:                                   // restart: answers, then reboots
                    AfterReply = Reboot;
                    return 0;
                case 35:                                   // select the platform whose bank the registers show
                    if (p0 < 0 || p0 >= PlatformCount) return 2;
                    Selected = p0;
                    return 0;
                case 36:                                   // apply and store the selected platform's calibration
                    Sel.Calibrated = CalibrationValid(Sel);
                    CalStatus = Sel.Calibrated ? 4 : 5;
                    if (Sel.Calibrated) { CellFromCalibration(Sel); Saved.Banks[Selected] = Sel.Clone(); }
                    return 0;
                case 37: return CapturePoint(prm);
                case 39: return CaptureDeadLoad(prm);
                case 66: case 67: case 68: case 69: return Theoretical(code - 66, prm);
                case 38:                                   // abort: back to the stored bank, status idle
                    Live.Banks[Selected] = Saved.Banks[Selected].Clone();
                    CalStatus = 0;
                    EqualizationReset();
                    return 0;
                case 70: return StartStream(prm);          // capture stream (Capture.cs)
                case 71: return StopStream();
                case 64: case 77: case 78:                 // store loads, equalization (Cells.cs)
                    return ExecuteCells(code);
                case 65:                                   // baud rate: answers at the old rate, then switches
                    if (p0 < 0 || p0 >= Bauds.Length) return 2;
                    AfterReply = () => Baud = Bauds[p0];
                    return 0;
                default:
                    return 1;
            }
        }

        static bool CalibrationValid(Bank b)
        {
            if (b.Points < 1) return false;
            for (int i = 1; i <= b.Points; i++)
                if (b.W(i) <= b.W(i - 1) || b.Adc(i) == b.Adc(i - 1) || (b.Adc(i) > b.Adc(i - 1)) != (b.Adc(1) > b.Adc(0))) return false;
            return true;
        }

        /// <summary>Writing the operative mode changes the layout; a new layout leaves every platform uncalibrated.</summary>
        bool SetOperativeMode(ushort[] op)
        {
            int count = op[1] & 0x7FFF;
            if (op[0] > 2 || count < 1 || count > Channels) return false;
            bool changed = op[0] != Live.Mode || count != Live.Count;
            Live.Op = (ushort[])op.Clone();
            if (changed)
            {
                foreach (var b in Live.Banks) b.Calibrated = false;
                foreach (var s in Scales) { s.Zero = 0; s.Tare = 0; s.Recent.Clear(); }
                Selected = Displayed = 0;
            }
            return true;
        }

        /// <summary>Power cycle: the stored state comes back, the link returns to its power-on protocol and 9600 baud, and the device is silent for a second.</summary>
        public void Reboot()
        {
            Live = Saved.Clone();
            foreach (var s in Scales) { s.Zero = 0; s.Tare = 0; s.Recent.Clear(); }
            Selected = Displayed = CalStatus = 0;
            Baud = 9600; Rtu = PowerOnRtu;
            SilentUntil = Now + 1;
        }

        /// <summary>Control input: load [platform] value | noise counts | opmode mode count | factory | status | cells [shares] | check.</summary>
        public string Control(string line)
        {
            var a = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (a.Length == 0) return null;
            string capture = ControlCapture(a);
            if (capture != null) return capture;
            double v;
            switch (a[0].ToLowerInvariant())
            {
                case "load":
                    int p = a.Length > 2 ? int.Parse(a[1]) - 1 : 0;
                    if (p < 0 || p >= Channels || !double.TryParse(a[a.Length - 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out v)) return "usage: load [platform] value";
                    Scales[p].Target = v / Live.Banks[p].CountsPerKg * Math.Pow(10, Live.Banks[p].Decimals);
                    return $"platform {p + 1}: load {v} ({Scales[p].Target:0.###} kg)";
                case "noise":
                    Noise = double.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture);
                    return $"noise {Noise} ADC counts";
                case "uncal": return Uncalibrate(a);          // Weighing.cs
                case "opmode":
                    if (a.Length < 3 || !SetOperativeMode(new[] { ushort.Parse(a[1]), ushort.Parse(a[2]) })) return "usage: opmode 1|2 count(1-4)";
                    Factory(); Saved = Live.Clone();
                    return $"operative mode {Live.Mode}, {PlatformCount} platform(s), calibrated at the factory";
                case "factory":
                    Factory(); Saved = Live.Clone();
                    return "factory setting restored";
                case "cells": return ControlCells(a);
                case "check": return ControlCheck();
                case "lock":
                    return ControlLock(a);
                case "status":
                    return $"{(Rtu ? "RTU" : "WWS")} id {Addr} {Baud} baud, mode {Live.Mode}x{Live.Count}, selected {Selected + 1}, shown {Displayed + 1}, cal status {CalStatus}, cmd {CmdLast}/{CmdResult}/{CmdCount}\n" +
                        string.Join("\n", Enumerable.Range(0, PlatformCount).Select(i => { var r = Weigh(i); var b = Live.Banks[i];
                            return $"  platform {i + 1}: load {Scales[i].Load:0.###} kg adc {Scales[i].Adc:0} gross {r.Gross} net {r.Net} tare {r.Tare} (x10^-{b.Decimals}) {(r.Stable ? "stable" : "motion")}{(r.Over ? " overload" : "")}{(r.Under ? " underload" : "")}{(b.Calibrated ? "" : " not calibrated")}"; }));
                default:
                    return "commands: load [platform] value | noise counts | opmode 1|2 count | factory | status | cells [s1 s2 s3 s4] | check | quit";
            }
        }
    }
}
