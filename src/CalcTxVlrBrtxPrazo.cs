using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe que calcula despesa percentual sobre o valor bruto multiplicado pelo prazo de operao
    /// </summary>
	public class CalcTxVlrBrtxPrazo : ICalcDespesaPolitica
    {
        private double valorFixo;
        private IRegraPoliticaDespesa regraPoliticaDespesa;
        private double valorpercent;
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
        /// <param name="pValorPercent"> Percentual </param> 
        /// <param name="pRegraPoliticaDespesa">Regra de Poltica de Despesa</param>
        public CalcTxVlrBrtxPrazo(IDadosCalc pDadosCalc, double pValorPercent, IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        #endregion //Construtores

        #region MTODOS

        /// <summary> 
        /// Mtodo que realiza o clculo do percentual multiplicado pelo prazo de operao
        /// </summary> 
        public void Calcular()
        {
            // The term is the number of calendar days from DtBase to DtUVcto, and can be
            // fractional if the times differ. For example, a gross of 1000 over 30 days gives a
            // base of 30000. If the due date is before the base date, the base is negative.
            this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.VlrBruto  * 
                (this.DadosCalc.DtUVcto.Subtract(this.DadosCalc.DtBase).TotalDays) , this.valorpercent, Financia.A_VISTA);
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
