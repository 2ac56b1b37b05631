namespace TELVOVIO.Calc
{
    /// <summary>
    /// Cálculo despesa Limitador
    /// </summary>
    public interface ICalcDespesaPolitica : ICalcDespesa
    {

        /// <summary>
        /// Limitador para limitar a despesa
        /// </summary>
        IRegraPoliticaDespesa RegraPoliticaDespesa { get; set; }

        /// <summary>
        /// Altera o valor calculado da despesa
        /// </summary>
        /// <param name="valorDespesa"></param>
        void AlterarValorCalculado(double valorDespesa);
    }
}
