/*
 * Tests the full loan calculation in CalcOper: due dates, installment amounts, expenses, IOF and
 * the resulting rates. NovaOperacao builds the common loan, and each test changes only the
 * installment or principal rule it needs before calling Calcular or CalcVcto. Most checks compare
 * the result with an independent present value: ValorPresente discounts each installment by
 * calendar days over 30, and other tests discount by period number or by counted business days.
 * One test changes the static client setting and restores it in a finally block.
 */
using System;
using System.Linq;
using TELVOVIO.Util;
using Xunit;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class OperacaoTests
    {
        /// <summary>
        /// Empréstimo pedido em 10/03/2025 de 10.000,00 a 2% a.m. composto, com o IOF financiado e
        /// a meta no valor da operação.
        /// </summary>
        public static CalcOper NovaOperacao(int pParcelas, ClParcela pTpClcParc)
        {
            // Public so DespesaTests can reuse the same operation with its own expenses.
            CalcOper vm_Oper = new CalcOper();
            vm_Oper.DtBase = new DateTime(2025, 3, 10);
            vm_Oper.InstallmentCount = pParcelas;
            vm_Oper.RequestedAmount = 10000;
            vm_Oper.TxJurosCL = 2;
            vm_Oper.InterestType.TpSC = InterestSystemKind.C_Composto;
            vm_Oper.InterestType.FmJuros = ClFmJuros.C_PorDentro;
            vm_Oper.TpCalculo.TpMeta = ClVlrMeta.C_MtPrincipalOP;
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
            vm_Oper.TpCalculo.TpClcParc = pTpClcParc;
            vm_Oper.TpCalculo.TpVlrPr = ClTpValor.C_PrincipalOp;
            return vm_Oper;
        }

        /// <summary>
        /// Reference present value outside the code under test: each installment is discounted by
        /// days from the base date divided by 30, linearly for simple interest and by a power for
        /// compound.
        /// </summary>
        private static double ValorPresente(CalcOper pOper, double pTaxaMes)
        {
            double vm_Pv = 0;
            // Only the first InstallmentCount entries are read, so any extra slots in the arrays
            // are ignored.
            for (int vm_I = 0; vm_I < pOper.InstallmentCount; vm_I++)
            {
                double vm_Meses = (pOper.DueDates[vm_I] - pOper.DtBase).TotalDays / 30;
                vm_Pv += pOper.InstallmentAmounts[vm_I] / (pOper.InterestType.TpSC == InterestSystemKind.C_Simples
                    ? 1 + pTaxaMes / 100 * vm_Meses : Math.Pow(1 + pTaxaMes / 100, vm_Meses));
            }
            return vm_Pv;
        }

        [Fact]
        public void Calcular_EmprestimoComIofETacFinanciados()
        {
            CalcOper vm_Oper = NovaOperacao(12, ClParcela.TxFixa_ClcIRR);
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(150, new RegraPoliticaDespesa()));

            vm_Oper.Calcular();

            // Monthly dates start one month after 10/03 and end on 10/03/2026 for 12 installments.
            Assert.Equal(new DateTime(2025, 4, 10), vm_Oper.DueDates[0]);
            Assert.Equal(new DateTime(2026, 3, 10), vm_Oper.DueDates[11]);
            Assert.All(vm_Oper.InstallmentAmounts, p => Assert.Equal(vm_Oper.InstallmentAmounts[0], p));
            // As parcelas descontadas à taxa apurada dão o valor da operação.
            Assert.Equal(2, vm_Oper.TxJurosAP, 3);
            Assert.Equal(vm_Oper.OptionAmount, ValorPresente(vm_Oper, vm_Oper.TxJurosAP), 1);
            // IOF: 0,38% sobre o pedido mais 0,0082% ao dia sobre o principal de cada parcela.
            double vm_Iof = 0.0038 * vm_Oper.RequestedAmount;
            for (int vm_I = 0; vm_I < 12; vm_I++)
            {
                // Each installment splits into principal and interest, and those principal parts
                // are what the IOF is charged on per day.
                Assert.Equal(vm_Oper.InstallmentAmounts[vm_I], vm_Oper.VtVlrPrincParc[vm_I] + vm_Oper.InterestInstallmentAmounts[vm_I], 2);
                vm_Iof += vm_Oper.VtVlrPrincParc[vm_I] * 0.000082 * (vm_Oper.DueDates[vm_I] - vm_Oper.DtBase).TotalDays;
            }
            Assert.Equal(vm_Iof, vm_Oper.Ioc.ValorCalculado, 1);
            Assert.Equal(vm_Oper.OptionAmount, vm_Oper.VtVlrPrincParc.Sum(), 2);
            // IOF and TAC are financed, so they are added to the 10.000 requested while the net
            // amount stays 10.000.
            Assert.Equal(10000 + vm_Oper.Ioc.ValorCalculado + 150, vm_Oper.OptionAmount, 2);
            Assert.Equal(10000, vm_Oper.NetAmount, 2);
            // O CET desconta as parcelas pelo valor líquido: maior que a taxa.
            Assert.True(vm_Oper.TxJurosCET > vm_Oper.TxJurosAP);
            Assert.Equal(vm_Oper.InstallmentAmounts.Sum(), vm_Oper.VlrBruto, 2);
        }

        [Fact]
        public void Calcular_PercBrutoComPesosIguaisDaAParcelaNivelada()
        {
            CalcOper vm_Nivelada = NovaOperacao(6, ClParcela.TxFixa_ClcIRR);
            vm_Nivelada.Calcular();
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.PercBruto);
            // Equal weights spread the gross evenly, so the result must match the level
            // installment of the first operation.
            vm_Oper.VtPerc = new double[] { 1, 1, 1, 1, 1, 1 };

            vm_Oper.Calcular();

            // With six installments the operation is 10.000 plus 125,48 of IOF, and each
            // installment is 1.810,20.
            Assert.Equal(10125.48, vm_Nivelada.OptionAmount, 2);
            Assert.All(vm_Nivelada.InstallmentAmounts, p => Assert.Equal(1810.20, p, 2));
            Assert.Equal(vm_Nivelada.OptionAmount, vm_Oper.OptionAmount, 2);
            Assert.All(vm_Oper.InstallmentAmounts, p => Assert.Equal(1810.20, p, 2));
        }

        [Fact]
        public void CalcVcto_RepactuacaoJuntaDatasDeJurosEDePrincipal()
        {
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.TxFixa_ClcIRR);
            // Interest-only installments run from Dt1Vcto until Dt1VctoA, where principal starts.
            vm_Oper.ParamVcto.TpVctos = RegParamVcto.ClVcto.C_VctoRepa;
            vm_Oper.Dt1Vcto = new DateTime(2025, 4, 10);
            vm_Oper.ParamVcto.Dt1VctoA = new DateTime(2025, 6, 10);

            vm_Oper.CalcVcto();

            // Both date lists join into six monthly dates from April to September, with the first
            // two of type Interest.
            Assert.Equal(new[] { 4, 5, 6, 7, 8, 9 }.Select(m => new DateTime(2025, m, 10)), vm_Oper.DueDates);
            Assert.Equal(new[] { ClTpParc.Interest, ClTpParc.Interest, ClTpParc.PrincipalWithInterest, ClTpParc.PrincipalWithInterest,
                ClTpParc.PrincipalWithInterest, ClTpParc.PrincipalWithInterest }, vm_Oper.TpCalculo.TpParc);
        }

        [Fact]
        public void Calcular_MetaNoLiberadoDescontaAsDespesasFinanciadas()
        {
            CalcOper vm_Oper = NovaOperacao(12, ClParcela.TxFixa_ClcIRR);
            // With the target on the released value, the operation amount 10.000 is fixed and the
            // requested amount is solved from it.
            vm_Oper.RequestedAmount = 0;
            vm_Oper.OptionAmount = 10000;
            vm_Oper.TpCalculo.TpMeta = ClVlrMeta.C_MtLibereadoOP;
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_ProprioPricipal;
            vm_Oper.TpCalculo.TpClcLib = ClLiberado.C_PrincipalMenosDespesaEmbutir;
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(150));

            vm_Oper.Calcular();

            Assert.Equal(10000, vm_Oper.OptionAmount, 2);
            // Requested = 10.000 − IOF − 150, because the financed expenses come out of the
            // operation amount.
            Assert.Equal(10000 - vm_Oper.Ioc.ValorCalculado - 150, vm_Oper.RequestedAmount, 2);
            Assert.Equal(10000, ValorPresente(vm_Oper, vm_Oper.TxJurosAP), 1);
        }

        [Fact]
        public void Calcular_ValorDaOperacaoPeloValorPresenteDasParcelas()
        {
            // Base 360: as parcelas informadas descontadas a 2% ao mês pelos dias corridos.
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.ProprioVtParc);
            // The installments are given and the operation amount is their value at 2% by calendar
            // days.
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_IRRBase360;
            for (int vm_I = 0; vm_I < 6; vm_I++)
                vm_Oper.InstallmentAmounts[vm_I] = 1000;
            vm_Oper.Calcular();
            Assert.Equal(Math.Round(ValorPresente(vm_Oper, 2), 2), vm_Oper.OptionAmount, 2);

            // Como o Excel: 1.000 × (1 − 1,02^−6) / 0,02.
            vm_Oper = NovaOperacao(6, ClParcela.ProprioVlrPar);
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_PVExcel;
            vm_Oper.VlrParc = 1000;
            vm_Oper.Calcular();
            // 1,02^6 ≈ 1,126162, so 1.000 × (1 − 0,887971)/0,02 ≈ 5.601,43, counting periods and
            // not days.
            Assert.Equal(5601.43, vm_Oper.OptionAmount, 2);
            Assert.All(vm_Oper.InstallmentAmounts, p => Assert.Equal(1000, p));
        }

        [Fact]
        public void Calcular_PrincipalNoFinalEParcelaVRG()
        {
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.PrincipalFinal);
            vm_Oper.Calcular();
            DateTime vm_Anterior = vm_Oper.DtBase;
            for (int vm_I = 0; vm_I < 6; vm_I++)
            {
                // Each period's interest is the full operation amount grown at 2% over its
                // days/30, rounded to cents; the last installment also repays the principal.
                double vm_Juros = Math.Round(vm_Oper.OptionAmount * (Math.Pow(1.02, (vm_Oper.DueDates[vm_I] - vm_Anterior).Days / 30.0) - 1), 2);
                Assert.Equal(vm_Juros + (vm_I == 5 ? vm_Oper.OptionAmount : 0), vm_Oper.InstallmentAmounts[vm_I], 2);
                vm_Anterior = vm_Oper.DueDates[vm_I];
            }

            // Parcela do Excel com o VRG de 2.000 somado à última: descontadas por período dão a operação.
            vm_Oper = NovaOperacao(6, ClParcela.ParcelaVRGFinal);
            vm_Oper.VlrVRGFinal = 2000;
            vm_Oper.Calcular();
            double vm_Pv = 0;
            for (int vm_I = 0; vm_I < 6; vm_I++)
                vm_Pv += vm_Oper.InstallmentAmounts[vm_I] / Math.Pow(1.02, vm_I + 1);
            Assert.Equal(vm_Oper.VlrParc + 2000, vm_Oper.InstallmentAmounts[5], 2);
            Assert.Equal(vm_Oper.OptionAmount, vm_Pv, 1);
        }

        [Fact]
        public void Calcular_FluxoVariavelMantemAsParcelasInformadas()
        {
            CalcOper vm_Oper = NovaOperacao(4, ClParcela.FluxoVarSEmb);
            // A nonzero installment is kept, and index 2 is marked as typed, so its zero is kept
            // too; indices 0 and 3 are calculated equal.
            vm_Oper.InstallmentAmounts[1] = 500;
            vm_Oper.VtTipoParc[2] = TipoCalcParcela.Digitado;

            vm_Oper.Calcular();

            Assert.Equal(500, vm_Oper.InstallmentAmounts[1]);
            Assert.Equal(0, vm_Oper.InstallmentAmounts[2]);
            Assert.Equal(vm_Oper.InstallmentAmounts[0], vm_Oper.InstallmentAmounts[3], 2);
            Assert.Equal(vm_Oper.OptionAmount, ValorPresente(vm_Oper, 2), 1);

            // Em juros simples, a sobra se divide só pelas parcelas a calcular.
            vm_Oper = NovaOperacao(5, ClParcela.FluxoVarSEmb);
            vm_Oper.RequestedAmount = 6000;
            vm_Oper.InterestType.TpSC = InterestSystemKind.C_Simples;
            // With simple interest the present value is checked only within 0,05.
            vm_Oper.InstallmentAmounts[2] = 1500;

            vm_Oper.Calcular();

            Assert.Equal(1500, vm_Oper.InstallmentAmounts[2]);
            Assert.Equal(vm_Oper.InstallmentAmounts[0], vm_Oper.InstallmentAmounts[4], 2);
            Assert.Equal(vm_Oper.OptionAmount, ValorPresente(vm_Oper, 2), 0.05);
            Assert.Equal(2, vm_Oper.TxJurosAP, 2);
        }

        [Fact]
        public void Calcular_Base252DescontaPorDiasUteis()
        {
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.TxFixa_ClcIRR);
            vm_Oper.TpCalculo.BaseClcJr = ClBaseClcJr.C_252;

            vm_Oper.Calcular();

            // A taxa vale por 252 dias úteis: dias de semana menos o feriado nacional de 18/04.
            double vm_Pv = 0;
            foreach (DateTime vm_Vcto in vm_Oper.DueDates)
            {
                // Business days between the base date and each due date, counting weekdays and
                // excluding only the national holiday; each installment is discounted at 2% for
                // every 252 of them.
                int vm_Du = Enumerable.Range(1, (vm_Vcto - vm_Oper.DtBase).Days).Select(d => vm_Oper.DtBase.AddDays(d))
                    .Count(d => d.DayOfWeek != DayOfWeek.Saturday && d.DayOfWeek != DayOfWeek.Sunday && d != BancoFixture.FeriadoNacional);
                vm_Pv += vm_Oper.InstallmentAmounts[0] / Math.Pow(1.02, vm_Du / 252.0);
            }
            Assert.Equal(vm_Oper.OptionAmount, vm_Pv, 1);
            Assert.Equal(2, vm_Oper.TxJurosAP, 2);
        }

        [Fact]
        public void Calcular_TaxaSemConvergenciaDaErro105()
        {
            CalcOper vm_Oper = NovaOperacao(2, ClParcela.ProprioVtParc);
            vm_Oper.InterestType.TpSC = InterestSystemKind.C_Simples;
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_IgualLiberado;
            vm_Oper.Ioc.IocType = IocKind.IocIsento;
            vm_Oper.InstallmentAmounts[0] = 3000;
            // A 3.000 then −2.500 flow with simple interest and no IOF leaves the rate search
            // unable to converge, so the calculation raises JDErro 105.
            vm_Oper.InstallmentAmounts[1] = -2500;

            Assert.Equal(105, Assert.Throws<JDErro>(() => vm_Oper.Calcular()).Codigo);
        }

        [Fact]
        public void Calcular_InstalacaoSolvoVioTemLiquidoIgualAoLiberado()
        {
            CalcOper vm_Oper = NovaOperacao(6, ClParcela.TxFixa_ClcIRR);
            Despesa vm_Avista = new Despesa(vm_Oper, Debita.Sim, Financia.A_VISTA);
            vm_Avista.addCalcDesp(new CalcValorFixo(80));
            vm_Oper.Despesa.Add(vm_Avista);
            // The client setting is static, so it is put back in finally; otherwise it would carry
            // over to later tests.
            TELVOVIO.Clientes.Sigla.Cliente = TELVOVIO.Clientes.Sigla.Clientes.SolvoVio;
            try
            {
                vm_Oper.Calcular();
            }
            finally
            {
                TELVOVIO.Clientes.Sigla.Cliente = TELVOVIO.Clientes.Sigla.Clientes.Padrao;
            }

            // With this client the net amount equals the requested amount even with an 80 upfront
            // expense, unlike DespesaTests where it drops by 80.
            Assert.Equal(vm_Oper.RequestedAmount, vm_Oper.NetAmount, 2);
        }
    }
}
