namespace TELVOVIO.Calc
{
    /// <summary>
    /// Tipo de cálculo que será utilizado para trazer a Jr Anual. Utilizado em especial para algumas despesas.
    /// </summary>
    public enum ClTaxa : int
    {

        /// <summary>
        /// Utiliza a taxa passada pelo usuário e converte em ano caso passado em meses
        /// </summary>
        C_PropriaTx,

        /// <summary>
        /// Calcula a IRR caso o Jr. seja má betido no cálculo
        /// </summary>
        C_ClcIRR
    }
}
