// Stand-in for the weighing indicator: the ASCII side of its link. The WWS lines beyond the
// greeting (MOFFS, WRJE, WEIGHTA/WEIGHTD, ZERO/TARE, rate, alpha-trimmed and stored filters, STWT,
// SAVE) and the WRJE framed parameter protocol the program uses to read and write each platform:
// request STX, address (2 digits), packet id, command[,p..], XOR of STX..last byte as 2 hex
// characters, ETX; reply ACK, then the same frame with the result "00" after the packet id.
// Every answer is computed from the state the Modbus registers show (Indicator.cs, Protocols.cs).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    partial class Indicator
    {
        public const int AdcGain = 128, Excitation = 5, SetupRelease = 0x10;
        public const string LibRelease = "01.00";
        const byte STX = 2, ETX = 3, ACK = 6, NAK = 0x15;
        static readonly int[] NominalRates = { 6, 12, 25, 50, 100, 200, 400, 800, 1600, 3200 };
        static readonly CultureInfo En = CultureInfo.InvariantCulture;

        public bool Wrje;                                  // WRJE framing, from WRJE until QUIT
        public int MultiOffset, DcBrand;
        bool calOpen;                                      // between CALINIT and CALEND

        /// <summary>WEIGHTA/WEIGHTD/WEIGHT? status: b2 overload, b8 calibrated, b9 motion, b10 zero zone, b11 tare (auto).</summary>
        uint AsciiStatus(int p, Reading r) =>
            (r.Over ? 4u : 0) | (Live.Banks[p].Calibrated ? 0x100u : 0) | (r.Stable ? 0 : 0x200u) | (r.ZeroZone ? 0x400u : 0) | (r.Tare > 0 ? 0x800u : 0);

        static int Int(string[] a, int i) => a.Length > i && int.TryParse(a[i], NumberStyles.Integer, En, out int v) ? v : int.MinValue;
        static int Filters(ushort[] f) => Enumerable.Range(0, 3).Count(i => f[2 * i] != 0);

        /// <summary>A stored filter as the program's filter lists hold it: LP and NT cut frequency in tenths of Hz, Kalman R in hundredths (P 0, Q 0.005).</summary>
        static string FilterText(ushort code, ushort val) =>
            code == 1 ? "LP," + (val / 10.0).ToString("0.0", En) : code == 4 ? "NT," + (val / 10.0).ToString("0.0", En) :
            code == 5 ? "KL,0.0,0.005," + (val / 100.0).ToString("0.00", En) : null;

        /// <summary>The filter array of set 0 (application/check filters) or of set 1 (the ADC filters of platform p).</summary>
        ushort[] FilterSet(int set, int p) => set == 0 ? Live.AppFilters : set == 1 && p >= 0 && p < PlatformCount ? Live.Banks[p].Filters : null;

        /// <summary>Answers the WWS commands past the greeting; null for a command the device does not know.</summary>
        string AsciiWws(string pre, string[] a)
        {
            int p0 = Int(a, 1), p = p0 == 0 ? Displayed : p0 - 1;
            ushort[] f;
            switch (a[0])
            {
                case "MOFFS":
                    if (a.Length == 1) return pre + MultiOffset;
                    if (p0 < 0 || p0 > 9) return pre + "ERR02";
                    MultiOffset = p0;
                    return pre + "OK";
                case "WRJE":
                    AfterReply = () => Wrje = true;
                    return pre + "OK";
                case "WEIGHTA":
                case "WEIGHTD":
                    if (p < 0 || p >= PlatformCount) return pre + "ERR02";
                    var r = Weigh(p); double adc = Scales[p].Adc;
                    return pre + AsciiStatus(p, r).ToString("X8") + (a[0] == "WEIGHTA" ? $",{r.Gross},{r.Tare}" : $",{Math.Round(adc)},{Math.Round(adc / AdcPerMvV * Excitation * 1000)}");
                case "ZERO":
                case "TARE":
                    int res = Execute(a[0] == "ZERO" ? 1 : 2, new[] { p0 });
                    return pre + (res == 0 ? "OK" : $"ERR{res:D2}");
                case "RATEG":
                    return pre + "RATE: " + Live.Banks[0].Metro[9];
                case "RATES":
                    if (!NominalRates.Contains(p0)) return pre + "ERR02";
                    foreach (var b in Live.Banks) b.Metro[9] = (ushort)p0;
                    return pre + "OK";
                case "ALTRG":
                case "ALTRS":
                    if (p0 < 0 || p0 >= PlatformCount) return pre + "ERR02";
                    var m = Live.Banks[p0].Metro;
                    if (a[0] == "ALTRG") return pre + $"ALTR: {p0},{m[10]},{m[11]},{m[12]}";
                    int w = Int(a, 2), avg = Int(a, 3), pit = Int(a, 4);
                    if (w < 1 || avg < 0 || pit < 0 || w > ushort.MaxValue || avg > w || pit > w) return pre + "ERR02";
                    m[10] = (ushort)w; m[11] = (ushort)avg; m[12] = (ushort)pit;
                    return pre + "OK";
                case "FILTERSNS":
                    if (p0 == 0) return pre + "NS,0:" + Filters(Live.AppFilters);
                    if (p0 == 1) return pre + "NS,1:" + string.Join(",", Enumerable.Range(0, PlatformCount).Select(i => Filters(Live.Banks[i].Filters)));
                    return pre + "ERR02";
                case "FILTERSGS":                          // set, id[, platform]
                    int id = Int(a, 2), fp = p0 == 1 ? Int(a, 3) : 0;
                    f = FilterSet(p0, fp);
                    if (f == null || id < 1 || id > Filters(f)) return pre + "ERR02";
                    return pre + $"SN,{p0}{(p0 == 1 ? "," + fp : "")}:{id},{FilterText(f[2 * id - 2], f[2 * id - 1])}";
                case "FILTERSSS":                          // set, id[, platform], type, value(s)
                    return pre + (StoreFilter(FilterSet(p0, p0 == 1 ? Int(a, 3) : 0), Int(a, 2), a.Skip(p0 == 1 ? 4 : 3).ToArray()) ? "OK" : "ERR02");
                case "FILTERSDS":                          // set, id[, platform]: removes one filter, the later ones move up
                    id = Int(a, 2);
                    f = FilterSet(p0, p0 == 1 ? Int(a, 3) : 0);
                    if (f == null || id < 1 || id > Filters(f)) return pre + "ERR02";
                    Array.Copy(f, 2 * id, f, 2 * id - 2, f.Length - 2 * id);
                    f[f.Length - 2] = f[f.Length - 1] = 0;
                    return pre + "OK";
                case "FILTERSB":
                    return pre + "N:" + Filters(Live.AppFilters) + "," + string.Join(",", Enumerable.Range(0, PlatformCount).Select(i => Filters(Live.Banks[i].Filters)));
                case "FILTERSM":
                    return pre + "M:" + Live.AppFilters.Length / 2;
                case "STWT":
                    return pre + "OK";
                case "SAVE":
                    Saved = Live.Clone();
                    return pre + "OK";
                default:
                    return null;
            }
        }

        /// <summary>FILTERSSS: stores filter id (1-3, no gap after the stored ones) from "LP|NT,f" or "KL,P,Q,R".</summary>
        static bool StoreFilter(ushort[] f, int id, string[] t)
        {
            int code = t.Length == 2 && t[0] == "LP" ? 1 : t.Length == 2 && t[0] == "NT" ? 4 : t.Length == 4 && t[0] == "KL" ? 5 : 0;
            if (f == null || code == 0 || id < 1 || id > Math.Min(3, Filters(f) + 1) || !double.TryParse(t[t.Length - 1], NumberStyles.Float, En, out double v)) return false;
            int val = (int)Math.Round(v * (code == 5 ? 100 : 10));
            if (val < 1 || val > ushort.MaxValue) return false;
            f[2 * id - 2] = (ushort)code; f[2 * id - 1] = (ushort)val;
            return true;
        }

        /// <summary>Cuts complete WRJE requests (STX .. ETX) off the buffer and returns the replies: NAK for a bad checksum, none for another address.</summary>
        public List<byte[]> WrjeFrames(List<byte> rx)
        {
            var replies = new List<byte[]>();
            int end;
            while ((end = rx.IndexOf(ETX)) >= 0)
            {
                int start = rx.LastIndexOf(STX, end);
                byte[] f = start < 0 ? new byte[0] : rx.Skip(start).Take(end - start).ToArray();    // STX .. checksum
                rx.RemoveRange(0, end + 1);
                if (f.Length < 7) continue;
                if (Xor(f, f.Length - 2) != Encoding.ASCII.GetString(f, f.Length - 2, 2)) { replies.Add(new[] { NAK }); continue; }
                if (Encoding.ASCII.GetString(f, 1, 2) != Addr.ToString("D2")) continue;
                string answer = WrjeCommand(Encoding.ASCII.GetString(f, 4, f.Length - 6).Split(','), out string result);
                var body = new List<byte>(f.Take(4));
                body.AddRange(Encoding.ASCII.GetBytes(result + (answer == null ? "" : "," + answer)));
                body.AddRange(Encoding.ASCII.GetBytes(Xor(body.ToArray(), body.Count)));
                replies.Add(new[] { ACK }.Concat(body).Concat(new[] { ETX }).ToArray());
            }
            if (rx.Count > 512) rx.Clear();
            return replies;
        }

        static string Xor(byte[] b, int n) => b.Take(n).Aggregate(0, (x, c) => x ^ c).ToString("X2");

        /// <summary>One WRJE command on the selected platform (PL): its reply parameters (null for none) and the result code.</summary>
        string WrjeCommand(string[] a, out string result)
        {
            result = "00";
            if (RefusedByLock(a[0], ref result)) return null;
            var b = Sel; var ch = Live.ChannelsOf(Selected);
            int v1 = Int(a, 1), v2 = Int(a, 2), v3 = Int(a, 3);
            switch (a[0])
            {
                case "HWINFO?": return $"{HwId:D2},{Serial},{0:X8}";
                case "VERSION?": return $"{FwMajor:D2}.{FwBcd >> 8:X2}.{FwBcd & 0xFF:X2},{LibRelease},{SetupRelease:X2}";
                case "PLNUM?": return PlatformCount.ToString();
                case "MAXPLNUM?": return Channels.ToString();
                case "CHNUM?": return ch.Length.ToString();
                case "CHTYPE?": return "0";                // analog channels
                case "DCBRAND?": return DcBrand.ToString();
                case "TRIM?": return $"{b.Metro[10]},{b.Metro[11]},{b.Metro[12]}";
                case "RATE?": return b.Metro[9].ToString();
                case "GAIN?": return AdcGain.ToString();
                case "RANGE?":
                    if (v1 == 1) return $"{b.Cap1},{b.Div1}";
                    if (v1 == 2) return $"{b.Cap2},{b.Div2}";
                    if (v1 == 3) return "0,0";             // the device holds two ranges
                    break;
                case "EQUCOEFF?":
                    if (v1 >= 0 && v1 < ch.Length) return Live.Coeff(ch[v1]).ToString("0.000000", En);
                    break;
                case "CALPOINT?":
                    if (v1 >= 0 && v1 <= MaxPoints) return v1 <= b.Points ? $"{b.W(v1)},{b.Adc(v1)}" : "0,0";
                    break;
                case "UM?": return b.Unit.ToString();
                case "DECPOS?": return b.Decimals.ToString();
                case "MULRANGE?": return b.Cap2 > b.Cap1 && b.Div2 > 0 ? "1" : "0";
                case "WEIGHT?":
                    var r = Weigh(Selected);
                    return $"{AsciiStatus(Selected, r):X8},{r.Gross},{r.Tare}";
                case "PL":
                    if (v1 < 0 || v1 >= PlatformCount) break;
                    Selected = v1;
                    return null;
                case "PLNUM":                              // one platform keeps the channel count, more are one channel each
                    if (v1 >= 1 && SetOperativeMode(new[] { (ushort)(v1 == 1 ? 1 : 2), (ushort)(v1 == 1 ? Live.Count : v1) })) return null;
                    break;
                case "CHNUM":
                    if (Live.Mode == 1 ? v1 >= 1 && SetOperativeMode(new[] { (ushort)1, (ushort)v1 }) : v1 == 1) return null;
                    break;
                case "CHTYPE":
                    if (v1 == 0) return null;
                    break;
                case "DCBRAND":
                    if (v1 < 0 || v1 > 4) break;
                    DcBrand = v1;
                    return null;
                case "RANGE":                              // range, capacity, division
                    if (v1 == 1 && v2 > 0 && v3 > 0) { Reg.Set32(b.Metro, 4, v2); b.Metro[1] = (ushort)v3; return null; }
                    if (v1 == 2 && v2 >= 0 && v3 >= 0) { Reg.Set32(b.Metro, 6, v2); b.Metro[2] = (ushort)v3; return null; }
                    if (v1 == 3 && v2 == 0) return null;
                    break;
                case "CALINIT":
                    calOpen = true;
                    return null;
                case "EQUCOEFF":                           // channel of the platform, coefficient
                    if (v1 < 0 || v1 >= ch.Length || a.Length < 3 || !float.TryParse(a[2], NumberStyles.Float, En, out float c) || c <= 0) break;
                    Reg.Set32(Live.Equ, 2 * ch[v1], BitConverter.ToInt32(BitConverter.GetBytes(c), 0));
                    return null;
                case "CALPOINT":                           // index, weight, ADC; written in order, so the last index is the point count
                    if (!calOpen || v1 < 0 || v1 > MaxPoints || v2 < 0 || v3 == int.MinValue) { result = calOpen ? "02" : "03"; return null; }
                    b.SetPoint(v1, v2, v3);
                    b.Cal[0] = (ushort)v1;
                    return null;
                case "UM":
                case "DECPOS":
                    if (v1 < 0 || v1 > 3) break;
                    b.Metro[a[0] == "UM" ? 0 : 3] = (ushort)v1;
                    return null;
                case "MULRANGE":
                    if (v1 < 0 || v1 > 2) break;
                    if (v1 == 0) { Reg.Set32(b.Metro, 6, 0); b.Metro[2] = 0; }
                    return null;
                case "CALEND":                             // applies and stores the platform's calibration, as command 36
                    if (!calOpen) { result = "03"; return null; }
                    calOpen = false;
                    Execute(36, new int[0]);
                    return null;
                case "ZERO":
                    result = Execute(1, new[] { Selected + 1 }).ToString("D2");
                    return null;
                case "SAVE":
                    Saved = Live.Clone();
                    return null;
                case "QUIT":
                    AfterReply = () => Wrje = false;
                    return null;
                default:
                    result = "01";
                    return null;
            }
            result = "02";
            return null;
        }
    }
}
