/*
 * Contract for one expense in a calculation: it links back to its IDadosCalc, carries debit,
 * financing and exemption settings and a policy rule, takes calculation steps, and reports
 * ValorCalculado.
 */
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public interface IDespesa
    {
        IDadosCalc DadosCalc { get; }
        Debita Debitar { get; set; }
        Financia Financiar { get; set; }
        bool Isentar { get; set; }
        int CountCalcDesp { get; }
        double ValorCalculado { get; }
        IRegraPoliticaDespesa RegraPolitica { get; set; }
        double ValorFixo { get; set; }

        /// <summary>
        /// The two overloads accept either a plain calculation step or a policy-based one.
        /// </summary>
        void addCalcDesp(ICalcDespesa Calc);
        void addCalcDesp(ICalcDespesaPolitica Calc);

        void Clear();

        void Calcular();
    }
}
