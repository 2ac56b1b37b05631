namespace TELVOVIO.Calc
{
    /// <summary>
    /// Informa qual é o período para calcular o juros
    /// </summary>
    public enum ClPerJr
    {
        /// <summary>
        /// Quando o juros é calculado levando em consideração anos, ou seja, forma mais utilizada pelos sistemas de financiamento de hoje.
        /// </summary>
        C_JrAnual,

        /// <summary>
        /// Quando o juros é calculado em meses, sendo mais utilizada em operações diárias, para se calcular a taxa efetiva do mês.
        /// </summary>
        C_JrMensal,
        
        /// <summary>
        /// Quando o juros é calculado em dias, sendo mais utilizada em operações diárias como o past due, overnight.
        /// </summary>
        C_JrDiario
    }
}
