/*
 * Charges a fixed amount only when a chosen component of the calculation data lies inside a range.
 * Calcular reads that component through CalcUtil.RecuperaValorCalc from the Despesa assigned after
 * construction, so Despesa must be set before it runs. ValorCalculado is zero until then.
 */
using Excel.FinancialFunctions;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CalcValorFixoLimitadoA : ICalcDespesaPolitica
    {
        private double valor;

        private CalcUtil.ComponentesCalc limitarA;

        private double valorlimiteFim;
        private double valorlimiteIni;
        private double valorFixoCalc;
        private double valorFixo;
        private IDespesa despesa;
        private IRegraPoliticaDespesa regraPoliticaDespesa;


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


        /// <summary>
        /// Limitar pelo que, exemplo: fazer calculo somente quando for maior que 100 reais/qtddeParc de Juros
        /// </summary>
        public CalcUtil.ComponentesCalc LimitarA
        {
            get { return limitarA; }
            set { limitarA = value; }
        }

        #endregion

        public CalcValorFixoLimitadoA(double pValorFixoCalc, CalcUtil.ComponentesCalc pLimitarA, double pValorlimiteIni, double pValorLimiteFim, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.limitarA = pLimitarA;
            this.valorlimiteFim = pValorLimiteFim;
            this.valorlimiteIni = pValorlimiteIni;
            this.valorFixoCalc = pValorFixoCalc;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        public void Calcular()
        {
            double valorPercentualBase;
            valorPercentualBase = CalcUtil.RecuperaValorCalc(limitarA,this.Despesa.DadosCalc);
            // Both bounds are inclusive. With a range of 100 to 500, a base of exactly 100 or 500
            // yields the fixed amount and 500.01 yields zero.
            if (this.valorlimiteIni <= valorPercentualBase && valorPercentualBase <= this.valorlimiteFim)
                this.valor = this.valorFixoCalc;
            else
                this.valor = 0;
        }

        /// <summary>
        /// Replaces the result; a later Calcular recomputes it from the range check.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }


}
