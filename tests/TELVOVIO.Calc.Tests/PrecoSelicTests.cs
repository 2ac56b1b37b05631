/*
 * Tests check two calculators against expected values recomputed inside each test. The first test
 * rebuilds a 12-month schedule at 2% a month, derives the IOF tax on its principal, and compares
 * ClcPrice.CalcPrice for person types 'F' and 'J'. The other tests build CalcSelic through one
 * helper and check the rate type and rate that CalculaTaxaDesagSelic returns for fixture quotes, a
 * source with no quote, a net rate, or a reducer. The "Banco" collection shares
 * BancoFixture.Mercado and keeps these tests from running in parallel with others in that
 * collection.
 */
using System;
using System.Linq;
using Xunit;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class PrecoSelicTests
    {
        [Fact]
        public void CalcPrice_FatorComOIofFinanciado()
        {
            DateTime vm_Base = new DateTime(2025, 3, 10);
            // Days from the base date to each monthly due date; the first is 31, from March 10 to
            // April 10.
            double[] vm_Dias = Enumerable.Range(1, 12).Select(k => (vm_Base.AddMonths(k) - vm_Base).TotalDays).ToArray();
            // Standard price factor for 12 payments at 2%, about 0.0946 per unit of principal.
            double vm_Fator = 0.02 / (1 - Math.Pow(1.02, -12));
            double vm_Parcela = 1000000 * vm_Fator;
            // Taxa anual (base 360) que desconta as parcelas mensais de volta a 1.000.000.
            double vm_Min = 0, vm_Max = 1;
            // Bisection: a present value above the principal means the trial rate is too low, so
            // the lower bound rises; after 100 halvings vm_Min holds the rate.
            for (int vm_I = 0; vm_I < 100; vm_I++)
            {
                double vm_Meio = (vm_Min + vm_Max) / 2;
                if (vm_Dias.Sum(d => vm_Parcela / Math.Pow(1 + vm_Meio, d / 360)) > 1000000) vm_Min = vm_Meio; else vm_Max = vm_Meio;
            }
            // O principal de cada parcela desconta essa taxa em juros compostos; a sobra vai para a última.
            double[] vm_Principal = vm_Dias.Select(d => Math.Round(vm_Parcela / Math.Pow(1 + vm_Min, d / 360), 2)).ToArray();
            // Puts the rounding leftover on the last installment so the principals add up to
            // exactly 1,000,000.
            vm_Principal[11] += 1000000 - vm_Principal.Sum();
            // Pessoa física: 0,0082% ao dia; jurídica: 0,0041% ao dia. Ambas com 0,38% fixo.
            foreach ((char vm_TpFJ, double vm_Diaria) in new[] { ('F', 0.000082), ('J', 0.000041) })
            {
                // 3800 is the flat 0.38% on 1,000,000; each installment then adds its principal
                // times the daily rate times its days.
                double vm_Iof = 3800 + vm_Dias.Select((d, i) => vm_Principal[i] * vm_Diaria * d).Sum();

                double vm_Preco = new ClcPrice().CalcPrice(12, 0, 0, vm_TpFJ, 2, vm_Base);

                // Grosses the factor up so that the amount left after IOF still equals 1,000,000,
                // compared to 7 decimal places.
                Assert.Equal(vm_Fator * 1000000 / (1000000 - vm_Iof), vm_Preco, 7);
            }
        }

        private static CalcSelic Selic(string pTpTx = "", double pTxNet = 0, double pRedutor = 0)
        {
            // Every test shares these fixed dates and values; only the type, net rate and reducer
            // vary.
            return new CalcSelic(new DateTime(2026, 12, 1), new DateTime(2025, 1, 2), pTpTx, 0, 10, 12, pTxNet, new DateTime(2025, 7, 1), pRedutor, false);
        }

        [Fact]
        public void CalculaTaxaDesagSelic_ComCotacoesDoBanco()
        {
            CalcSelic vm_Selic = Selic();

            vm_Selic.CalculaTaxaDesagSelic(3, 30, BancoFixture.Mercado);

            Assert.Equal("TS", vm_Selic.RateType);
            Assert.Equal(8, vm_Selic.TxSelicDtBas);
            Assert.Equal(9, vm_Selic.TxSelicDtRef);
            Assert.Equal((1.10 / 1.08 * 1.09 - 1) * 100, vm_Selic.Taxa, 9);
        }

        [Fact]
        public void CalculaTaxaDesagSelic_TaxaSemCotacaoPrazosCetERedutor()
        {
            CalcSelic vm_Selic = Selic();
            vm_Selic.CalculaTaxaDesagSelic(3, 30, "SEM_COTACAO");
            Assert.Equal("TC", vm_Selic.RateType);
            Assert.Equal(10, vm_Selic.Taxa, 9);
            // Taxa líquida mensal capitalizada em 12 meses, abaixo da taxa da operação.
            vm_Selic = Selic("", 0.5);
            vm_Selic.CalculaTaxaDesagSelic(3, 30, "SEM_COTACAO");
            Assert.Equal("TN", vm_Selic.RateType);
            Assert.Equal((Math.Pow(1.005, 12) - 1) * 100, vm_Selic.Taxa, 9);
            // Prazo a decorrer curto: sem consulta.
            vm_Selic = Selic("C", 0, 10);
            vm_Selic.CalculaTaxaDesagSelic(100, 30, BancoFixture.Mercado);
            Assert.Equal("TC", vm_Selic.RateType);
            // A reducer of 10 cuts the rate of 12 by 10%, giving 10.8.
            Assert.Equal(12 * 0.9, vm_Selic.Taxa, 9);
            vm_Selic = Selic("C", 0, 10);
            vm_Selic.CalculaTaxaDesagSelic(3, 30, BancoFixture.Mercado);
            Assert.Equal((1.12 / 1.08 * 1.09 - 1) * 100 * 0.9, vm_Selic.Taxa, 9);
        }
    }
}
