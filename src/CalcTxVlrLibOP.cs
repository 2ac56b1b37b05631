using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    /// <summary> 
    /// Classe que calcula despesa cuja base de clculo  o valor solicitado
    /// </summary>
	public class CalcTxVlrLibOP : ICalcDespesaPolitica
    {

		private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorpercent;
        private	double valorFixo;          
        protected double valor;
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;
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
		/// Propriedade que define a Classe RegraPoliticaDespesa Associada a essa classe de calculo
		/// </summary>
		public IRegraPoliticaDespesa RegraPoliticaDespesa
		{
			get
			{
				return this.regraPoliticaDespesa;
			}
			set
			{
				this.regraPoliticaDespesa = value;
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
        /// <summary>
        /// Propriedade de valor fixo
        /// </summary>
        public double ValorFixo
        {
            get { return valorFixo; }
            set { valorFixo = value; }
        }

        #endregion //Propriedades

        #region CONSTRUTORES

        /// <summary> 
        /// Construtor da classe  
        /// </summary> 
        /// <param name="pDadosCalc"> Dados de clculo da operao</param>
        /// <param name="pValorPercent"> Percentual</param>
        /// <param name="pRegraPoliticaDespesa">Regra de Poltica de Despesa</param>
        public CalcTxVlrLibOP(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {		
            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;
			this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }
		

        #endregion //Construtores

        #region MTODOS

        /// <summary> 
        /// Mtodo que realiza o clculo do percentual 
        /// </summary> 
        public void Calcular()
        {	
            // A negative requested amount raises error 104 before anything is computed. Zero is
            // accepted and gives a zero charge.
            if(this.DadosCalc.RequestedAmount < 0.0)
                JDErro.GerarErro(104);
				
			this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.RequestedAmount, this.valorpercent, Financia.A_VISTA);
        }

        /// <summary>
        /// Overrides the computed value for the policy rule. The next Calcular call discards the
        /// override.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }

        #endregion//Mtodos
		
    }
}
