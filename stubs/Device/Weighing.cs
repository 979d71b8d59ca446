// Stand-in for the weighing indicator: control lines for the weighing jobs (connect, identify,
// weigh, zero, tare). "uncal [platform]" leaves a platform not calibrated, as a board before its
// first calibration: the calibrated bit (30128 b2-5) clears and the stored bank follows, so the
// state holds until a calibration (command 36) is accepted.
using System;

namespace DeviceStandIn
{
    partial class Indicator
    {
        string Uncalibrate(string[] a)
        {
            int p = a.Length > 1 ? int.Parse(a[1]) - 1 : 0;
            if (p < 0 || p >= PlatformCount) return "usage: uncal [platform]";
            Live.Banks[p].Calibrated = Saved.Banks[p].Calibrated = false;
            return $"platform {p + 1}: not calibrated";
        }
    }
}
