/*
 * Checks CalcUtil: the present value of a Price installment, how L_PrinsParc splits installments
 * into principal for each combination of principal and installment kind, day counting on base 252,
 * and the component lookup of RecuperaValorCalc. Principais uses the base date, two due dates 30
 * and 60 days out, a rate of 2 and compound interest unless another Juros is given.
 */
using System;
using TELVOVIO.Util;
using Xunit;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class CalcUtilTests
    {
        private static readonly DateTime Base = new DateTime(2025, 1, 1);
        private static readonly DateTime[] Vctos = { Base.AddDays(30), Base.AddDays(60) };
        private static readonly Juros Composto = new Juros { TpSC = InterestSystemKind.C_Composto, FmJuros = ClFmJuros.C_PorDentro };

        private static double[] Principais(ClPrincParc pTipo, ClParcela pParcela, double pOper, double[] pParcelas, Juros pJuros = null)
        {
            double[] vm_Principal;
            CalcUtil.L_PrinsParc(pTipo, pParcela, pOper, pParcelas.Length, Base, pParcelas, pJuros ?? Composto, 2, Vctos, out vm_Principal);
            return vm_Principal;
        }

        [Fact]
        public void CalcularValorPresente_ParcelaPrice()
        {
            // 945.60 is the Price installment of 10,000 at 2% over 12, rounded up from 945.596.
            // Its present value is therefore slightly above 10,000.
            Assert.Equal(10000.04, CalcUtil.CalcularValorPresente(2, 12, 945.60), 2);
        }

        [Fact]
        public void L_PrinsParc_CadaForma()
        {
            double[] vm_Parcelas = { 510, 520.20 };
            // Amortização: cada parcela descontada à data base; a sobra de centavos vai para a última.
            Assert.Equal(new[] { 500, 500.01 }, Principais(ClPrincParc.Amortizacao, ClParcela.TxFixa_ClcIRR, 1000.01, vm_Parcelas));
            // Juros simples por fora: parcela × (2 − fator).
            Juros vm_PorFora = new Juros { TpSC = InterestSystemKind.C_Simples, FmJuros = ClFmJuros.C_PorFora };
            // Simple interest for one period gives a factor of 1.02, and 510 × (2 − 1.02) =
            // 499.80.
            Assert.Equal(499.80, Principais(ClPrincParc.Amortizacao, ClParcela.TxFixa_ClcIRR, 1000, vm_Parcelas, vm_PorFora)[0], 2);
            // With PrincipalFinal, all of the principal falls on the last installment.
            Assert.Equal(new double[] { 0, 1000 }, Principais(ClPrincParc.SaldoDevedor, ClParcela.PrincipalFinal, 1000, vm_Parcelas));
            // VRG: juros de um período sobre o saldo (20 e 18,40).
            Assert.Equal(new[] { 80, 981.60 }, Principais(ClPrincParc.SaldoDevedor, ClParcela.ParcelaVRGFinal, 1000, new double[] { 100, 1000 }));
            // Saldo devedor: juros de 20 maiores que a parcela de 10 ficam para a seguinte; incluindo
            // os juros da carência o principal fica negativo.
            Assert.Equal(new double[] { 0, 1000 }, Principais(ClPrincParc.SaldoDevedor, ClParcela.ProprioVtParc, 1000, new double[] { 10, 1030 }));
            // 10 − 20 = −10 of principal in the first installment, which leaves 1,010 for the
            // last.
            Assert.Equal(new double[] { -10, 1010 }, Principais(ClPrincParc.SldDevInclJrCar, ClParcela.ProprioVtParc, 1000, new double[] { 10, 1030 }));
        }

        [Fact]
        public void L_PrinsParc_Base252ContaDiasUteis()
        {
            // De quinta 17/04 a terça 22/04/2025 são dois dias úteis nacionais e cinco corridos, a 1% ao dia.
            DateTime vm_Quinta = new DateTime(2025, 4, 17);
            DateTime[] vm_Vctos = { new DateTime(2025, 4, 22), new DateTime(2025, 4, 23) };
            // A daily period at a rate of 1 makes every counted day one period at 1%.
            Juros vm_Juros = new Juros { TpSC = InterestSystemKind.C_Composto, FmJuros = ClFmJuros.C_PorDentro, TpPer = ClPerJr.C_JrDiario };
            double[] vm_Principal;

            CalcUtil.L_PrinsParc(ClPrincParc.SaldoDevedor, ClParcela.ProprioVtParc, 1000, 2, vm_Quinta, new double[] { 500, 600 }, vm_Juros, 1, vm_Vctos, out vm_Principal, ClBaseClcJr.C_252);
            // Base 252 counts two business days: 1,000 × (1.01² − 1) = 20.10 of interest.
            Assert.Equal(500 - 20.10, vm_Principal[0], 2);
            CalcUtil.L_PrinsParc(ClPrincParc.SaldoDevedor, ClParcela.ProprioVtParc, 1000, 2, vm_Quinta, new double[] { 500, 600 }, vm_Juros, 1, vm_Vctos, out vm_Principal);
            // Without base 252 the five calendar days count: 1,000 × (1.01^5 − 1) = 51.01.
            Assert.Equal(500 - 51.01, vm_Principal[0], 2);
        }

        [Fact]
        public void RecuperaValorCalc_ComponenteDaOperacao()
        {
            CalcOper vm_Oper = new CalcOper { RequestedAmount = 1000, OptionAmount = 1200, VlrBruto = 1500, VlrParc = 125, InstallmentCount = 12 };
            // The TAC is a fixed 50, which the TacFee component returns.
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(50));

            Assert.Equal(1200, CalcUtil.RecuperaValorCalc(CalcUtil.ComponentesCalc.Option, vm_Oper));
            Assert.Equal(125, CalcUtil.RecuperaValorCalc(CalcUtil.ComponentesCalc.InstallmentValue, vm_Oper));
            Assert.Equal(12, CalcUtil.RecuperaValorCalc(CalcUtil.ComponentesCalc.InstallmentCount, vm_Oper));
            Assert.Equal(1500, CalcUtil.RecuperaValorCalc(CalcUtil.ComponentesCalc.VlrBruto, vm_Oper));
            Assert.Equal(50, CalcUtil.RecuperaValorCalc(CalcUtil.ComponentesCalc.TacFee, vm_Oper));
            // A value outside the enum falls back to RequestedAmount, 1,000.
            Assert.Equal(1000, CalcUtil.RecuperaValorCalc((CalcUtil.ComponentesCalc)99, vm_Oper));
        }
    }
}
