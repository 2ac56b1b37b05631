using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe que calcula despesa de valor fixo multiplicado pelo prazo de operao
    /// </summary>
	public class CalcTxVlrFinxMeses : ICalcDespesa
    {
        
        protected double valor;
        public IDespesa despesa;
        private double valorfixo;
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
        #endregion //Propriedades

        #region CONSTRUTORES

		/// <summary> 
		/// Construtor da classe  
		/// </summary> 
		/// <param name="pValorFixo"> Valor fixo</param> 
        public CalcTxVlrFinxMeses(double pValorFixo)
        {
            this.valorfixo = pValorFixo;
        }

        #endregion //Construtores

        #region MTODOS

        /// <summary> 
        /// <para>Mtodo que realiza o calculo do valor da despesa</para> 
        /// </summary> 
        public void Calcular()
        {

            // The base is (requested amount + TAC fee) times the whole months from DtBase to
            // DtUVcto. For example, (1000 + 50) over 6 months gives 6300. The TAC fee must already
            // be calculated.
            this.valor = Matemati.L_TaxaSobreValor((this.Despesa.DadosCalc.RequestedAmount  + this.Despesa.DadosCalc.TacFee.ValorCalculado)*
                Datas.L_ClcMeses(this.Despesa.DadosCalc.DtBase, this.Despesa.DadosCalc.DtUVcto), this.valorfixo, Financia.A_VISTA);      
        }

        #endregion//Mtodos
    }
}
