/*
 * Computes a percentage of one component of the calculation data, as CalcValorPercentualSobre
 * does, then caps it at a maximum fixed at construction.
 */
using System;
using Excel.FinancialFunctions;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CalcValorPercentualSobreMaximoDe : ICalcDespesaPoliticaPercentual
    {

        private IRegraPoliticaDespesa regraPoliticaDespesa;

        private IDespesa despesa;
        private CalcUtil.ComponentesCalc emqualvalor;
        private double valorpercent;
        private double valorMaximo;
        private double valorFixo;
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
            get { return valor; }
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
            get { return emqualvalor; }
            set { emqualvalor = value; }
        }

        #endregion

        public CalcValorPercentualSobreMaximoDe(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor,
            IRegraPoliticaDespesa pRegraPoliticaDespesa, double pValorMaximo)
        {
            this.valorpercent = pValorPercent;
            this.emqualvalor = pEmqualvalor;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
            this.valorMaximo = pValorMaximo;
        }

        public virtual void Calcular()
        {
            // Reads the despesa field directly, so Despesa must be assigned before Calcular.
            valor = TELVOVIO.Util.Matemati.L_TaxaSobreValor(CalcUtil.RecuperaValorCalc(emqualvalor,despesa.DadosCalc), valorpercent, Financia.PorFora);
            // Only an upper bound applies. A result of 150 against a maximum of 100 gives 100, and
            // anything below the cap, zero or negative included, passes unchanged.
            valor = Math.Min(valor, valorMaximo);
        }

        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }
}
