namespace TELVOVIO.Calc
{
    /// <summary>
    /// Tipo de cálculo do princpal da operação
    /// </summary>
    public enum ClPrincipal : int
    {
        /// <summary>
        /// Valor padrão do campo Opcz
        /// </summary>
        C_ProprioPricipal,

        /// <summary>
        /// Igual ao valor liberado, tipo Leasing, IRR, 
        /// </summary>
        C_IgualLiberado,

        /// <summary>
        /// Liberado mais despesa embutir. Sistema Leasing para Valor Residual ser 20% de Opcz. Tabela de taxas inclui despesas.
        /// </summary>
        /// <remarks>
        /// InLeasing = Rg.Opcz.Opcz =  Rg.vlrLiberado.Valor + EmbTes.Valor   
        /// </remarks>
        C_LiberadoMaisDespesasEmbutir,

        /// <summary>
        /// Calcula Irr base 360, complemente Jr que define o máximo ou mínimo
        /// </summary> 
        C_IRRBase360,

        /// <summary>
        /// Igual ao Excel, formula de juros, não será usado, usamos o C_IRRB360
        /// </summary>
        C_PVExcel,

        /// <summary>
        /// Liberado menos despesa, com carencia
        /// </summary>
        C_LiberadoCarenciadoMaisDespesasEmbutir
    }
}
