namespace TELVOVIO.Calc
{
    /// <summary>
    /// Componente de cálculo principal, que refere-se as componentes do pacote de cálculo que são existentes.
    /// </summary>
    public interface ICalcDespesa
    {
        /// <summary>
        /// Despesa que a componente está vinculada, a mesma trabalha como um delegate da despesa.
        /// </summary>
        IDespesa Despesa { get;  set; }

        /// <summary>
        /// Valor calculado da despesa.
        /// </summary>
        double ValorCalculado { get; }

        /// <summary>
        /// Efetua o cálculo da despesa.
        /// </summary>
        void Calcular();
    }
}
