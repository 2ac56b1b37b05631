using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	 /// <summary> 
    /// Classe que calcula despesa  cuja base de clculo o Principal Operao menos as despesas
    /// </summary>
    public class CalcTxVlrOpczMenosDesp : ICalcDespesa
    {
        
        protected double valor;        
        protected double valorref;        
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;
        private double valorpercent;
        #region Propriedades
        /// <summary>
        /// <para>Propriedade com o objeto despesa</para>
        /// </summary>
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


        /// <summary>
        /// Propriedade que retorna o valor calculado 
        /// </summary>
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
        /// <param name="pValorPercent"> Percentual TDC</param> 
        public CalcTxVlrOpczMenosDesp(IDadosCalc pDadosCalc, double pValorPercent)
        {
			
            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;			
        }

        #endregion Fim Construtores

        #region MTODOS

        /// <summary> 
        /// <para>Mtodo que realiza o calculo do valor da despesa</para> 
        /// </summary> 
        public void Calcular()  
        {
            // Every listed expense, plus the total of generic expenses, must already be
            // calculated, so this expense has to run after all of them. The remainder can be
            // negative if the expenses exceed the option amount.
            this.valorref = this.DadosCalc.OptionAmount - 
                            this.DadosCalc.TacFee.ValorCalculado -
                            this.DadosCalc.Ioc.ValorCalculado - 
                            this.DadosCalc.Cpmf.ValorCalculado -
                            this.DadosCalc.Seguro.ValorCalculado - 
                            this.DadosCalc.Despesa3.ValorCalculado -
                            this.DadosCalc.Despesa4.ValorCalculado - 
                            this.DadosCalc.Despesax.ValorCalculado -
                            this.DadosCalc.Despesay.ValorCalculado - 
                            this.DadosCalc.Despesaz.ValorCalculado -
                            this.DadosCalc.Despesa.ValorTotalDespesa;

            // Unlike most of the expenses here, the percentage is applied with FINANCIAMENTO, not
            // on a cash basis.
            this.valor = Matemati.L_TaxaSobreValor(this.valorref, this.valorpercent, Financia.FINANCIAMENTO);  
        }

        #endregion Fim Mtodos		
    }
}
