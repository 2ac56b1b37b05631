/*
 * Charges a fixed amount per installment. The installment count comes from the IDadosCalc passed
 * to the constructor rather than from Despesa.
 */
using TELVOVIO.Util;
using Excel.FinancialFunctions;

namespace TELVOVIO.Calc
{
    public class FixedValueTimesInstallments : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        protected IDadosCalc DadosCalc;

        protected double valor;
        private IDespesa despesa;

        private double valorfixoCalc;
        private double valorFixo;

        #region properties
        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }


        public double ValorCalculado
        {
            get { return valor; }
        }

        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }


        #endregion

        public FixedValueTimesInstallments(IDadosCalc pDadosCalc, double pValorfixoCalc, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.RegraPoliticaDespesa = pRegraPoliticaDespesa;
            this.valorfixoCalc = pValorfixoCalc;
            this.DadosCalc = pDadosCalc;
        }

        public void Calcular()
        {
            // The count is read at each Calcular, not at construction: 24 installments at 5.25
            // give 126.00.
            this.valor = Matemati.L_Round(DadosCalc.InstallmentCount * valorfixoCalc, 2);
        }


        /// <summary>
        /// Replaces the result until the next Calcular recomputes it.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }
}
