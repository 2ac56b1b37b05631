/*
 * Computes a percentage expense on the operation's gross amount, but only when that amount lies
 * inside a band given at construction; outside the band the expense is zero. The constructor
 * stores the percentage, the band bounds and the shared calculation data. Despesa must be assigned
 * before Calcular, which reads its Financiar setting. ValorCalculado returns the last result, or 0
 * before any call.
 */
using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    public class CalcPercFaixaVlrBrtOP : ICalcDespesa
    {
        private double valorlimiteFim;
        private double valorlimiteIni;
        protected double valor;
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;
        private double valorperc;
        #region Propriedades
        public IDespesa Despesa
        {
            get
            {
                return this.despesa;
            }
            set
            {
                this.despesa = value;
            }
        }
        public double ValorCalculado
        {
            get
            {
                return this.valor;
            }
        }

        #endregion Fim Propriedades

        #region CONSTRUTORES
        /// <summary> 
        /// Construtor da classe  
        /// </summary> 
        /// <param name="pDadosCalc"> Dados de clculo da operao</param> 
        /// <param name="pValorPerc"> Percentual</param> 
        public CalcPercFaixaVlrBrtOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorLimiteIni, double pValorLimiteFim)
        {
            this.valorperc = pValorPerc;
            this.DadosCalc = pDadosCalc;
            this.valorlimiteFim = pValorLimiteFim;
            this.valorlimiteIni = pValorLimiteIni;
        }
        #endregion Fim Construtores

        #region MTODOS
        /// <summary> 
        /// <para>Mtodo que realiza o clculo dos valores de despesa percentual</para> 
        /// </summary> 
        public void Calcular()
        {
            // Both bounds are inclusive: with a band of 1000 to 5000, a gross amount of 5000 is
            // charged and 5000.01 yields 0. If the lower bound exceeds the upper, no amount
            // qualifies.
            if (this.valorlimiteIni <= this.DadosCalc.VlrBruto && this.DadosCalc.VlrBruto <= this.valorlimiteFim)
            {
                this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.VlrBruto, this.valorperc, this.Despesa.Financiar);
            }
            else
            {
                // Zero is written explicitly so a value from an earlier in-band call does not
                // linger.
                this.valor = 0;
            }
        }
        #endregion Fim Mtodos
    }
}
