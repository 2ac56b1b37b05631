/*
 * Tests business-day counting and stepping in DiaUtil and the DateTime extensions that expose the
 * same operations. Every case is placed around Thursday 17/04/2025 and Tuesday 22/04/2025, with
 * Friday's national holiday and Monday's local holiday between them. Passing PracaLocal applies
 * both holidays, while passing "000" or no praça applies only the national one, so each assertion
 * pairs the two to show which holidays were used. The holiday dates and the praça code come from
 * BancoFixture.
 */
using System;
using Xunit;
using static TELVOVIO.Calc.Tests.BancoFixture;

namespace TELVOVIO.Calc.Tests
{
    /// <summary>
    /// Sexta 18/04/2025 é feriado nacional; segunda 21/04/2025, feriado da praça 35.
    /// </summary>
    [Collection("Banco")]
    public class DiaUtilTests
    {
        /// <summary>
        /// The last business day before the long weekend in both calendars.
        /// </summary>
        private static readonly DateTime Quinta = new DateTime(2025, 4, 17);
        /// <summary>
        /// The first business day after it for the local praça.
        /// </summary>
        private static readonly DateTime Terca = new DateTime(2025, 4, 22);

        [Fact]
        public void L_DUC_DescontaFimDeSemanaEFeriadosDaPraca()
        {
            // Locally only 22/04 counts between the two days; nationally 21/04 counts too, giving
            // 2.
            Assert.Equal(1, DiaUtil.L_DUC(Quinta, Terca, PracaLocal));
            Assert.Equal(2, DiaUtil.L_DUC(Quinta, Terca));
            // Monday to Thursday counts three days, so the start date is excluded and the end date
            // included.
            Assert.Equal(3, DiaUtil.L_DUC(new DateTime(2025, 3, 3), new DateTime(2025, 3, 6)));
            // Feriado no sábado 15/11 sai uma vez só; de trás para a frente a contagem é negativa.
            Assert.Equal(1, DiaUtil.L_DUC(new DateTime(2025, 11, 14), new DateTime(2025, 11, 17)));
            // Counting from the later date to the earlier gives the same size with a negative
            // sign, and stepping back one business day reverses the forward step.
            Assert.Equal(-1, DiaUtil.L_DUC(Terca, Quinta, PracaLocal));
            Assert.Equal(Quinta, DiaUtil.L_SomaDUC(Terca, -1, PracaLocal));
        }

        [Fact]
        public void DiasUteisAntesEDepoisDosFeriados()
        {
            // Without the praça the next business day after 18/04 is Monday 21/04 itself.
            Assert.Equal(Terca, DiaUtil.L_PUC(FeriadoNacional, PracaLocal));
            Assert.Equal(FeriadoLocal, DiaUtil.L_PUC(FeriadoNacional));
            Assert.Equal(Quinta, DiaUtil.L_AUC(FeriadoLocal, PracaLocal));
            Assert.Equal(Terca, DiaUtil.L_SomaDUC(Quinta, 1, PracaLocal));
            Assert.Equal(FeriadoLocal, DiaUtil.L_SomaDUC(Quinta, 1));
            Assert.Equal(Quinta, DiaUtil.L_DUAnt(1, Terca, PracaLocal));
            // Two business days before 22/04 skip both holidays and the weekend and reach
            // Wednesday 16/04.
            Assert.Equal(new DateTime(2025, 4, 16), DiaUtil.L_DUAnt(2, Terca, PracaLocal));
        }

        [Fact]
        public void L_ContaFeriEL_FeriExistePorPraca()
        {
            // April holds two holidays for the local praça and only the national one for "000".
            Assert.Equal(2, DiaUtil.L_ContaFeri(new DateTime(2025, 4, 1), new DateTime(2025, 4, 30), PracaLocal));
            Assert.Equal(1, DiaUtil.L_ContaFeri(new DateTime(2025, 4, 1), new DateTime(2025, 4, 30), "000"));
            // The range is only the weekend of 19 and 20/04, which holds no holiday.
            Assert.Equal(0, DiaUtil.L_ContaFeri(new DateTime(2025, 4, 19), new DateTime(2025, 4, 20), PracaLocal));
            // The test expects no holidays at all in 2030.
            Assert.Equal(0, DiaUtil.L_ContaFeri(new DateTime(2030, 1, 1), new DateTime(2030, 12, 31), PracaLocal));
            Assert.True(DiaUtil.L_FeriExiste(FeriadoLocal, PracaLocal));
            // The local holiday is not found for "000", while the national one is.
            Assert.False(DiaUtil.L_FeriExiste(FeriadoLocal, "000"));
            Assert.True(DiaUtil.L_FeriExiste(FeriadoNacional, "000"));
            Assert.False(DiaUtil.L_FeriExiste(Quinta, PracaLocal));
        }

        [Fact]
        public void ExtensoesDeDateTime()
        {
            Assert.True(FeriadoLocal.EFeriado(PracaLocal));
            // Without a praça only national holidays count, so 21/04 is not a holiday.
            Assert.False(FeriadoLocal.EFeriado());
            Assert.False(FeriadoNacional.EDiaUtil());
            Assert.True(Quinta.EDiaUtil(PracaLocal));
            Assert.Equal(Terca, Quinta.ProximoDiaUtil(PracaLocal));
            Assert.Equal(Quinta, Terca.DiaUtilAnterior(PracaLocal));
            // Here the later date is the receiver and the earlier the argument, and the result is
            // positive.
            Assert.Equal(1, Terca.QuantidadeDeDiasUteis(Quinta, PracaLocal));
            Assert.Equal(Terca, Quinta.SomaDiasUteis(1, PracaLocal));
            // A negative count steps backwards, matching L_DUAnt(2, ...).
            Assert.Equal(new DateTime(2025, 4, 16), Terca.SomaDiasUteis(-2, PracaLocal));
            // The month offset is applied before taking the last or first day: January plus one
            // gives 28/02 and 01/02.
            Assert.Equal(new DateTime(2025, 2, 28), new DateTime(2025, 1, 15).UltimoDiaDoMes(1));
            Assert.Equal(new DateTime(2025, 2, 1), new DateTime(2025, 1, 31).PrimeiroDiaDoMes(1));
        }
    }
}
