// Stand-in for the weighing indicator: its Modbus RTU register map (FC03, FC04, FC16) and the WWS
// ASCII greeting that switches it to Modbus. Every answer is computed from the state in Indicator.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace DeviceStandIn
{
    partial class Indicator
    {
        /// <summary>A run of registers the device holds; Write is null for read-only ones and returns false for a value it refuses.</summary>
        class Block { public int Start, Len; public Func<int, ushort> Get; public Func<int, ushort[], bool> Write; }
        readonly List<Block> map = new List<Block>();
        ushort[] cmdRegs = new ushort[7];                 // 40232-40238 code, parameters (32-bit each)

        void Map(int start, int len, Func<int, ushort> get, Func<int, ushort[], bool> write = null) =>
            map.Add(new Block { Start = start, Len = len, Get = get, Write = write });

        /// <summary>A block backed by an array that may change under it (the selected bank, the live state).</summary>
        void MapArray(int start, int len, Func<ushort[]> arr) =>
            Map(start, len, i => arr()[i], (o, v) => { Array.Copy(v, 0, arr(), o, v.Length); return true; });

        static ushort Hi(int v) => (ushort)((uint)v >> 16);
        static ushort Lo(int v) => (ushort)v;

        void BuildMap()
        {
            BuildMapScale();
            // input registers
            Map(30001, 7, WeightSingle);
            Map(30101, 18, i => (ushort)(i == 0 ? FwMajor : i == 1 ? FwBcd : i == 15 ? CalStatus : 0));
            Map(30119, 17, HwSwData2);
            Map(30136, 8, i => i / 2 < PlatformCount ? (i % 2 == 0 ? Hi(ZeroCounts(i / 2)) : Lo(ZeroCounts(i / 2))) : (ushort)0);
            Map(30145, 2, i => i == 0 ? Hi(AdcPerMvV) : Lo(AdcPerMvV));
            Map(30147, 1, i => MaxPoints);
            // holding registers
            Map(40231, 1, i => (ushort)(CmdLast << 8 | CmdResult << 4 | CmdCount));
            Map(40232, 7, i => cmdRegs[i], (o, v) =>
            {
                var r = cmdRegs = new ushort[7];
                Array.Copy(v, 0, r, o, v.Length);
                if (o == 0) Command(r[0], Enumerable.Range(0, (v.Length - 1) / 2).Select(k => (int)((uint)r[1 + 2 * k] << 16 | r[2 + 2 * k])).ToArray());
                return true;
            });
            MapArray(40501, 32, () => Live.Equ);
            Map(40801, 24, i => Live.Banks[i / 6].Cell[i % 6], (o, v) => { for (int k = 0; k < v.Length; k++) Live.Banks[(o + k) / 6].Cell[(o + k) % 6] = v[k]; return true; });
            MapArray(40901, 35, () => Sel.Cal);
            MapArray(40951, 20, () => Sel.Metro);
            Map(40971, 2, i => (ushort)(i == 0 ? Live.Mode : Live.Count), (o, v) =>
            {
                var op = (ushort[])Live.Op.Clone();
                Array.Copy(v, 0, op, o, v.Length);
                return SetOperativeMode(op);
            });
            MapArray(40974, 3, () => Sel.Metro2);
            MapArray(40977, 1, () => Sel.Metro3);
            MapArray(41001, 6, () => Sel.Filters);
            MapArray(41011, 6, () => Live.AppFilters);
            MapArray(41021, 5, () => Sel.Peak);
            MapArray(41042, 19, () => Live.Unbalance);
            Map(41401, 30, WeightsMulti);
            MapArray(42801, 18, () => Live.Check);
            BuildMapCells();
            BuildMapCheck();
        }

        ushort HwSwData2(int i)
        {
            switch (i)
            {
                case 0: return HwId;
                case 1: return Channels;
                case 2: return (ushort)(Locked ? 1 : 0);    // a sealed indicator is legal for trade
                case 3: return Hi((int)Serial);
                case 4: return Lo((int)Serial);
                case 9:                                    // b2-5 platform calibrated, b6 check application, b7 reference weight computation
                    int f = CheckAppFlags;
                    for (int p = 0; p < Channels; p++) if (Live.Banks[p].Calibrated) f |= 4 << p;
                    return (ushort)f;
                case 10: return SetupSize;
                case 13: case 14: case 15: case 16:        // name, 8 ASCII characters, high byte first
                    string n = Name.PadRight(8);
                    return (ushort)(n[2 * (i - 13)] << 8 | n[2 * (i - 13) + 1]);
                default: return 0;
            }
        }

        /// <summary>30001-30007: |gross|, |net|, status (b0 net&lt;0, b1 gross&lt;0, b2 stable, b3 under, b4 over, b5 tare, b6 preset tare, b7 zero zone), -, outputs.</summary>
        ushort WeightSingle(int i)
        {
            var r = Weigh(PlatformCount > 1 ? Displayed : 0);
            switch (i)
            {
                case 0: return Hi(Math.Abs(r.Gross));
                case 1: return Lo(Math.Abs(r.Gross));
                case 2: return Hi(Math.Abs(r.Net));
                case 3: return Lo(Math.Abs(r.Net));
                case 4: return (ushort)((r.Net < 0 ? 1 : 0) | (r.Gross < 0 ? 2 : 0) | (r.Stable ? 4 : 0) | (r.Under ? 8 : 0) | (r.Over ? 0x10 : 0) | (r.Tare > 0 ? 0x20 : 0) | (r.ZeroZone ? 0x80 : 0));
                default: return 0;
            }
        }

        /// <summary>41401-41430: per platform status (b0 gross&lt;0, b1 stable, b2 under, b3 over, b4 zero zone, b5 net&lt;0, b6 tare, b7 preset tare), |net|, tare, -, -; then input status (b14-15 shown platform) and outputs.</summary>
        ushort WeightsMulti(int i)
        {
            if (i == 28) return (ushort)(Displayed << 14);
            if (i >= 28 || i / 7 >= PlatformCount) return 0;
            var r = Weigh(i / 7);
            switch (i % 7)
            {
                case 0: return (ushort)((r.Gross < 0 ? 1 : 0) | (r.Stable ? 2 : 0) | (r.Under ? 4 : 0) | (r.Over ? 8 : 0) | (r.ZeroZone ? 0x10 : 0) | (r.Net < 0 ? 0x20 : 0) | (r.Tare > 0 ? 0x40 : 0));
                case 1: return Hi(Math.Abs(r.Net));
                case 2: return Lo(Math.Abs(r.Net));
                case 3: return Hi(r.Tare);
                case 4: return Lo(r.Tare);
                default: return 0;
            }
        }

        Block Find(int reg) => map.FirstOrDefault(b => reg >= b.Start && reg < b.Start + b.Len);

        public static ushort Crc(byte[] f, int len)
        {
            ushort crc = 0xFFFF;
            for (int n = 0; n < len; n++)
            {
                crc ^= f[n];
                for (int k = 0; k < 8; k++) crc = (ushort)((crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1);
            }
            return crc;
        }

        static byte[] Frame(params byte[] body)
        {
            var f = new byte[body.Length + 2];
            body.CopyTo(f, 0);
            ushort crc = Crc(body, body.Length);
            f[body.Length] = (byte)crc; f[body.Length + 1] = (byte)(crc >> 8);   // CRC low byte first
            return f;
        }

        byte[] Refuse(int fc, int code) => Frame((byte)Addr, (byte)(fc | 0x80), (byte)code);

        /// <summary>Answers one Modbus RTU request addressed to this device (CRC already checked).</summary>
        public byte[] Modbus(byte[] f)
        {
            int fc = f[1];
            if (fc != 3 && fc != 4 && fc != 16) return Refuse(fc, 1);
            int first = (fc == 4 ? 30001 : 40001) + (f[2] << 8 | f[3]), n = f[4] << 8 | f[5];
            if (fc != 16)
            {
                if (n < 1 || n > 125) return Refuse(fc, 3);
                var body = new List<byte> { (byte)Addr, (byte)fc, (byte)(2 * n) };
                for (int r = first; r < first + n; r++)
                {
                    var b = Find(r);
                    if (b == null) return Refuse(fc, 2);
                    ushort v = b.Get(r - b.Start);
                    body.Add((byte)(v >> 8)); body.Add((byte)v);
                }
                return Frame(body.ToArray());
            }
            if (n < 1 || n > 123 || f[6] != 2 * n) return Refuse(fc, 3);
            var vals = Enumerable.Range(0, n).Select(k => (ushort)(f[7 + 2 * k] << 8 | f[8 + 2 * k])).ToArray();
            for (int r = first; r < first + n; r++)
                if (Find(r)?.Write == null) return Refuse(fc, 2);
            for (int r = first; r < first + n;)
            {
                var b = Find(r);
                int len = Math.Min(first + n, b.Start + b.Len) - r;
                if (!b.Write(r - b.Start, vals.Skip(r - first).Take(len).ToArray())) return Refuse(fc, 3);
                r += len;
            }
            return Frame(f.Take(6).ToArray());
        }

        /// <summary>Answers one WWS line (terminator stripped): VERS, PROT,H and the PROT switch to Modbus RTU.</summary>
        public string Wws(string line)
        {
            string pre = "";
            if (line.Length > 2 && char.IsDigit(line[0]) && char.IsDigit(line[1]))
            {
                pre = line.Substring(0, 2);
                if (int.Parse(pre) != Addr) return null;
                line = line.Substring(2);
            }
            var a = line.Split(',');
            switch (a[0])
            {
                case "VERS":
                    return pre + $"VER,{FwMajor:D2}.{FwBcd >> 8:X2}.{FwBcd & 0xFF:X2}.0000,{Name,-8}";
                case "PROT":
                    if (a.Length == 2 && a[1] == "H") return pre + "PROTS:1,ASCII;2,Modbus(0:ASCII, 1:RTU)";
                    int id;
                    if (a.Length >= 4 && a[1] == "2" && int.TryParse(a[2], out id) && id >= 1 && id <= 247 && a[3] == "1")
                    {
                        AfterReply = () => { Addr = id; Rtu = true; };
                        return pre + "OK";
                    }
                    return pre + "ERR02";
                default:
                    return AsciiWws(pre, a) ?? pre + "ERR01";
            }
        }
    }
}
