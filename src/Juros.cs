/*
 * Holds the interest settings for a calculation: system, quoting form, period and day-count base.
 */
using TELVOVIO.Util;


namespace TELVOVIO.Calc
{
    public class Juros
    {
        public TELVOVIO.Util.InterestSystemKind TpSC; // Padrão: TELVOVIO.Util.InterestSystemKind.C_Simples;
        public ClFmJuros FmJuros; //PorFora
        public ClPerJr TpPer; //Mensal

        public ClBaseClcJr BaseClc; // base 360;

        /// <summary>
        /// The defaults are simple interest, por fora, monthly and base 360.
        /// </summary>
        public Juros()
        {
            TpSC = TELVOVIO.Util.InterestSystemKind.C_Simples;
            FmJuros = ClFmJuros.C_PorFora;
            TpPer = ClPerJr.C_JrMensal;
            BaseClc = ClBaseClcJr.C_360;
        }
    }
}
