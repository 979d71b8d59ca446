// Stand-in for the weighing indicator, Scale tool part: calibration point and dead-load captures
// (37, 39), theoretical calibration (66-69), the cell data an end of calibration (36) leaves, and
// the setup image at 43001+ that a backup reads and a restore writes before command 28 stores it.
using System;
using System.Linq;

namespace DeviceStandIn
{
    partial class Indicator
    {
        const double CaptureTime = 1.5, TheoreticalTime = 1.0;
        const ushort SetupMagic = 0x5354;                 // "ST": first word of a setup image
        ushort[] setupIn;                                  // setup image written by the program, stored by the next 28

        void BuildMapScale()
        {
            Map(43001, SetupSize / 2, i => SetupImage()[i], (o, v) =>
            {
                if (setupIn == null) setupIn = new ushort[SetupSize / 2];
                Array.Copy(v, 0, setupIn, o, v.Length);
                return true;
            });
        }

        bool CalBusy => CalStatus == 1 || CalStatus == 6 || CalStatus == 8;

        /// <summary>37 [point, platform+1 | 0]: after a while the current ADC becomes the point's ADC, if the weight is stable.</summary>
        int CapturePoint(int[] prm)
        {
            int p = prm.Length > 1 && prm[1] > 0 ? prm[1] - 1 : Selected, point = prm[0];
            if (CalBusy) return 3;
            if (p >= PlatformCount || point < 0 || point > Live.Banks[p].Points) return 2;
            CalStatus = 1;
            After(CaptureTime, () =>
            {
                if (CalStatus != 1) return;                // cancelled meanwhile
                if (!Weigh(p).Stable) { CalStatus = 3; return; }
                var b = Live.Banks[p];
                b.SetPoint(point, b.W(point), (int)Math.Round(Scales[p].Adc));
                CalStatus = 2;
            });
            return 0;
        }

        /// <summary>39 [0, platform+1 | 0]: the current ADC becomes point 0 and every other point moves with it, so the span stays.</summary>
        int CaptureDeadLoad(int[] prm)
        {
            int p = prm.Length > 1 && prm[1] > 0 ? prm[1] - 1 : Selected;
            if (CalBusy) return 3;
            if (p >= PlatformCount || Live.Banks[p].Points < 1) return 2;
            CalStatus = 6;
            After(CaptureTime, () =>
            {
                if (CalStatus != 6) return;
                if (!Weigh(p).Stable) { CalStatus = 3; return; }
                var b = Live.Banks[p];
                int shift = (int)Math.Round(Scales[p].Adc) - b.Adc(0);
                for (int i = 0; i <= b.Points; i++) b.SetPoint(i, b.W(i), b.Adc(i) + shift);
                Scales[p].Zero = 0;
                CalStatus = 2;
            });
            return 0;
        }

        /// <summary>66-69 [capacity, sensitivity mV/V x1e5, dead load x10] for platform 1-4: two points from the cell data, zero signal = ADC 0; a signal beyond the converter's range is a calibration error.</summary>
        int Theoretical(int p, int[] prm)
        {
            if (CalBusy) return 3;
            if (p >= PlatformCount || prm.Length < 3 || prm[0] <= 0 || prm[1] <= 0 || prm[2] < 0) return 2;
            CalStatus = 8;
            After(TheoreticalTime, () =>
            {
                if (CalStatus != 8) return;
                var b = Live.Banks[p];
                double span = prm[1] / 1e5 * AdcPerMvV;
                int adc0 = (int)Math.Round(prm[2] / 10.0 / prm[0] * span);
                if (adc0 + span > 0x7FFFFF) { CalStatus = 5; return; }      // the signal at capacity is beyond the converter's range
                Array.Clear(b.Cal, 0, b.Cal.Length);
                b.Cal[0] = 1;
                b.SetPoint(0, 0, adc0);
                b.SetPoint(1, prm[0], adc0 + (int)Math.Round(span));
                for (int k = 0; k < 3; k++) Reg.Set32(b.Cell, 2 * k, prm[k]);
                b.Calibrated = true;
                Saved.Banks[p] = b.Clone();
                Scales[p].Zero = 0;
                CalStatus = 4;
            });
            return 0;
        }

        /// <summary>After 36 the cell data follow the calibration: sensitivity at the cell capacity and dead load, both from zero signal = ADC 0.</summary>
        void CellFromCalibration(Bank b)
        {
            int cap = Reg.Get32(b.Cell, 0), n = b.Points;
            if (cap <= 0) return;
            double perUnit = (double)(b.Adc(n) - b.Adc(0)) / b.W(n);
            Reg.Set32(b.Cell, 2, (int)Math.Round(perUnit * cap / AdcPerMvV * 1e5));
            Reg.Set32(b.Cell, 4, Math.Max(0, (int)Math.Round(b.Adc(0) / perUnit * 10)));
        }

        /// <summary>Setup image: magic, length, operative mode, the four banks, equalization, unbalance, check filters and settings, then a checksum.</summary>
        ushort[][] SetupParts(State s) => new[] { s.Op }
            .Concat(s.Banks.SelectMany(b => new[] { b.Metro, b.Metro2, b.Metro3, b.Cal, b.Filters, b.Peak, b.Cell, new[] { (ushort)(b.Calibrated ? 1 : 0) } }))
            .Concat(new[] { s.Equ, s.Unbalance, s.AppFilters, s.Check }).ToArray();

        ushort[] SetupImage()
        {
            var img = new ushort[SetupSize / 2];
            var words = SetupParts(Live).SelectMany(a => a).ToArray();
            img[0] = SetupMagic; img[1] = (ushort)words.Length;
            words.CopyTo(img, 2);
            img[2 + words.Length] = Checksum(img, 2 + words.Length);
            return img;
        }

        static ushort Checksum(ushort[] a, int n) => (ushort)~a.Take(n).Aggregate(0, (s, w) => s + w);

        /// <summary>28 after a restore: the written image replaces the live state if it is whole and consistent; false refuses it.</summary>
        bool StoreSetup()
        {
            var img = setupIn;
            setupIn = null;
            if (img == null) return true;
            var s = Live.Clone();
            var parts = SetupParts(s);
            int n = parts.Sum(a => a.Length);
            if (img[0] != SetupMagic || img[1] != n || img[2 + n] != Checksum(img, 2 + n)) return false;
            int k = 2;
            foreach (var a in parts) { Array.Copy(img, k, a, 0, a.Length); k += a.Length; }
            if (s.Mode < 1 || s.Mode > 2 || s.Count < 1 || s.Count > Channels) return false;
            for (int p = 0; p < Channels; p++) s.Banks[p].Calibrated = parts[8 * p + 8][0] == 1 && CalibrationValid(s.Banks[p]);
            Live = s;
            return true;
        }
    }
}
