using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary>
	/// Charges a percentage of the requested amount plus the TAC fee, always on a cash basis.
	/// </summary>
	public class CalcTxVlrLibOpTac : ICalcDespesa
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
        /// <param name="pValorPercent"> Valor Percentual de Clculo</param> 
        public CalcTxVlrLibOpTac(IDadosCalc pDadosCalc, double pValorPercent)
        {

            this.valorpercent = pValorPercent;
            this.DadosCalc = pDadosCalc;
        }

        #endregion Fim Construtores

        #region MTODOS

        /// <summary> 
        /// <para>Mtodo que realiza o clculo dos valores de despesa percentual</para> 
        /// </summary> 
        public void Calcular()
        {
            // TacFee must be calculated before this expense, or its stale or default value is
            // added to the base.
            this.valor = Matemati.L_TaxaSobreValor(this.DadosCalc.RequestedAmount + this.DadosCalc.TacFee.ValorCalculado, 
                                                   this.valorpercent, Financia.A_VISTA);
        }
        #endregion Fim Mtodos
    }
}
