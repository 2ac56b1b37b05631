using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary> 
    /// Classe que calcula o valor da despesa associado a despesa  Juros Op
    /// </summary>
    public class CalcTxVlrJurosOp : ICalcDespesa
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
        public CalcTxVlrJurosOp(IDadosCalc pDadosCalc, double pValorPercent)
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
            // The base is the interest of the operation: the gross amount less the operation
            // amount. For example, 1500 less 1200 gives 300.
            this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.VlrBruto - this.DadosCalc.OptionAmount, this.valorpercent, 
                                                    Financia.A_VISTA);
        }

        #endregion Fim Mtodos		
    }
}
