// Stand-in for the weighing indicator: its load cells one by one. Each cell carries a share of its
// platform's load (control line "cells s1 s2 s3 s4"), and the device reports per cell the estimated
// weight (40202+), the share of the load in % and a status (41218+); it stores the present shares
// as the reference for the unbalance check (command 64) and equalizes the cells (commands 77, 78),
// keeping its own next-cell counter, as the program does not send the cell number.
using System;
using System.Linq;

namespace DeviceStandIn
{
    partial class Indicator
    {
        const double EqMinResponse = 0.02;                 // a test weight must give at least 2% of a cell's nominal signal
        readonly double[] share = { 1, 1, 1, 1 };           // relative share of the platform load each cell carries
        readonly double[] overSince = { -1, -1, -1, -1 };   // since when a cell is over its unbalance limit (-1: it is not)
        readonly double[] eqZero = new double[Channels], eqResp = new double[Channels];
        int eqNext = -1;                                    // next cell to equalize, -1 until the zero step is done

        /// <summary>Raw ADC counts of cell c carrying kg.</summary>
        static double CellRaw(int c, double kg) => CellZero[c] + CellGain[c] * CellMvV * AdcPerMvV * kg / CellCapKg;

        /// <summary>The part in kg of a platform load that cell c carries among the platform's cells ch.</summary>
        double CellKg(int c, int[] ch, double kg)
        {
            double sum = ch.Sum(k => share[k]);
            return sum > 0 ? kg * share[c] / sum : kg / ch.Length;
        }

        /// <summary>Settled signal of cell c of platform 1, ADC counts.</summary>
        double CellSignal(int c) => CellRaw(c, CellKg(c, Live.ChannelsOf(0), Scales[0].Load));

        /// <summary>Each cell's weight in display counts: its equalized signal over its zero on the platform's calibration slope, less its part of the zero offset.</summary>
        int[] CellWeights()
        {
            var b = Live.Banks[0]; var ch = Live.ChannelsOf(0);
            int n = b.Points;
            double slope = n > 0 && b.Adc(n) != b.Adc(0) ? (double)(b.W(n) - b.W(0)) / (b.Adc(n) - b.Adc(0)) : 0;
            return ch.Select(c => (int)Math.Round(slope * Live.Coeff(c) * (CellSignal(c) - CellZero[c]) - Scales[0].Zero / ch.Length)).ToArray();
        }

        static double[] CellPercents(int[] w)
        {
            double tot = w.Sum();
            return w.Select(x => tot > 0 ? 100.0 * x / tot : 0).ToArray();
        }

        /// <summary>0 unused, 1 ok, 3 over the unbalance limit for the alarm time: against the stored share when loaded, against the cell capacity inside the zero band.</summary>
        int[] CellStatuses()
        {
            var b = Live.Banks[0]; var w = CellWeights(); var perc = CellPercents(w);
            double max = (short)Live.Unbalance[0] / 100.0, maxZero = (short)Live.Unbalance[1] / 100.0;
            bool atZero = Math.Abs(w.Sum()) <= b.ZeroPerc / 100.0 * b.Cap1;
            var st = new int[Channels];
            for (int c = 0; c < w.Length; c++)
            {
                double stored = (short)Live.Unbalance[3 + c] / 100.0;
                bool over = atZero ? maxZero > 0 && Math.Abs(w[c]) > maxZero / 100 * Reg.Get32(b.Cell, 0)
                                   : max > 0 && stored != 0 && Math.Abs(perc[c] - stored) > max;
                if (!over) overSince[c] = -1;
                else if (overSince[c] < 0) overSince[c] = Now;
                st[c] = over && Now - overSince[c] >= Live.Unbalance[2] ? 3 : 1;
            }
            return st;
        }

        void BuildMapCells()
        {
            Map(40202, 3 * Channels, i =>
            {
                var w = CellWeights();
                if (i / 3 >= w.Length) return 0;
                int v = w[i / 3];
                return (ushort)(i % 3 == 0 ? (v < 0 ? 1 : 0) : i % 3 == 1 ? Hi(Math.Abs(v)) : Lo(Math.Abs(v)));
            });
            Map(41218, 2 * Channels, i =>
            {
                if (i >= Channels) return (ushort)CellStatuses()[i - Channels];
                var perc = CellPercents(CellWeights());
                return (ushort)(short)(i < perc.Length ? Math.Round(perc[i] * 100) : 0);
            });
        }

        /// <summary>64 store the loads, 77 equalization zero, 78 equalize the next cell: each runs for a second under its calibration status.</summary>
        int ExecuteCells(int code)
        {
            var ch = Live.ChannelsOf(0);
            switch (code)
            {
                case 64:                                   // the present shares become the reference of the unbalance check
                    CalStatus = 7;
                    After(1, () =>
                    {
                        if (CalStatus != 7) return;
                        var w = CellWeights(); var perc = CellPercents(w); var b = Live.Banks[0];
                        bool ok = Weigh(0).Stable && w.Sum() > b.ZeroPerc / 100.0 * b.Cap1;
                        if (ok) for (int c = 0; c < 16; c++) Live.Unbalance[3 + c] = (ushort)(short)(c < perc.Length ? Math.Round(perc[c] * 100) : 0);
                        CalStatus = ok ? 0 : 3;
                    });
                    return 0;
                case 77:                                   // each cell's signal with no test weight
                    CalStatus = 9;
                    After(1, () =>
                    {
                        if (CalStatus != 9) return;
                        if (!Weigh(0).Stable) { CalStatus = 3; return; }
                        foreach (int c in ch) eqZero[c] = CellSignal(c);
                        eqNext = 0;
                        CalStatus = 2;
                    });
                    return 0;
                case 78:                                   // the test weight over the next cell; after the last, coefficient = mean response / response
                    if (eqNext < 0 || eqNext >= ch.Length) return 3;
                    CalStatus = 10;
                    After(1, () =>
                    {
                        if (CalStatus != 10) return;
                        int c = ch[eqNext];
                        double r = CellSignal(c) - eqZero[c];
                        if (!Weigh(0).Stable || r < EqMinResponse * CellMvV * AdcPerMvV) { CalStatus = 3; return; }
                        eqResp[c] = r;
                        if (++eqNext < ch.Length) { CalStatus = 2; return; }
                        eqNext = -1;
                        double mean = ch.Average(k => eqResp[k]);
                        var coeff = ch.Select(k => mean / eqResp[k]).ToArray();
                        if (coeff.Any(k => k < 0.5 || k > 2)) { CalStatus = 5; return; }
                        for (int k = 0; k < ch.Length; k++) Reg.Set32(Live.Equ, 2 * ch[k], BitConverter.ToInt32(BitConverter.GetBytes((float)coeff[k]), 0));
                        CalStatus = 4;
                    });
                    return 0;
            }
            return 1;
        }

        /// <summary>Command 38 also cancels an equalization under way.</summary>
        void EqualizationReset() => eqNext = -1;

        /// <summary>Control input "cells [s1 s2 s3 s4]": sets the cells' shares of the load, then lists the cells.</summary>
        string ControlCells(string[] a)
        {
            for (int c = 0; c < Channels && c + 1 < a.Length; c++)
                if (!double.TryParse(a[c + 1], System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out share[c]) || share[c] < 0) return "usage: cells [share1 share2 share3 share4]";
            var w = CellWeights(); var perc = CellPercents(w); var st = CellStatuses();
            return string.Join("\n", Enumerable.Range(0, w.Length).Select(c => $"  cell {c + 1}: share {share[c]:0.###} signal {CellSignal(c):0} weight {w[c]} load {perc[c]:0.00}% status {st[c]} coeff {Live.Coeff(c):0.000000} stored {(short)Live.Unbalance[3 + c] / 100.0:0.00}%"))
                + $"\n  unbalance max {(short)Live.Unbalance[0] / 100.0}% at zero {(short)Live.Unbalance[1] / 100.0}% alarm {Live.Unbalance[2]} s, next cell to equalize {(eqNext < 0 ? "-" : (eqNext + 1).ToString())}";
        }
    }
}
