namespace TELVOVIO.Calc
{    
    
    /// <summary>
    /// Refere-se ao tipo de calculo do Méritos Parcela Liberado
    /// </summary>
    public enum ClLiberado : int
    {
        /// <summary>
        /// Proprio Cálculo, valor padrão do campo
        /// </summary>
        C_ProprioLiberado,
     
        /// <summary>
        /// Igual ao principal da operação
        /// </summary>
        C_IgualPrincipalOP,

        /// <summary>
        /// Principal - despesa embutir
        /// </summary>
        C_PrincipalMenosDespesaEmbutir,

        /// <summary>
        /// ClçFtrPricPrDefVlrPar_Jr
        /// </summary>
        C_FatorPricePreDefLib,

        // -------2219

        /// <summary>
        /// 2219: Calcula liberado utilizando fator Price sem utilizar juros financiado2219 
        /// </summary>
        C_FatorPricePreDefOpCzMenosIoc,

        /// <summary>
        /// 2219: Valor financiado utilizando, Fator Price sem utilizar juros financiado
        /// </summary>
        C_FatorPricePreDefOpCzMenosIocMenosSeguro,

        /// <summary>
        /// 2219: Valor financiado utilizando, Fator Price sem utilizar juros financiado
        /// </summary>
        C_FatorPricePreDefOpCz,

        /// <summary>
        /// Principal - despesa embutir - IOFDebitado
        /// </summary>
        C_PrincipalMenosDespesaEmbutirMenosIOFDebitado

    }
}
