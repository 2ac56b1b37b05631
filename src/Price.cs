/*
 * Holds one price factor and an array of them.
 */
namespace TELVOVIO.Calc
{
    public class Price
    {
        public double price;
        public double[] prices;
    }
}
