namespace TELVOVIO.Calc
{
    /// <summary>
    /// Numbering follows declaration order from 0, so Amortizacao is the default value.
    /// </summary>
    public enum ClPrincParc : int
    {
        /// <summary>
        /// Por padrão se puxado da coleção de vcto da parcela, não feito calculo
        /// </summary>
        Amortizacao,
        /// <summary>
        /// Calculado o saldo devedor da operação caso não exista em parcelas a coleção de vcto do calculo.
        /// </summary>
        SaldoDevedor,

        /// <summary>
        /// Calcula todas as parcelas antecipdamente, percorrendo os índices até achar o primero vingente, ou seja, sldp = S9 - ( V(1->n)/ Iv(1 -> n)) para todas as parcelas
        /// </summary>
        Antecipado,

        /// <summary>
        /// Later members rely on their position; keep the order unchanged.
        /// </summary>
        VRG_Jr_Igual,

        /// <summary>
        /// Order 0 (CBTP), quando existir parcela, retorna o calculo de amortização, quando não existir, calcula o saldo devedor
        /// </summary>
        SldDevPrIgual,

        /// <summary>
        /// Padrao OpPrincF
        /// </summary>
        SldDevFianca,

        /// <summary>
        /// Padrão OpPrincFatorRedutor
        /// </summary>
        FatorRedutor,

        /// <summary>
        /// Caso use vcto, ele busca na coleção, caso não calcula o saldo devedor.
        /// </summary>
        SldDevRepPrice,

        /// <summary>
        /// Saldo Devedor Incluindo Juros
        /// </summary>
        SldDevInclJrCar
    }
}
