/*
 * Tests the due-date and calendar helpers of Datas against fixed 2025 dates. Each case builds a
 * RegParamVcto through Param, which varies only periodicity, grace days and months to skip, and
 * then changes single fields to reach one rule. Vctos runs L_ClcVctos from a zero first date and
 * an empty array, asserts the returned code and hands back the filled array, so failures are
 * checked by passing the expected nonzero code. Business-day cases rely on the holidays that
 * DiaUtilTests documents for the shared database fixture: 18/04/2025 nationally and 21/04/2025 in
 * the local praça.
 */
using System;
using System.Linq;
using Xunit;
using static TELVOVIO.Calc.RegParamVcto;

namespace TELVOVIO.Calc.Tests
{
    /// <summary>
    /// Putting the class in the xUnit "Banco" collection keeps its tests from running in parallel
    /// with the other classes of that collection.
    /// </summary>
    [Collection("Banco")]
    public class DatasTests
    {
        /// <summary>
        /// Fixes variable first due date, calendar-day counting, no business-day shift and the
        /// local praça; the other positional arguments stay the same in every test.
        /// </summary>
        private static RegParamVcto Param(ClPeriodo pPer, int pDias = 0, string pMesesPular = "")
        {
            return new RegParamVcto(ClVcto.C_Vari1Vcto, pPer, ClDayCountBasis.C_DC, ClAjustDU.C_NaoAjusta, BancoFixture.PracaLocal, pDias, 0, 0, 0, 1, pMesesPular);
        }

        /// <summary>
        /// Passes a zero first date and an empty array by ref so the call fills both; a nonzero
        /// pRetorno checks a failure code, and the returned array is then not inspected by callers.
        /// </summary>
        private static DateTime[] Vctos(DateTime pBase, RegParamVcto pParam, int pParcelas, int pRetorno = 0)
        {
            DateTime vm_Dt1 = DateTime.MinValue;
            DateTime[] vm_Vctos = new DateTime[0];
            Assert.Equal(pRetorno, Datas.L_ClcVctos(pBase, pParam, pParcelas, ref vm_Dt1, ref vm_Vctos));
            return vm_Vctos;
        }

        /// <summary>
        /// Turns ISO strings into dates so the expected schedules read as plain lists.
        /// </summary>
        private static DateTime[] Datas_(params string[] pDatas)
        {
            return pDatas.Select(DateTime.Parse).ToArray();
        }

        [Fact]
        public void L_ClcVctos_MensalVoltaAoDiaDaDataBase()
        {
            // The anniversary day comes from the base date, not the previous due date: 31/01 gives
            // 28/02, then goes back to 31/03 instead of staying on 28.
            Assert.Equal(Datas_("2025-02-28", "2025-03-31", "2025-04-30"), Vctos(new DateTime(2025, 1, 31), Param(ClPeriodo.C_Mensal), 3));
        }

        [Fact]
        public void L_ClcVctos_Periodicidades()
        {
            DateTime vm_Base = new DateTime(2025, 1, 10);
            // Thirty-day steps ignore month lengths: 10/01 + 30 = 09/02, + 30 = 11/03 (February
            // has 28 days), + 30 = 10/04.
            Assert.Equal(Datas_("2025-02-09", "2025-03-11", "2025-04-10"), Vctos(vm_Base, Param(ClPeriodo.C_30Dias), 3));
            Assert.Equal(Datas_("2025-01-17", "2025-01-24", "2025-01-31"), Vctos(vm_Base, Param(ClPeriodo.C_Semanal), 3));
            Assert.Equal(Datas_("2025-03-10", "2025-05-10", "2025-07-10"), Vctos(vm_Base, Param(ClPeriodo.C_Bimestral), 3));
            Assert.Equal(Datas_("2025-04-10", "2025-07-10"), Vctos(vm_Base, Param(ClPeriodo.C_Trimestral), 2));
            Assert.Equal(Datas_("2025-07-10", "2026-01-10"), Vctos(vm_Base, Param(ClPeriodo.C_Semestral), 2));
            Assert.Equal(Datas_("2026-01-10", "2027-01-10"), Vctos(vm_Base, Param(ClPeriodo.C_Anual), 2));
        }

        [Fact]
        public void L_ClcVctos_PrimeiroVencimentoECarencia()
        {
            // 10/03 plus 45 calendar days is 21 days to 31/03 and 24 more, so 24/04; the next due
            // date keeps day 24.
            DateTime vm_Base = new DateTime(2025, 3, 10);
            // Carência de 45 dias corridos; o aniversário passa a ser o dia do primeiro vencimento.
            Assert.Equal(Datas_("2025-04-24", "2025-05-24"), Vctos(vm_Base, Param(ClPeriodo.C_Mensal, 45), 2));
            // Em dias úteis na praça: 10/04 + 6 dias úteis pula 18/04 e 21/04.
            RegParamVcto vm_Du = Param(ClPeriodo.C_Mensal, 29);
            // Switching only the day-count basis moves the first due date from 08/04 (10/03 + 29
            // calendar days) to 22/04.
            vm_Du.DayCountBasis = ClDayCountBasis.C_DU;
            Assert.Equal(new DateTime(2025, 4, 22), Vctos(vm_Base, vm_Du, 1)[0]);
            // With no praça code the business-day calculation cannot run, and the test expects
            // code 14.
            vm_Du.CodPrc = string.Empty;
            Vctos(vm_Base, vm_Du, 1, 14);
            // Vencimento no ato e primeiro vencimento informado.
            RegParamVcto vm_Ato = Param(ClPeriodo.C_Mensal);
            // With the first due date on the act, the first installment falls on the base date
            // itself.
            vm_Ato.TpVctos = ClVcto.C_1VctoAto;
            Assert.Equal(Datas_("2025-03-10", "2025-04-10"), Vctos(vm_Base, vm_Ato, 2));
            // L_Clc1Vcto keeps a first due date that was already given and reports its day, 20, as
            // the anniversary day.
            DateTime vm_Dt1 = new DateTime(2025, 4, 20);
            int vm_Dia = 0;
            Assert.Equal(0, Datas.L_Clc1Vcto(vm_Base, Param(ClPeriodo.C_Mensal), ref vm_Dt1, ref vm_Dia));
            Assert.Equal(20, vm_Dia);
            // Sem data base não há primeiro vencimento.
            Vctos(DateTime.MinValue, vm_Ato, 1, 31);
        }

        [Fact]
        public void L_ClcVctos_DiaDeFechamentoEscolheOMesDoPrimeiroVencimento()
        {
            RegParamVcto vm_Param = Param(ClPeriodo.C_Mensal);
            // DiaFF is the closing day and DiaDF the due day, as the test name shows.
            vm_Param.DiaFF = 5;
            vm_Param.DiaDF = 15;
            // Base day 3 is on or before closing day 5, so the first due date is 15 of the same
            // month; base day 10 is after it, so it moves to 15/04.
            Assert.Equal(Datas_("2025-03-15", "2025-04-15"), Vctos(new DateTime(2025, 3, 3), vm_Param, 2));
            Assert.Equal(Datas_("2025-04-15", "2025-05-15"), Vctos(new DateTime(2025, 3, 10), vm_Param, 2));
        }

        [Fact]
        public void L_ClcVctos_MesesPularEAjusteParaDiaUtil()
        {
            // Skipping month 7 drops July but still yields five dates, so the schedule runs into
            // September.
            Assert.Equal(Datas_("2025-04-10", "2025-05-10", "2025-06-10", "2025-08-10", "2025-09-10"),
                Vctos(new DateTime(2025, 3, 10), Param(ClPeriodo.C_Mensal, 0, "7"), 5));
            // Ranges are separated by ';': April and May are skipped, so from a March base the
            // first two dates are June and July.
            Assert.Equal(Datas_("2025-06-10", "2025-07-10"), Vctos(new DateTime(2025, 3, 10), Param(ClPeriodo.C_Mensal, 0, "1-2;4-5"), 2));
            // Assert.Throws requires exactly System.Exception, so both a non-numeric range and a
            // range covering the whole year must raise that type.
            Assert.Throws<Exception>(() => Vctos(new DateTime(2025, 3, 10), Param(ClPeriodo.C_Mensal, 0, "a-b"), 2));
            Assert.Throws<Exception>(() => Vctos(new DateTime(2025, 3, 10), Param(ClPeriodo.C_Mensal, 0, "1-12"), 2));

            RegParamVcto vm_Param = Param(ClPeriodo.C_Mensal);
            // Forward adjustment: 18/04 is a national holiday and 21/04 a local one, so it lands
            // on 22/04; 18/05 is a Sunday and becomes Monday 19/05.
            vm_Param.AjustDU = ClAjustDU.C_AjustaPU;
            Assert.Equal(Datas_("2025-04-22", "2025-05-19"), Vctos(new DateTime(2025, 3, 18), vm_Param, 2));
            // Backward adjustment: 18/04 goes to Thursday 17/04 and Sunday 18/05 to Friday 16/05.
            vm_Param.AjustDU = ClAjustDU.C_AjustaAU;
            Assert.Equal(Datas_("2025-04-17", "2025-05-16"), Vctos(new DateTime(2025, 3, 18), vm_Param, 2));
        }

        [Fact]
        public void L_ClcVctos2_RepactuacaoNoFimDoMesESemPrimeiroPrincipal()
        {
            // The same parameters serve as both the interest and the principal schedule in the
            // call below.
            RegParamVcto vm_Param = Param(ClPeriodo.C_Mensal);
            vm_Param.TpVctos = ClVcto.C_VctoRepa;
            vm_Param.DiaDF = 31;
            DateTime vm_Dt1 = new DateTime(2025, 4, 30);
            DateTime vm_Dt1A = new DateTime(2025, 6, 30);
            DateTime[] vm_Vctos = new DateTime[0];
            ClTpParc[] vm_Tipos = new ClTpParc[0];

            // Interest dates start at Dt1 and principal at Dt1A; the expected dates keep day 30
            // from Dt1 although DiaDF is 31.
            Assert.Equal(0, Datas.L_ClcVctos2(new DateTime(2025, 3, 10), vm_Param, 3, ref vm_Dt1, ref vm_Vctos, vm_Param, ref vm_Dt1A, ref vm_Tipos, 0));
            Assert.Equal(Datas_("2025-04-30", "2025-05-30", "2025-06-30"), vm_Vctos);
            // The third date equals Dt1A, so it is the first installment carrying principal.
            Assert.Equal(ClTpParc.PrincipalWithInterest, vm_Tipos[2]);
            // Clearing the principal start date makes the call return 31.
            vm_Dt1A = DateTime.MinValue;
            Assert.Equal(31, Datas.L_ClcVctos2(new DateTime(2025, 3, 10), vm_Param, 3, ref vm_Dt1, ref vm_Vctos, vm_Param, ref vm_Dt1A, ref vm_Tipos, 0));
        }

        [Fact]
        public void L_ClcVctos_VariavelComDataVaziaDa16()
        {
            RegParamVcto vm_Param = Param(ClPeriodo.C_Mensal);
            vm_Param.TpVctos = ClVcto.C_VctoVari;
            DateTime vm_Dt1 = new DateTime(2025, 4, 10);
            // A supplied schedule whose second date is DateTime.MinValue is refused with code 16.
            DateTime[] vm_Vctos = { new DateTime(2025, 4, 10), DateTime.MinValue };

            Assert.Equal(16, Datas.L_ClcVctos(new DateTime(2025, 3, 10), vm_Param, 2, ref vm_Dt1, ref vm_Vctos));
        }

        [Fact]
        public void AritmeticaDeDatas()
        {
            // With day 0 the anniversary clamps to the month end; with day 31 it is 31/01 when no
            // month is added and 28/02 when one is.
            Assert.Equal(new DateTime(2025, 2, 28), Datas.L_ProxAniv(new DateTime(2025, 1, 31), 1, 0));
            Assert.Equal(new DateTime(2025, 2, 28), Datas.L_ProxAniv(new DateTime(2025, 1, 15), 1, 31));
            Assert.Equal(new DateTime(2025, 1, 31), Datas.L_ProxAniv(new DateTime(2025, 1, 15), 0, 31));
            // 14º dia útil de abril: a praça 35 perde 18/04 e 21/04.
            Assert.Equal(new DateTime(2025, 4, 22), Datas.L_ProxAnivDU(new DateTime(2025, 4, 10), 0, 14, BancoFixture.PracaLocal));
            Assert.Equal(new DateTime(2025, 4, 21), Datas.L_ProxAnivDU(new DateTime(2025, 4, 10), 0, 14, "000"));
            DateTime vm_Fim;
            // Zero periods return the base date unchanged with code 0.
            Assert.Equal(0, Datas.L_SomaPeriodos(new DateTime(2025, 3, 10), 0, ClPeriodo.C_Mensal, "", 0, 0, out vm_Fim));
            Assert.Equal(new DateTime(2025, 3, 10), vm_Fim);
            Datas.L_SomaPeriodos(new DateTime(2025, 3, 10), 0, ClPeriodo.C_Mensal_DU, "000", 1, 1, out vm_Fim);
            Assert.Equal(new DateTime(2025, 4, 1), vm_Fim);   // 1º dia útil do mês seguinte
            // L_ClcMeses counts 31/01 to 31/03 as 2 but 31/01 to 30/03 as 1, so a month ends only
            // on the same day.
            Assert.Equal(2, Datas.L_ClcMeses(new DateTime(2025, 1, 31), new DateTime(2025, 3, 31)));
            Assert.Equal(1, Datas.L_ClcMeses(new DateTime(2025, 1, 31), new DateTime(2025, 3, 30)));
            // With the flag true, 16/01 to 15/03 drops the incomplete last month and gives 1; with
            // false it gives 2.
            Assert.Equal(2, Datas.L_Meses(new DateTime(2025, 1, 15), new DateTime(2025, 3, 15), true));
            Assert.Equal(1, Datas.L_Meses(new DateTime(2025, 1, 16), new DateTime(2025, 3, 15), true));
            Assert.Equal(2, Datas.L_Meses(new DateTime(2025, 1, 16), new DateTime(2025, 3, 15), false));
            // Age turns only on the birthday itself: 31/05/2025 still gives 29, 01/06/2025 gives
            // 30.
            Assert.Equal(29, Datas.L_CalcIdade(new DateTime(1995, 6, 1), new DateTime(2025, 5, 31)));
            Assert.Equal(30, Datas.L_CalcIdade(new DateTime(1995, 6, 1), new DateTime(2025, 6, 1)));
            // L_Mes with -1 gives the last day of the previous month.
            Assert.Equal(new DateTime(2024, 12, 31), Datas.L_Mes(new DateTime(2025, 1, 15), -1));
            // The same dates give 30 or 31 depending on the last flag, and 0 when the third flag
            // is set.
            Assert.Equal(30, Datas.L_ClcCarencia(new DateTime(2025, 1, 10), new DateTime(2025, 2, 10), false, true));
            Assert.Equal(31, Datas.L_ClcCarencia(new DateTime(2025, 1, 10), new DateTime(2025, 2, 10), false, false));
            Assert.Equal(45, Datas.L_ClcCarencia(new DateTime(2025, 1, 10), new DateTime(2025, 2, 24), false, true));
            Assert.Equal(0, Datas.L_ClcCarencia(new DateTime(2025, 1, 10), new DateTime(2025, 2, 10), true, true));
        }
    }
}
