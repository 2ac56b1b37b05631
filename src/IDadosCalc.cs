/*
 * Declares the shared state of one calculation: installment arrays, interest rates, due dates,
 * amounts and the expense objects. Each IDespesa reaches back to this state through its DadosCalc
 * property, so the expenses and the calculation read and write the same instance. DtUVcto and
 * TodasDespesas have only getters, so code working through this interface can read them but not
 * assign them.
 */
using System;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public interface IDadosCalc
    {
        double[] InstallmentAmounts { get; set; }
        double TxJurosCL { get; set; }
        double TxJurosAP { get; set; }
        double TxJurosCET { get; set; }
        double TxJurosNominal { get; set; }
        DateTime[] DueDates { get; set; }
        DateTime[] IocDueDates { get; set; }
        int DiasFloating { get; set; }
        double[] VtParcOri { get; set; }
        double[] VtVlrPrincParc { get; set; }
        double[] InterestInstallmentAmounts { get; set; }
        /// <summary>
        /// Each entry uses TipoCalcParcela; in a new array every entry starts as NaoDefinido, the
        /// zero value.
        /// </summary>
        TipoCalcParcela[] VtTipoParc { get; set; }
        DateTime Dt1Vcto { get; set; }
        DateTime DtUVcto { get; }
        DateTime DtBase { get; set; }
        double OptionAmount { get; set; }
        double RequestedAmount { get; set; }
        double VlrBruto { get; set; }
        DespesaIOC Ioc { get; set; }
        IDespesa TacFee { get; set; }
        IDespesa Seguro { get; set; }
        IDespesaCPMF Cpmf { get; set; }
        double VlrParc { get; set; }
        double NetAmount { get; set; }
        IDespesa Despesa3 { get; set; }
        IDespesa Despesa4 { get; set; }
        IDespesa Despesax { get; set; }
        IDespesa Despesay { get; set; }
        IDespesa Despesaz { get; set; }
        DespesaLista Despesa { get; set; }
        Juros InterestType { get; set; }
        int InstallmentCount { get; set; }
        double VRGOuFtRed { get; set; }
        double VrlRefinanciamento { get; set; }
        IDespesa[] TodasDespesas { get; }
        IDespesa Comissao { get; set; }
        Liberacao[] Liberacoes { get; set; }
        double[] ValorLiberacoesComissaoTxDef { get; set; }
        ClBaseClcJr BaseClcCET { get; set; }
        double VlrBaseComissaoTxDef { get; set; }
        double VlrVRGFinal { get; set; }
    }
}
