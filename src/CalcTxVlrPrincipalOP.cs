using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary> 
    /// Classe que calcula despesa cuja base de clculo  o Principal Operao
    /// </summary>
    public class CalcTxVlrPrincipalOP : ICalcDespesa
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
        public CalcTxVlrPrincipalOP(IDadosCalc pDadosCalc, double pValorPercent)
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
			// A negative option amount raises error 103 before anything is computed. Zero gives a
			// zero charge.
			if(this.DadosCalc.OptionAmount < 0.0)
                JDErro.GerarErro(103);
			
            // Despesa must be set before this call, because its Financiar setting is passed
            // through.
            this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.OptionAmount, this.valorpercent, this.Despesa.Financiar);
        }

        #endregion Fim Mtodos		
    }
}
