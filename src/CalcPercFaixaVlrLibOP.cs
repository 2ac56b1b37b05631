/*
 * Applies a percentage expense to the requested amount of the operation, charging it only when
 * that amount falls inside the band passed to the constructor and yielding zero otherwise. The
 * shared calculation data and the percentage are fixed at construction. Despesa has to be set
 * before Calcular, since its Financiar flag is forwarded to the percentage routine. The result is
 * read through ValorCalculado after Calcular.
 */
using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    public class CalcPercFaixaVlrLibOP : ICalcDespesa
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
        public CalcPercFaixaVlrLibOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorLimiteIni, double pValorLimiteFim)
        {
            this.valorperc = pValorPerc;
            this.DadosCalc = pDadosCalc;
            this.valorlimiteIni = pValorLimiteIni;
            this.valorlimiteFim = pValorLimiteFim;
        }
        #endregion Fim Construtores

        #region MTODOS
        /// <summary> 
        /// <para>Mtodo que realiza o clculo dos valores de despesa percentual</para> 
        /// </summary> 
        public void Calcular()
        {
            // The check includes both ends: with bounds 200 and 800, requested amounts of 200 and
            // 800 are charged, while 199.99 and 800.01 are not.
            if (this.valorlimiteIni <= this.DadosCalc.RequestedAmount && this.DadosCalc.RequestedAmount <= this.valorlimiteFim)
            {
                // A null Despesa makes reading Financiar throw NullReferenceException.
                this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.RequestedAmount, this.valorperc, this.Despesa.Financiar);
            }
            else
            {
                // Resetting to zero keeps a previous in-band result from surviving an out-of-band
                // call.
                this.valor = 0;
            }
        }
        #endregion Fim Mtodos
    }
}
