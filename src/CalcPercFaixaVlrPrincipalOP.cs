/*
 * Charges a percentage expense on the operation's principal (OptionAmount), but only when that
 * principal sits within the inclusive band supplied to the constructor; any other principal yields
 * zero. The calculation data, percentage and bounds are stored once. Despesa must be assigned
 * before Calcular, because its Financiar value is passed along. ValorCalculado exposes the outcome
 * of the most recent Calcular.
 */
using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    public class CalcPercFaixaVlrPrincipalOP : ICalcDespesa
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
        /// <param name="pValorPerc"> Valor Percentual de Clculo</param> 
        public CalcPercFaixaVlrPrincipalOP(IDadosCalc pDadosCalc, double pValorPerc, double pValorlimiteIni, double pValorLimiteFim)
        {
            this.valorperc = pValorPerc;
            this.DadosCalc = pDadosCalc;
            this.valorlimiteIni = pValorlimiteIni;
            this.valorlimiteFim = pValorLimiteFim;
        }

        #endregion Fim Construtores

        #region MTODOS
        /// <summary> 
        /// <para>Mtodo que realiza o clculo dos valores de despesa percentual</para> 
        /// </summary> 
        public void Calcular()
        {
            // Inclusive on both sides: with bounds 0 and 10000, a principal of 10000 is charged
            // and 10000.5 gives 0. Reversed bounds reject every principal.
            if (this.valorlimiteIni <= this.DadosCalc.OptionAmount && this.DadosCalc.OptionAmount <= this.valorlimiteFim)
            {
                // OptionAmount is read twice in the test and once here, so the same value must
                // come back from each read for the band check to match the charged base.
                this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.OptionAmount, this.valorperc, this.Despesa.Financiar);
            }
            else
            {
                // Explicit zero replaces any value left by an earlier call.
                this.valor = 0;
            }
        }
        #endregion Fim Mtodos
    }
}
