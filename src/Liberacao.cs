/*
 * Represents one release record compared by value: MovementCode, TpBene and both amounts must all
 * match, with == and != reusing Equals.
 */
using System;

namespace TELVOVIO.Calc
{
    public struct Liberacao
    {
        public string TpBene;
        public string MovementCode;
        public double ReleasedAmount;
        public double VlrLibLiq;

        public static bool operator ==(Liberacao d1, Liberacao d2)
        {
            return d1.Equals(d2);
        }
        public static bool operator !=(Liberacao d1, Liberacao d2)
        {
            return !d1.Equals(d2);
        }

        //Igualdade
        public override bool Equals(object obj)
        {
            var l = (Liberacao)obj;
            // Converting to decimal rounds each double to 15 significant digits, so amounts such
            // as 0.1+0.2 and 0.3 compare equal.
            return MovementCode == l.MovementCode &&
                TpBene == l.TpBene &&
                Convert.ToDecimal(ReleasedAmount) == Convert.ToDecimal(l.ReleasedAmount) &&
                Convert.ToDecimal(VlrLibLiq) == Convert.ToDecimal(l.VlrLibLiq);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
    }
}
