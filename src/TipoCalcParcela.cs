/*
 * Int-backed states recorded for each installment in IDadosCalc.VtTipoParc.
 */
namespace TELVOVIO.Calc
{    
    public enum TipoCalcParcela : int
    {
      NaoDefinido = 0,
      Calculado = 1,
      Digitado = 2
    }
}
