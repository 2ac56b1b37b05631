using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary> 
    /// Classe que calcula despesa cuja base de clculo  o valor operao
    /// </summary>
    public class CalcTxVlrBrtOP : ICalcDespesaPolitica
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
        /// <param name="pValorPercent"> Percentual TDC</param> 
		/// <param name="pRegraPoliticaDespesa">Regra de Poltica de Despesa</param>
        public CalcTxVlrBrtOP(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
			this.RegraPoliticaDespesa = pRegraPoliticaDespesa;
            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;
        }

        #endregion //Construtores

        #region MTODOS

        /// <summary> 
        /// Mtodo que realiza o clculo do percentual 
        /// </summary> 
        public void Calcular()
        {
        // Financia.A_VISTA is fixed here, so Despesa does not need to be set before Calcular.
        this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.VlrBruto,this.valorpercent, Financia.A_VISTA); 
        }

        /// <summary>
        /// Lets a policy rule replace the computed value. A later call to Calcular overwrites this
        /// override.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }

        #endregion//Mtodos
		
    }
}
