/*
 * Prices an expense as a percentage of one component of the calculation data. Calcular reads the
 * component named by EmQualValor from the assigned Despesa and passes it with the percentage to
 * Matemati.L_TaxaSobreValor in PorFora mode. Subclasses override Calcular and write the protected
 * valor directly.
 */
using Excel.FinancialFunctions;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CalcValorPercentualSobre : ICalcDespesaPoliticaPercentual
    {

        public CalcValorPercentualSobre(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.valorpercent = pValorPercent;
            this.emqualvalor = pEmqualvalor;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }
        private IRegraPoliticaDespesa regraPoliticaDespesa;

        private IDespesa despesa;
        private CalcUtil.ComponentesCalc emqualvalor;
        private double valorpercent;
        private double valorFixo;
        /// <summary>
        /// Protected so a subclass can set zero without running the base calculation.
        /// </summary>
        protected double valor;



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
            get { return this.valor; }
        }

        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }

        public double ValorPercent
        {
            get { return valorpercent; }
            set { valorpercent = value; }
        }

        public CalcUtil.ComponentesCalc EmQualValor
        {
            get { return this.emqualvalor; }
            set { this.emqualvalor = value; }
        }

        #endregion


        public virtual void Calcular()
        {
            // Despesa must be set first, as its DadosCalc supplies the base.
            this.valor = Matemati.L_TaxaSobreValor(CalcUtil.RecuperaValorCalc(this.emqualvalor, this.Despesa.DadosCalc), this.valorpercent, Financia.PorFora);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }
}
