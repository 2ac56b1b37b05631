namespace TELVOVIO.Calc
{
    /// <summary>
    /// Indica qual é a componente de cálculo do Valor Principal da operação
    /// </summary>
    public enum ClTpValor:int
    {
        /// <summary>
        /// The first member is 0 and therefore the default.
        /// </summary>
        C_Inexistente,

        /// <summary>
        /// Valor principal financiado
        /// </summary>
        C_PrincipalOp,

        C_PrincipaMenosIOCdaOP,

        C_Liberado,

        C_PrincipaMenosIOCdaOPMenosSeguro
    }
}
