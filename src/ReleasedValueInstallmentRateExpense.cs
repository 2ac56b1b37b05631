using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe que calcula despesa de valor Liberado multiplicado pela quantidade de parcelas
    /// </summary>
    public class ReleasedValueInstallmentRateExpense : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private IDespesa despesa;
        private double valorpercent;
        private double valorFixo;
        protected double valor;
        protected IDadosCalc DadosCalc;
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
        public ReleasedValueInstallmentRateExpense(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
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
            // For example, a requested amount of 2000 with 5 installments gives a base of 10000. A
            // count of zero gives no charge.
            this.valor = Matemati.L_TaxaSobreValor(
                                                    this.DadosCalc.RequestedAmount * DadosCalc.InstallmentCount,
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
