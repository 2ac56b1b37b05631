/*
 * Adds a percentage and a base amount to the expense contract.
 */
namespace TELVOVIO.Calc
{
    public interface IDespesaCPMF : IDespesa
    {
        double ValorPercent { get; set; }
        double BaseAmount { get; set; }
    }
}
