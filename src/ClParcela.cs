namespace TELVOVIO.Calc
{
    /// <summary>
    /// Tipo de cálculo que será utilizado para parcelas regulares do contrato, somente.
    /// </summary>
    public enum ClParcela : int
    {
        /// <summary>
        /// Desse campo pega valor direto do própio cálculo
        /// </summary>
        ProprioVlrPar,

        /// <summary>
        /// Fator Price com primeira parcela de carência. FIC
        /// </summary>
        FatorPricePreDef,

        /// <summary>
        /// Fator Price após primeira parcela de carência
        /// </summary>
        FatorPriceCadaParcela,

        /// <summary>
        /// The ordinal positions are fixed by declaration order; inserting members shifts every
        /// later value.
        /// </summary>
        TxFixa_ClcIRR,

        ProprioVtParc,

        PrincipalFinal,

        // ---- 2219 -----

        /// <summary>
        /// Parcela variável em um fluxo sem amortização, calculando a TIR + Seguro liberado na carência, ou seja, embutido na TIR
        /// </summary>
        FluxoVarSEmb,

        /// <summary>
        /// Parcela variável em um fluxo com amortização, fazendo o calculo da TIR + Seguro liberado na carência em antecipado, ou seja, embutido na TIR
        /// </summary>
        FluxoVarCEmb,

        /// <summary>
        /// Parcela variável em um fluxo com amortização, fazendo o calculo da TIR + o valor das varg da carência somadas as tarifas, que ser para a TIR, para buscar o valor da Parcela
        /// </summary>
        FluxoVarCAdiVRG,

        /// <summary>
        ///  Soma os valores de Principal + Juros calculados nos itens  
        /// </summary>
        SomaPrJrClc,

        /// <summary>
        /// New members should be appended at the end to keep the existing numeric values.
        /// </summary>
        PercBruto,

        PrincipalFinalVariavel,

        ParcelaVRGFinal,

        FluxoVarSEmb3030,

    }


    /// <summary>
    /// Componentes de cálculo de parcelas que serão cadastradas na coleção.
    /// </summary>
    public enum ClTpParc
    {
        /// <summary>
        /// The numeric values follow declaration order from 0, so C_Zero is the default.
        /// </summary>
        C_Zero,

        C_Pr,

        Interest,

        C_Com,

        PrincipalWithInterest,

        C_PrCom,

        C_JrCom,

        C_PrJrCom,

        /// <summary>
        /// Principal fora da repactuação
        /// </summary>
        C_OutAu

    }
}
