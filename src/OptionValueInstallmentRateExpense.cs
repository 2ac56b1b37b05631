using TELVOVIO.Util;
using TELVOVIO.Dados;


namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe que calcula despesa do valor principal operao multiplicado pela quantidade de parcelas
    /// </summary>
    public class OptionValueInstallmentRateExpense : ICalcDespesaPolitica
    {
        private double valorpercent;
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorFixo;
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
        public OptionValueInstallmentRateExpense(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        #endregion //Construtores

        #region MTODOS

        /// <summary> 
        /// Mtodo que realiza o clculo do percentual multiplicado pela quantidade de parcelas
        /// </summary> 
        public void Calcular()
        {
            // For example, an option amount of 3000 with 4 installments gives a base of 12000.
            this.valor = Matemati.L_TaxaSobreValor(
                                                    this.DadosCalc.OptionAmount * DadosCalc.InstallmentCount,
                                                    this.valorpercent,
                                                    Financia.A_VISTA);
        }

        /// <summary>
        /// Mtodo que altera o valor calculado
        /// </summary>
        /// <param name="valorDespesa"></param>
        public void AlterarValorCalculado(double valorDespesa)
        {
            // Overrides the computed value for the policy rule. The next Calcular call discards
            // the override.
            this.valor = valorDespesa;
        }

        #endregion//Mtodos
    }
}
