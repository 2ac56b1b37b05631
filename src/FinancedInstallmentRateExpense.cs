using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe que calcula despesa de valor fixo multiplicado pela quantidade de parcelas
    /// </summary>
    public class FinancedInstallmentRateExpense : ICalcDespesaPolitica
    {
        private double valorfixoCalc;
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorFixo;
        protected double valor;
        protected IDadosCalc DadosCalc;
        public IDespesa despesa;
        #region Propriedades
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
        /// <param name="pValorFixoCalc"> Valor fixo de clculo</param>
        /// <param name="pRegraPoliticaDespesa">Regra de Poltica de Despesa</param>
        public FinancedInstallmentRateExpense(IDadosCalc pDadosCalc, double pValorFixoCalc, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.valorfixoCalc = pValorFixoCalc;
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
            // The rate used is valorfixoCalc from the constructor, not the ValorFixo property. For
            // example, (1000 + 50) with 10 installments gives a base of 10500. The TAC fee must be
            // calculated first.
            this.valor = Matemati.L_TaxaSobreValor
                                        ((this.DadosCalc.RequestedAmount + this.DadosCalc.TacFee.ValorCalculado) * DadosCalc.InstallmentCount, this.valorfixoCalc,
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
