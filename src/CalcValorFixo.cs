/*
 * Holds a fixed expense amount as the calculated result. Both constructors store it, Calcular
 * leaves it as it is, and only AlterarValorCalculado replaces it.
 */
using TELVOVIO.Util;
using Excel.FinancialFunctions;

namespace TELVOVIO.Calc
{
    public class CalcValorFixo : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;

        private IDespesa despesa;
        private double valorfixoCalc = 0;
        private double valorFixo;

        #region properties
        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public double ValorCalculado
        {
            get { return valorfixoCalc; }
            set { valorfixoCalc = value; }
        }

        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }


        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }

        #endregion

        /// <summary>
        /// This form leaves RegraPoliticaDespesa null.
        /// </summary>
        public CalcValorFixo(double pValorFixoCalc)
        {
            valorfixoCalc = pValorFixoCalc;
        }

        public CalcValorFixo(double pValorFixo, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.valorfixoCalc = pValorFixo;
            this.RegraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        public void Calcular()
        {

        }

        /// <summary>
        /// Later reads of ValorCalculado return this value.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valorfixoCalc = valorDespesa;
        }
    }
}
