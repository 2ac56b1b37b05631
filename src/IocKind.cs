namespace TELVOVIO.Calc
{
    /// <summary>
    /// Tipo de cálculo de IOC
    /// </summary>
    public enum IocKind : int
    {
        /// <summary>
        /// IOC isento ao invés de zero
        /// </summary>
        IocIsento,

        /// <summary>
        /// <para>Cálculo do tipo 2219 (2007): ioc com saldo devedor = pv, sld prazo, somente.Calcula: saldo-devedor</para> 
        /// </summary>
        Ioc2219SaldoDevedor,

        /// <summary>
        /// <para>Cálculo do tipo 2219 (2007) no 13/07/07 para novos processos </para>
        /// </summary>
        Ioc2219,

        /// <summary>
        /// <para>Cálculo do tipo 2219 (2007), sobre periodos regulares com saldo = principal do periodo, Price </para>
        /// </summary>
        Ioc2219PeriodosRegul,

        /// <summary>
        /// <para>Cálculo do tipo 2219 (2007), sobre saldo devedor = principal e vencidos ate o momento, Price </para>
        /// </summary>
        Ioc2219SaldoDevedorOpPrice,

        /// <summary>
        /// Cálculo do tipo 2219 (2007), sobre o saldo devedor = principal e vencidos ate o momento e juros carencia, Price 
        /// </summary>
        Ioc2219SaldoDevedorIncluindoJurosCarencia,

        /// <summary>
        /// Cálculo de um valor fixo. O valor deve ser passado na despesa.
        /// </summary>
        IocValorFixo,

        /// <summary>
        /// Ioc acima de 100 dias 0,06%
        /// <para>É cumulativo</para>
        /// </summary>
        Ioc6655,

        /// <summary>
        /// Ioc para o MeuCashCard
        /// 1) Cálculo utilizando O valor financiado + valor IOF já pago
        /// </summary>
        IocMeuCashCard

    }
}
