/*
 * Compares serial port names by the number after a case-insensitive "com" prefix, so "com9" sorts
 * before "COM10". Any pair where either name lacks the prefix or has a non-numeric remainder
 * compares as equal, as does any non-Comport object.
 */
using System;

namespace ObmeRex
{
    class Comport: IComparable
    {
        private string _PortName;
        public Comport(string portname) { _PortName = portname;  }
        public string PortName { get { return _PortName; } set { _PortName = value; } }

        public int CompareTo(object obj)
        {
            if (obj.GetType() == typeof(Comport))
            {
                string pn = _PortName,  pno = ((Comport)obj).PortName ;
                
                if (pn.ToLowerInvariant().StartsWith("com") && pno.ToLowerInvariant().StartsWith("com"))
                {
                    int ser, ser_o;
                    // Substring(3) drops only the prefix, so "COM9" and "com10" parse to 9 and 10
                    // and give -1.
                    if ( int.TryParse( pn.Substring(3), out ser) &&
                         int.TryParse(pno.Substring(3), out ser_o) )
                    {
                        if (ser < ser_o)
                            return -1;
                        else if (ser > ser_o)
                            return 1;
                    }
                }
            }
            return 0;
        }

    }
}
