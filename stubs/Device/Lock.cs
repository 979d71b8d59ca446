// Stand-in for the weighing indicator: its setup lock. A sealed (legal-for-trade) indicator keeps
// its parameters: while the lock is on, every WRJE parameter write (any command but a query, PL,
// ZERO and QUIT) is refused with result 04 and changes nothing. Over Modbus the indicator reports
// itself legal (register 2 of the hardware data). Control line: lock on|off.
namespace DeviceStandIn
{
    partial class Indicator
    {
        public bool Locked;

        string ControlLock(string[] a)
        {
            if (a.Length != 2 || (a[1] != "on" && a[1] != "off")) return "usage: lock on|off";
            Locked = a[1] == "on";
            return "setup lock " + a[1];
        }

        /// <summary>True, with result 04, for a WRJE write while the setup is locked.</summary>
        bool RefusedByLock(string cmd, ref string result)
        {
            if (!Locked || cmd.EndsWith("?") || cmd == "PL" || cmd == "ZERO" || cmd == "QUIT") return false;
            result = "04";
            return true;
        }
    }
}
