using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Reads and writes go to the first component, the CpmfValueExpense added by the constructor;
    /// Clear() would make them throw.
    /// </summary>
    public class DespesaCPMF : Despesa, IDespesaCPMF
    {
        #region "Propriedades"

        // Percentual da Despesa
        public double ValorPercent { get { return ((CpmfValueExpense)this[0]).ValorPercent; } set { ((CpmfValueExpense)this[0]).ValorPercent = value; } }

        // Base CPMF Final.
        public double BaseAmount { get { return ((CpmfValueExpense)this[0]).BaseCPMF; } set { ((CpmfValueExpense)this[0]).BaseCPMF = value; } }

        #endregion "Propriedades"

        /// <summary>
        /// Instância da classe para calcular a despesa da CPMF
        /// </summary>
        /// <param name="pDebita">Débita do Cliente</param>
        /// <param name="pFinancia">Financia</param>
        /// <param name="pBaseCPMF">Base do CPMF</param>
        /// <param name="pAlicota">Alicota do CPMF</param>
        public DespesaCPMF(IDadosCalc pCalc, Debita pDebita, Financia pFinancia, double pBaseCPMF, double pAlicota) : base(pCalc, pDebita, pFinancia)
        {
            // Must be the first component, because the properties cast this[0].
            this.addCalcDesp(new CpmfValueExpense(pBaseCPMF, pAlicota));
        }
    }
}
