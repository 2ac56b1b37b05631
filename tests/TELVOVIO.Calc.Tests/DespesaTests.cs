/*
 * Tests the expense calculators: each turns an operation value and a rate into one expense amount
 * through a Despesa. Dados builds an operation whose amounts are already filled in, so every
 * calculator has a known base without running the full operation calculation. Calcular wraps one
 * calculator in a new upfront Despesa, runs it and returns its value. The first test instead runs
 * CalcOper.Calcular to show how financed and upfront expenses feed the operation and net amounts.
 * Policy rules then add fixed values, limit ranges and minimums or maximums on top of the
 * calculated amount.
 */
using System;
using TELVOVIO.Util;
using Xunit;
using static TELVOVIO.Calc.CalcUtil;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class DespesaTests
    {
        /// <summary>
        /// Dados já calculados: pedido 1.000, operação 1.200, bruto 1.500, 10 parcelas de 10/01 a
        /// 10/07/2025 (181 dias, 5 meses cheios) e TAC de 50.
        /// </summary>
        private static CalcOper Dados()
        {
            CalcOper vm_Oper = new CalcOper();
            vm_Oper.InstallmentCount = 10;
            vm_Oper.DtBase = new DateTime(2025, 1, 10);
            // Only the last due date is set; the term-based calculators read it to get the 181
            // days.
            vm_Oper.DueDates[9] = new DateTime(2025, 7, 10);
            vm_Oper.RequestedAmount = 1000;
            vm_Oper.OptionAmount = 1200;
            vm_Oper.VlrBruto = 1500;
            // The net amount is the base that CPMF falls back to when no base is given.
            vm_Oper.NetAmount = 900;
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(50));
            // TAC is calculated here so that calculators adding it to the released amount see 50
            // and not zero.
            vm_Oper.TacFee.Calcular();
            return vm_Oper;
        }

        /// <summary>
        /// The cast picks the addCalcDesp overload that takes a policy calculator; C# resolves
        /// overloads on the static type, so passing pCalc as ICalcDespesa alone would reach the
        /// other overload.
        /// </summary>
        private static double Calcular(CalcOper pOper, ICalcDespesa pCalc, Financia pFinancia = Financia.A_VISTA)
        {
            Despesa vm_Desp = new Despesa(pOper, Debita.Sim, pFinancia);
            if (pCalc is ICalcDespesaPolitica)
                vm_Desp.addCalcDesp((ICalcDespesaPolitica)pCalc);
            else
                vm_Desp.addCalcDesp(pCalc);
            vm_Desp.Calcular();
            return vm_Desp.ValorCalculado;
        }

        [Fact]
        public void Calcular_DespesasFinanciadasEntramPorDentroNoValorDaOperacao()
        {
            // Twelve-installment loan from OperacaoTests with a financed TAC of 150 and a 3%
            // insurance on the released value.
            CalcOper vm_Oper = OperacaoTests.NovaOperacao(12, ClParcela.TxFixa_ClcIRR);
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(150, new RegraPoliticaDespesa()));
            vm_Oper.Seguro.addCalcDesp(new CalcPercFaixaVlrLibOP(vm_Oper, 3, 0, 50000));
            Despesa vm_Registro = new Despesa(vm_Oper, Debita.Sim, Financia.A_VISTA);
            vm_Registro.addCalcDesp(new CalcValorFixo(80));
            // This 80 expense is upfront, so it must stay out of the operation amount and only
            // reduce the net amount.
            vm_Oper.Despesa.Add(vm_Registro);

            vm_Oper.Calcular();

            // 3% financiados sobre 10.000: 10.000 × 3/97.
            Assert.Equal(309.28, vm_Oper.Seguro.ValorCalculado, 2);
            Assert.Equal(80, vm_Oper.Despesa.ValorTotalDespesa, 2);
            // A despesa à vista não entra no financiado, mas sai do líquido.
            Assert.Equal(10000 + vm_Oper.Ioc.ValorCalculado + 150 + 309.28, vm_Oper.OptionAmount, 2);
            Assert.Equal(10000 - 80, vm_Oper.NetAmount, 2);
        }

        [Fact]
        public void Calcular_CadaComponenteSobreASuaBase()
        {
            // Insurance, expenses 3 and 4 and CPMF are calculated first so the calculators based
            // on them find 200, 300, 400 and 3.80.
            CalcOper vm_Oper = Dados();
            RegraPoliticaDespesa vm_Regra = new RegraPoliticaDespesa();
            vm_Oper.Seguro.addCalcDesp(new CalcValorFixo(200));
            vm_Oper.Despesa3.addCalcDesp(new CalcValorFixo(300));
            vm_Oper.Despesa4.addCalcDesp(new CalcValorFixo(400));
            vm_Oper.Cpmf.BaseAmount = 1000;
            vm_Oper.Cpmf.ValorPercent = 0.38;
            foreach (IDespesa vm_Desp in new[] { vm_Oper.Seguro, vm_Oper.Despesa3, vm_Oper.Despesa4, vm_Oper.Cpmf })
                vm_Desp.Calcular();

            Assert.Equal(3.80, vm_Oper.Cpmf.ValorCalculado, 2);
            // 2% of the gross 1.500 is 30.
            Assert.Equal(30.00, Calcular(vm_Oper, new CalcTxVlrBrtOP(vm_Oper, 2, vm_Regra)), 2);
            Assert.Equal(27.15, Calcular(vm_Oper, new CalcTxVlrBrtxPrazo(vm_Oper, 0.01, vm_Regra)), 2);   // 1.500 × 181 dias
            Assert.Equal(52.50, Calcular(vm_Oper, new CalcTxVlrFinxMeses(1)), 2);                    // 1.050 × 5 meses
            Assert.Equal(21.00, Calcular(vm_Oper, new CalcTxVlrLibOpTac(vm_Oper, 2)), 2);            // 1.000 + TAC
            Assert.Equal(30.00, Calcular(vm_Oper, new CalcTxVlrJurosOp(vm_Oper, 10)), 2);            // juros: 1.500 − 1.200
            // The released value is 1.000, so 3% gives 30; the three lines after it take 3% of
            // 200, 2% of 300 and 1% of 400, and CPMF takes 10% of 3,80.
            Assert.Equal(30.00, Calcular(vm_Oper, new CalcTxVlrLibOP(vm_Oper, 3, vm_Regra)), 2);
            Assert.Equal(6.00, Calcular(vm_Oper, new CalcTxVlrSeguro(vm_Oper, 3)), 2);
            Assert.Equal(6.00, Calcular(vm_Oper, new CalcTxVlrDesp3(vm_Oper, 2)), 2);
            Assert.Equal(4.00, Calcular(vm_Oper, new CalcTxVlrDesp4(vm_Oper, 1)), 2);
            Assert.Equal(0.38, Calcular(vm_Oper, new CpmfRateExpense(vm_Oper, 10)), 2);
            // Sobre a operação menos as despesas (1.200 − 50 − 200 − 300 − 400 − 3,80), por dentro.
            Assert.Equal(Matemati.L_Round(246.20 * 2 / 98, 2), Calcular(vm_Oper, new CalcTxVlrOpczMenosDesp(vm_Oper, 2)), 2);
            // Financed, the rate is grossed up so it is 2% of the total: 1.200 × 2/98 = 24,49;
            // upfront it is 1.200 × 2% = 24.
            Assert.Equal(24.49, Calcular(vm_Oper, new CalcTxVlrPrincipalOP(vm_Oper, 2), Financia.Sim), 2);   // 1.200 × 2/98
            Assert.Equal(24.00, Calcular(vm_Oper, new CalcTxVlrPrincipalOP(vm_Oper, 2)), 2);
            // Faixas inclusivas.
            Assert.Equal(20.00, Calcular(vm_Oper, new CalcPercFaixaVlrLibOP(vm_Oper, 2, 500, 1000)), 2);
            Assert.Equal(0, Calcular(vm_Oper, new CalcPercFaixaVlrBrtOP(vm_Oper, 2, 0, 1499.99)), 2);
            Assert.Equal(24.00, Calcular(vm_Oper, new CalcPercFaixaVlrPrincipalOP(vm_Oper, 2, 1200, 2000)), 2);
            // Por parcela: base vezes as 10 parcelas.
            Assert.Equal(10.50, Calcular(vm_Oper, new FinancedInstallmentRateExpense(vm_Oper, 0.1, vm_Regra)), 2);
            Assert.Equal(15.00, Calcular(vm_Oper, new GrossValueInstallmentRateExpense(vm_Oper, 0.1, vm_Regra)), 2);
            Assert.Equal(12.00, Calcular(vm_Oper, new OptionValueInstallmentRateExpense(vm_Oper, 0.1, vm_Regra)), 2);
            Assert.Equal(10.00, Calcular(vm_Oper, new ReleasedValueInstallmentRateExpense(vm_Oper, 0.1, vm_Regra)), 2);
            // Fixed amounts multiply by a given count (12,5 × 3) or by the installment count (2,5
            // × 10).
            Assert.Equal(37.50, Calcular(vm_Oper, new FixedValueTimesFixedCount(12.5, 3, vm_Regra)), 2);
            Assert.Equal(25.00, Calcular(vm_Oper, new FixedValueTimesInstallments(vm_Oper, 2.5, vm_Regra)), 2);
            Assert.Equal(24.00, Calcular(vm_Oper, new CalcValorPercentualSobre(2, ComponentesCalc.Option, vm_Regra)), 2);
            // 2% of 1.200 is 24, capped at 20.
            Assert.Equal(20.00, Calcular(vm_Oper, new CalcValorPercentualSobreMaximoDe(2, ComponentesCalc.Option, vm_Regra, 20)), 2);
            // The limit is checked on the requested value 1.000: inside 1.000 to 2.000 it gives
            // 24, and a lower bound of 1.000,01 gives 0.
            Assert.Equal(24.00, Calcular(vm_Oper, new CalcValorPercentualSobreLimitadoA(2, ComponentesCalc.Option, ComponentesCalc.RequestedValue, 1000, 2000, vm_Regra)), 2);
            Assert.Equal(0, Calcular(vm_Oper, new CalcValorPercentualSobreLimitadoA(2, ComponentesCalc.Option, ComponentesCalc.RequestedValue, 1000.01, 2000, vm_Regra)), 2);
            // The gross 1.500 on the upper bound keeps the fixed 100; outside 0 to 1.000 it gives
            // 0.
            Assert.Equal(100, Calcular(vm_Oper, new CalcValorFixoLimitadoA(100, ComponentesCalc.VlrBruto, 1000, 1500, vm_Regra)), 2);
            Assert.Equal(0, Calcular(vm_Oper, new CalcValorFixoLimitadoA(100, ComponentesCalc.VlrBruto, 0, 1000, vm_Regra)), 2);
        }

        [Fact]
        public void Calcular_CpmfSemBaseIncideSobreOLiquido()
        {
            CalcOper vm_Oper = Dados();
            // With a zero base and a rate of 1, CPMF uses the net amount: 900 × 1% = 9.
            DespesaCPMF vm_Cpmf = new DespesaCPMF(vm_Oper, Debita.Sim, Financia.PorFora, 0, 1);

            vm_Cpmf.Calcular();

            Assert.Equal(9.00, vm_Cpmf.ValorCalculado, 2);
        }

        [Fact]
        public void Calcular_RegrasDaPolitica()
        {
            CalcOper vm_Oper = Dados();
            // Valor fixo da despesa prevalece sobre o cálculo.
            Despesa vm_Fixa = new Despesa(vm_Oper, Debita.Sim, Financia.A_VISTA) { ValorFixo = 77 };
            vm_Fixa.addCalcDesp(new CalcTxVlrBrtOP(vm_Oper, 2, new RegraPoliticaDespesa()));
            vm_Fixa.Calcular();
            Assert.Equal(77, vm_Fixa.ValorCalculado, 2);
            // Fora da faixa de valor limitado a despesa é zero; dentro é calculada.
            Assert.Equal(0, Calcular(vm_Oper, new CalcTxVlrBrtOP(vm_Oper, 2,
                new RegraPoliticaDespesa { LimitadoA = ComponentesCalc.RequestedValue, ValorLimitadoInicial = 2000, ValorLimitadoFinal = 5000 })), 2);
            Assert.Equal(30, Calcular(vm_Oper, new CalcTxVlrBrtOP(vm_Oper, 2,
                new RegraPoliticaDespesa { LimitadoA = ComponentesCalc.RequestedValue, ValorLimitadoInicial = 1000, ValorLimitadoFinal = 5000 })), 2);
            // Mínimo e máximo em valor.
            Assert.Equal(20, Calcular(vm_Oper, new CalcTxVlrBrtOP(vm_Oper, 2, new RegraPoliticaDespesa { ValorMaximo = 20 })), 2);
            Assert.Equal(40, Calcular(vm_Oper, new CalcTxVlrBrtOP(vm_Oper, 2, new RegraPoliticaDespesa { ValorMinimo = 40 })), 2);
            // Máximo em percentual da mesma base (2% de 1.200 = 24 contra 3% = 36); o percentual
            // aplicado passa a ser 3 × 24/36 = 2.
            RegraPoliticaDespesa vm_Regra = new RegraPoliticaDespesa
            {
                ValorMaximo = 2,
                TipoIntervaloMinMax = TipoIntervaloDespesa.Percentual,
                TipoEdicaoVlrTela = TipoIntervaloDespesa.Percentual
            };
            Assert.Equal(24, Calcular(vm_Oper, new CalcValorPercentualSobre(3, ComponentesCalc.Option, vm_Regra)), 2);
            Assert.Equal(2, vm_Regra.PercentualAplicado, 2);
            // Componente que dá zero levado ao mínimo: sem proporção, o percentual aplicado fica 0.
            vm_Regra = new RegraPoliticaDespesa { ValorMinimo = 40, TipoEdicaoVlrTela = TipoIntervaloDespesa.Percentual };
            Assert.Equal(40, Calcular(vm_Oper, new CalcValorPercentualSobre(0, ComponentesCalc.Option, vm_Regra)), 2);
            Assert.Equal(0, vm_Regra.PercentualAplicado);
            // Valor fixo com mínimo em percentual: a base vem do tipo de cálculo original
            // (ValorDespesa: operação, 5% = 60; DespRetornoContrato: bruto, 5% = 75).
            Assert.Equal(60, Calcular(vm_Oper, new CalcValorFixoLimitadoA(10, ComponentesCalc.Option, 0, 5000, new RegraPoliticaDespesa
            {
                ValorMinimo = 5,
                TipoIntervaloMinMax = TipoIntervaloDespesa.Percentual,
                TipoCalculoOriginal = (int)TELVOVIO.Modulos.DML.JDEnum.TipoCalculoDespesa.ValorDespesa
            })), 2);
            Assert.Equal(75, Calcular(vm_Oper, new CalcValorFixoLimitadoA(10, ComponentesCalc.Option, 0, 5000, new RegraPoliticaDespesa
            {
                ValorMinimo = 5,
                TipoIntervaloMinMax = TipoIntervaloDespesa.Percentual,
                TipoCalculoOriginal = (int)TELVOVIO.Modulos.DML.JDEnum.TipoCalculoDespesa.DespRetornoContrato
            })), 2);
        }

        [Fact]
        public void CalcVlrRetorno_CadaCodigo()
        {
            CalcOper vm_Oper = Dados();
            // Twenty-four installments, so codes that limit the installment count give different
            // results from the one that uses all of them.
            vm_Oper.InstallmentCount = 24;
            // Each code gets its own calculator with a first rate of 1,5 and a second of 3.
            Func<string, double> vm_Retorno = pCodigo => Calcular(vm_Oper,
                new CalcVlrRetorno(vm_Oper, pCodigo, 1.5, 3, 0, 0, 0, new RegraPoliticaDespesa()));

            Assert.Equal(0, vm_Retorno("0"), 2);
            Assert.Equal(180, vm_Retorno("1"), 2);   // 1.000 × 12 parcelas (limite) × 1,5%
            Assert.Equal(150, vm_Retorno("2"), 2);   // limite de 10 parcelas
            Assert.Equal(360, vm_Retorno("4"), 2);   // todas as 24
            // 1,5% of 1.000 without multiplying by installments.
            Assert.Equal(15, vm_Retorno("F"), 2);
            Assert.Equal(30, vm_Retorno("D"), 2);    // segunda taxa
            Assert.Equal(1.5, vm_Retorno("6"), 2);   // valor fixo
            Assert.Equal(180, vm_Retorno("7"), 2);
            Assert.Equal(180, vm_Retorno("9"), 2);
            // Both "0" and an unknown code give 0.
            Assert.Equal(0, vm_Retorno("x"), 2);
        }

        [Fact]
        public void CalcTxVlrPrincipalOP_OperacaoNegativaDaErro103()
        {
            CalcOper vm_Oper = Dados();
            // A negative operation amount makes the principal-based calculator raise JDErro 103.
            vm_Oper.OptionAmount = -1;

            JDErro vm_Erro = Assert.Throws<JDErro>(() => Calcular(vm_Oper, new CalcTxVlrPrincipalOP(vm_Oper, 2)));

            Assert.Equal(103, vm_Erro.Codigo);
        }
    }
}
