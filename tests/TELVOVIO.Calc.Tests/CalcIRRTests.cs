/*
 * Checks ComputeIrr in three modes, chosen by which input is zero. A rate of 0 solves for the
 * rate, a principal of 0 returns the present value, and zero installments returns the installment.
 * Irr fixes the base date, a 30-day period, calendar days and an empty praça. The business-day
 * test and the error test call ComputeIrr directly.
 */
using System;
using System.Linq;
using TELVOVIO.Util;
using Xunit;
using static TELVOVIO.Calc.CalcIRR;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class CalcIRRTests
    {
        private static readonly DateTime Base = new DateTime(2025, 1, 1);
        // 12 parcelas a cada 30 dias; a parcela Price de 1.000 a 2% por período.
        private static readonly DateTime[] Vctos = Enumerable.Range(1, 12).Select(k => Base.AddDays(30 * k)).ToArray();
        /// <summary>
        /// 1.02^−12 ≈ 0.78849, so the installment is 20 / 0.21151 ≈ 94.56.
        /// </summary>
        private static readonly double Parcela = 1000 * 0.02 / (1 - Math.Pow(1.02, -12));

        private static double Irr(InterestSystemKind pSistema, double pPrincipal, double[] pParcelas, DateTime[] pVctos, double pTaxa, ClFmJuros pForma = ClFmJuros.C_PorDentro)
        {
            return ComputeIrr(pSistema, pForma, pPrincipal, Base, pParcelas, pVctos, pTaxa, 30, DayCountConvention.CalendarDays, string.Empty);
        }

        [Fact]
        public void ComputeIrr_CompostaTaxaParcelaEValorPresente()
        {
            double[] vm_Parcelas = Enumerable.Repeat(Parcela, 12).ToArray();

            // With a rate of 0 the rate is solved, and it comes back as 2 in percent.
            Assert.Equal(2, Irr(InterestSystemKind.C_Composto, 1000, vm_Parcelas, Vctos, 0), 4);
            // With every installment 0 and a rate of 2, the Price installment is returned.
            Assert.Equal(Parcela, Irr(InterestSystemKind.C_Composto, 1000, new double[12], Vctos, 2), 3);
            // With a principal of 0, the present value of the installments at 2% is returned:
            // 1,000.
            Assert.Equal(1000, Irr(InterestSystemKind.C_Composto, 0, vm_Parcelas, Vctos, 2), 6);
            // Com parcela informada e taxa dada não há o que resolver.
            Assert.Equal(0, Irr(InterestSystemKind.C_Composto, 1000, vm_Parcelas, Vctos, 2));
        }

        [Fact]
        public void ComputeIrr_Simples()
        {
            DateTime[] vm_Vctos = { Base.AddDays(30), Base.AddDays(60) };
            DateTime[] vm_Vcto = { Base.AddDays(30) };

            // 1,000 repaid by 1,100 after one 30-day period gives 10% simple.
            Assert.Equal(10, Irr(InterestSystemKind.C_Simples, 1000, new double[] { 1100 }, vm_Vcto, 0), 4);
            // 1.000 / (1/1,1 + 1/1,2)
            Assert.Equal(573.91, Irr(InterestSystemKind.C_Simples, 1000, new double[2], vm_Vctos, 10), 2);
            // 1,100 / (1 + 0.10) = 1,000.
            Assert.Equal(1000, Irr(InterestSystemKind.C_Simples, 0, new double[] { 1100 }, vm_Vcto, 10), 6);
            // Juros por fora: 1.100 × (2 − 1,1)
            Assert.Equal(990, Irr(InterestSystemKind.C_Simples, 0, new double[] { 1100 }, vm_Vcto, 10, ClFmJuros.C_PorFora), 6);
        }

        [Fact]
        public void ComputeIrr_DiasUteisDaPraca()
        {
            DateTime vm_Quinta = new DateTime(2025, 4, 17);
            DateTime[] vm_Vcto = { new DateTime(2025, 4, 22) };
            double[] vm_Parcela = { 1010 };

            // Um dia útil na praça 35; cinco dias corridos.
            Assert.Equal(1, ComputeIrr(InterestSystemKind.C_Composto, ClFmJuros.C_PorDentro, 1000, vm_Quinta, vm_Parcela, vm_Vcto, 0, 1,
                DayCountConvention.BusinessDays, BancoFixture.PracaLocal), 6);
            // Counting calendar days, the same 1% is spread over five one-day periods: 1.01^0.2 −
            // 1.
            Assert.Equal((Math.Pow(1.01, 0.2) - 1) * 100, ComputeIrr(InterestSystemKind.C_Composto, ClFmJuros.C_PorDentro, 1000, vm_Quinta, vm_Parcela, vm_Vcto, 0, 1,
                DayCountConvention.CalendarDays, BancoFixture.PracaLocal), 6);
        }

        [Fact]
        public void ComputeIrr_SemConvergenciaDaErro105()
        {
            DateTime[] vm_Vctos = { Base.AddDays(30), Base.AddDays(60) };

            // A principal of 1,000 against installments of 3,000 and −2,500 is expected to end in
            // JDErro 105.
            JDErro vm_Erro = Assert.Throws<JDErro>(() => Irr(InterestSystemKind.C_Simples, 1000, new double[] { 3000, -2500 }, vm_Vctos, 0));

            Assert.Equal(105, vm_Erro.Codigo);
        }
    }
}
