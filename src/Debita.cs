namespace TELVOVIO.Calc
{
    /// <summary>
    /// Informa se o valor débitado no financiamento ou não, utilizando na liberação da carteira, sendo:
    /// <para> Sim = 0</para>
    /// <para> Não = 1</para>
    /// </summary>
    public enum Debita
    {
        /// <summary>
        /// Sim 
        /// </summary>
        Sim,

        /// <summary>
        /// Não
        /// </summary>
        Nao
    }
}
