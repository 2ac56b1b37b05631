using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary> 
    /// Classe que calcula o valor da despesa associado a despesa Seguro
    /// </summary>
    public class CalcTxVlrSeguro : ICalcDespesa
    {
       
        protected double valor;        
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
        public CalcTxVlrSeguro(IDadosCalc pDadosCalc, double pValorPercent)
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
            // DadosCalc.Seguro must be calculated first, because its ValorCalculado is the base.
            // Despesa must be set, for Financiar.
            this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.Seguro.ValorCalculado, this.valorpercent, this.Despesa.Financiar);	
        }

        #endregion Fim Mtodos		
    }
}
