using static TELVOVIO.Calc.CalcUtil;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Despesa uses EmQualValor as the min/max base and ValorPercent when deriving
    /// PercentualAplicado.
    /// </summary>
    public interface ICalcDespesaPoliticaPercentual : ICalcDespesaPolitica
    {
        /// <summary>
        /// Em qual componente de cálculo baseado para trabalhar a % do cliente
        /// </summary>
        ComponentesCalc EmQualValor { get; set; }

        /// <summary>
        /// Percentual para aplicar no valor a ser gerado na despesa.
        /// </summary>
        double ValorPercent { get; set; }

    }
}
