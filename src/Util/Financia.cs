namespace TELVOVIO.Util
{
    /// <summary>
    /// Se a despesa é financiada (Sim, FINANCIAMENTO) ou paga à vista (A_VISTA, PorFora).
    /// </summary>
    public enum Financia
    {
        Sim,
        A_VISTA,
        FINANCIAMENTO = Sim,
        PorFora = A_VISTA
    }
}
