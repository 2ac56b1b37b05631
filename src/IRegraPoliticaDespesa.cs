/*
 * Describes a policy rule for an expense: codes, item, group and sequence, minimum and maximum
 * values with their interval types, an applied percentage, a limit tied to a calculation component
 * with start and end values, and flags for display, editing and exemption.
 */
namespace TELVOVIO.Calc
{
    public interface IRegraPoliticaDespesa
    {
        int Codigo { get; set; }
        int Tipo { get; set; }
        string Descricao { get; set; }
        int Item { get; set; }
        int ItemControle { get; set; }
        int Grupo { get; set; }
        int Sequencia { get; set; }
        double ValorMinimo { get; set; }
        double ValorMaximo { get; set; }
        CalcUtil.TipoIntervaloDespesa TipoIntervaloMinMax { get; set; }
        CalcUtil.TipoIntervaloDespesa TipoEdicaoVlrTela { get; set; }
        double PercentualAplicado { get; set; }
        CalcUtil.ComponentesCalc LimitadoA { get; set; }
        double ValorLimitadoInicial { get; set; }
        double ValorLimitadoFinal { get; set; }
        int TipoCalculo { get; set; }
        int TipoCalculoOriginal { get; set; }
        int Exibe { get; set; }
        /// <summary>
        /// Unlike the other flags here, this one is a char rather than a bool or an int.
        /// </summary>
        char AlteraDespesa { get; set; }
        bool PermiteIsentar { get; set; }        
        int TipoIntervaloCobranca { get; set; }
    }
}
