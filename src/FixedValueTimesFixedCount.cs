/*
 * Charges a fixed amount times a count, both given at construction, rounded to cents. It needs
 * neither Despesa nor the calculation data.
 */
using TELVOVIO.Util;
using Excel.FinancialFunctions;

namespace TELVOVIO.Calc
{
    public class FixedValueTimesFixedCount : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;

        protected double valor;
        private IDespesa despesa;

        private double valorfixoCalc;
        private int qtdFixa;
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

        public FixedValueTimesFixedCount(double pValorfixoCalc, int pQtdFixa, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.RegraPoliticaDespesa = pRegraPoliticaDespesa;
            this.valorfixoCalc = pValorfixoCalc;
            this.qtdFixa = pQtdFixa;
        }


        public void Calcular()
        {
            // 12.50 with a count of 3 gives 37.50; a zero count gives zero.
            this.valor = Matemati.L_Round(this.valorfixoCalc * this.qtdFixa, 2);
        }

        /// <summary>
        /// Replaces the result until the next Calcular, which recomputes it from the constructor
        /// values.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }


}
