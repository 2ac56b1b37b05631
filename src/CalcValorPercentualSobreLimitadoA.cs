/*
 * Applies the base percentage only when a second component, LimitarA, lies inside an inclusive
 * range, and sets zero otherwise. The range test and the percentage base may use different
 * components.
 */
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CalcValorPercentualSobreLimitadoA : CalcValorPercentualSobre
    {
        private CalcUtil.ComponentesCalc limitarA;

        private double valorlimiteIni;
        private double ValorLimiteFim;

        /// <summary>
        /// Takes the concrete RegraPoliticaDespesa type rather than the interface.
        /// </summary>
        public CalcValorPercentualSobreLimitadoA(double pValorPercent, CalcUtil.ComponentesCalc pEmqualvalor, CalcUtil.ComponentesCalc pLimitarA,
            double pValorLimiteIni, double pValorLimiteFim, RegraPoliticaDespesa pRegraPoliticaDespesa)
            : base(pValorPercent, pEmqualvalor, pRegraPoliticaDespesa)
        {

            this.limitarA = pLimitarA;
            this.valorlimiteIni = pValorLimiteIni;
            this.ValorLimiteFim = pValorLimiteFim;
        }

        public override void Calcular()
        {
            double valorPercentualBase;
            valorPercentualBase = CalcUtil.RecuperaValorCalc(this.limitarA,this.Despesa.DadosCalc);

            if (this.valorlimiteIni <= valorPercentualBase && valorPercentualBase <= this.ValorLimiteFim)
                base.Calcular();
            else
                this.valor = 0;
        }
    }
}
