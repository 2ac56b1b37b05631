/*
 * Checks CalcIOC's rate lookup and its tax calculation against the 2020 row written by
 * BancoFixture and against the fixed rates of later periods. Aliquota wraps L_ObterAlicotaIOC for
 * Ioc2219. Iof runs a one-installment calculation on 1,000 and returns ValorCalculado. The last
 * test drives the same class through a CalcOper.
 */
using System;
using TELVOVIO.Util;
using Xunit;
using static TELVOVIO.Calc.CalcIOC;

namespace TELVOVIO.Calc.Tests
{
    [Collection("Banco")]
    public class CalcIOCTests
    {
        private static readonly DateTime Base = new DateTime(2025, 3, 10);

        private static AliqIoc Aliquota(PersonKind pPessoa, DateTime pData, double pValor = 0, PmEmpr pPorte = PmEmpr.Normal, string pGrupo = "", ParamIoc pParam = null)
        {
            // pPorte is passed by ref into a local copy, so any change the lookup makes to it is
            // lost. Tests that check that change call L_ObterAlicotaIOC directly.
            return L_ObterAlicotaIOC(IocKind.Ioc2219, pPessoa, pData, pValor, pGrupo, ref pPorte, pParam ?? new ParamIoc());
        }

        /// <summary>
        /// IOF de 1.000 em uma parcela de 1.020 com vencimento em pDias dias.
        /// </summary>
        private static double Iof(CalcIOC pIoc, int pDias = 30)
        {
            Juros vm_Juros = new Juros { TpSC = InterestSystemKind.C_Composto, FmJuros = ClFmJuros.C_PorDentro };
            // One installment of 1,020, with principal 1,000, due pDias days after Base, at a rate
            // of 2.
            pIoc.Calcular(Base, 1, 1000, 1000, 2, vm_Juros, new[] { Base.AddDays(pDias) }, new double[] { 1020 }, new double[] { 1000 }, 0);
            return pIoc.ValorCalculado;
        }

        [Fact]
        public void L_ObterAlicotaIOC_LinhaDaTabelaAntesDaTaxaFixa()
        {
            // BNDES lê a linha sem taxas, e a consulta comum seguinte volta a tê-las.
            PmEmpr vm_Porte = PmEmpr.Normal;
            // The BNDES operation type on the 2020 date is expected to give a Flat of 0.
            Assert.Equal(0, L_ObterAlicotaIOC(IocKind.Ioc2219, PersonKind.Fisica, new DateTime(2020, 6, 1), 0, "", ref vm_Porte, new ParamIoc(), ClTpOper.BNDES).Flat);
            AliqIoc vm_Fisica = Aliquota(PersonKind.Fisica, new DateTime(2020, 6, 1));
            AliqIoc vm_Juridica = Aliquota(PersonKind.Juridica, new DateTime(2020, 6, 1));

            // The fixture stores percentages, and the lookup returns fractions: 0.5, 0.01 and 3.65
            // become 0.005, 0.0001 and 0.0365.
            Assert.Equal(new[] { 0.005, 0.0001, 0.0365 }, new[] { vm_Fisica.Flat, vm_Fisica.Dia, vm_Fisica.Ano }, new PrecisaoComparer());
            // The legal-entity columns follow the same rule: 0.25, 0.005 and 1.5 become 0.0025,
            // 0.00005 and 0.015.
            Assert.Equal(new[] { 0.0025, 0.00005, 0.015 }, new[] { vm_Juridica.Flat, vm_Juridica.Dia, vm_Juridica.Ano }, new PrecisaoComparer());
            // With no table row for Base, the fixed rates apply: 0.0082% a day becomes 0.000082,
            // and 0.38% flat becomes 0.0038.
            Assert.Equal(0.000082, Aliquota(PersonKind.Fisica, Base).Dia, 9);
            Assert.Equal(0.0038, Aliquota(PersonKind.Fisica, Base).Flat, 9);
            // Earlier dates are expected to give other fixed values: 0.000041 a day here, and no
            // flat at all for the older date below.
            Assert.Equal(0.000041, Aliquota(PersonKind.Fisica, new DateTime(2010, 1, 1)).Dia, 9);
            Assert.Equal(0, Aliquota(PersonKind.Fisica, new DateTime(2005, 1, 1)).Flat, 9);
        }

        [Fact]
        public void L_ObterAlicotaIOC_ReduzidaParaPequenaEmpresaOuGrupoListado()
        {
            PmEmpr vm_Porte = PmEmpr.MicroEmprPeqEmpr;
            // A small company borrowing 20,000 gets the reduced daily rate, and its size is left
            // unchanged.
            Assert.Equal(0.0000137, L_ObterAlicotaIOC(IocKind.Ioc2219, PersonKind.Juridica, Base, 20000, "", ref vm_Porte, new ParamIoc()).Dia, 9);
            Assert.Equal(PmEmpr.MicroEmprPeqEmpr, vm_Porte);
            // At 40,000 the same company gets the normal 0.000041, and the ref size is rewritten
            // to Normal.
            Assert.Equal(0.000041, L_ObterAlicotaIOC(IocKind.Ioc2219, PersonKind.Juridica, Base, 40000, "", ref vm_Porte, new ParamIoc()).Dia, 9);
            Assert.Equal(PmEmpr.Normal, vm_Porte);
            // Raising LmtIocRd to 50,000 keeps 40,000 under the limit, so the reduced rate
            // applies.
            Assert.Equal(0.0000137, Aliquota(PersonKind.Juridica, Base, 40000, PmEmpr.MicroEmprPeqEmpr, "", new ParamIoc { LmtIocRd = 50000 }).Dia, 9);
            // Group "7" appears in the list "3;7", so even a Normal company gets the reduced rate.
            Assert.Equal(0.0000137, Aliquota(PersonKind.Juridica, Base, 20000, PmEmpr.Normal, "7", new ParamIoc { GrpIocRd = "3;7" }).Dia, 9);
            // Group "1" is expected not to match the list "12".
            Assert.Equal(0.000041, Aliquota(PersonKind.Juridica, Base, 20000, PmEmpr.Normal, "1", new ParamIoc { GrpIocRd = "12" }).Dia, 9);
        }

        [Fact]
        public void L_ObterAlicotaIOC_ParamIocAPartirDaValidade()
        {
            // Custom rates that apply from DtValIoc onward, with their own reduced rate and limit.
            ParamIoc vm_Param = new ParamIoc
            {
                DtValIoc = new DateTime(2025, 1, 1),
                AliqF = new AliqIoc { Flat = 1, Dia = 0.01 },
                AliqJ = new AliqIoc { Flat = 1, Dia = 0.02 },
                AlqIocRd = 0.001,
                LmtIocRd = 50000
            };

            AliqIoc vm_Aliq = Aliquota(PersonKind.Fisica, Base, 0, PmEmpr.Normal, "", vm_Param);
            // Flat 1 and Dia 0.01 come back as 0.01 and 0.0001. Ano is expected to be 0.0001 × 365
            // = 0.0365.
            Assert.Equal(new[] { 0.01, 0.0001, 0.0365 }, new[] { vm_Aliq.Flat, vm_Aliq.Dia, vm_Aliq.Ano }, new PrecisaoComparer());
            // 20,000 is under the 50,000 limit, so AlqIocRd 0.001 gives 0.00001. At 60,000 the
            // limit is passed, and AliqJ's 0.02 gives 0.0002.
            Assert.Equal(0.00001, Aliquota(PersonKind.Juridica, Base, 20000, PmEmpr.MicroEmprPeqEmpr, "", vm_Param).Dia, 9);
            Assert.Equal(0.0002, Aliquota(PersonKind.Juridica, Base, 60000, PmEmpr.MicroEmprPeqEmpr, "", vm_Param).Dia, 9);
            // The day before DtValIoc falls back to the fixed 0.000082, and DtFim ends on that
            // day.
            AliqIoc vm_Antes = Aliquota(PersonKind.Fisica, new DateTime(2024, 12, 31), 0, PmEmpr.Normal, "", vm_Param);
            Assert.Equal(0.000082, vm_Antes.Dia, 9);
            Assert.Equal(new DateTime(2024, 12, 31), vm_Antes.DtFim);
            // Clearing TemFlat keeps the daily rate but zeroes Flat.
            vm_Param.TemFlat = false;
            Assert.Equal(0, Aliquota(PersonKind.Fisica, Base, 0, PmEmpr.Normal, "", vm_Param).Flat);
        }

        [Fact]
        public void Calcular_CadaTipoDeIof()
        {
            // 0,38% de 1.000 mais 0,0082% ao dia por 30 dias.
            Assert.Equal(3.80 + 2.46, Iof(new CalcIOC(IocKind.Ioc2219)), 2);
            // Acima de 365 dias vale a alíquota anual (0,0082% × 365).
            Assert.Equal(3.80 + 29.93, Iof(new CalcIOC(IocKind.Ioc2219), 375), 2);
            // The exempt type gives no tax, and Ioc6655 charges only the flat 1,000 × 0.0038 =
            // 3.80.
            Assert.Equal(0, Iof(new CalcIOC(IocKind.IocIsento)));
            Assert.Equal(3.80, Iof(new CalcIOC(IocKind.Ioc6655)), 2);
            // O diário é ajustado para que o cliente receba o valor: 2,46 × 1/(1 − 0,00246).
            Assert.Equal(3.80 + 2.47, Iof(new CalcIOC(IocKind.IocMeuCashCard)), 2);
            // The leasing system gives 0 even though the type is Ioc2219.
            Assert.Equal(0, Iof(new CalcIOC(IocKind.Ioc2219, DateTime.MinValue, 0, 0, 0, ClSis.SisLeasing)));
            // Principal isento do adicional: o flat incide sobre 600; isento do normal: só o flat.
            Assert.Equal(2.28 + 2.46, Iof(new CalcIOC(IocKind.Ioc2219) { PrIsentoIocAdic = 400 }), 2);
            // When the whole 1,000 is exempt from the normal tax, only the flat 3.80 remains.
            Assert.Equal(3.80, Iof(new CalcIOC(IocKind.Ioc2219) { PrIsentoIoc = 1000 }), 2);
        }

        [Fact]
        public void DespesaIOC_AlcancaOCalculoDaOperacao()
        {
            // Only position 0 of each installment array is filled, which matches InstallmentCount
            // 1.
            CalcOper vm_Oper = new CalcOper { DtBase = Base, InstallmentCount = 1, RequestedAmount = 1000 };
            vm_Oper.DueDates[0] = Base.AddDays(30);
            vm_Oper.InstallmentAmounts[0] = 1020;
            vm_Oper.VtVlrPrincParc[0] = 1000;

            vm_Oper.Ioc.LegalEntityType = PersonKind.Juridica;
            vm_Oper.Ioc.PorteEmpresa = PmEmpr.Normal;
            vm_Oper.Ioc.Calcular();
            // A legal entity pays 0.000041 a day, and 1,000 × 0.000041 × 30 = 1.23. IocValues[0]
            // holds that daily part without the flat 3.80.
            Assert.Equal(3.80 + 1.23, vm_Oper.Ioc.ValorCalculado, 2);
            Assert.Equal(1.23, vm_Oper.Ioc.IocValues[0], 2);
            // As datas próprias do IOF prevalecem sobre os vencimentos.
            vm_Oper.IocDueDates = new[] { Base.AddDays(60) };
            vm_Oper.Ioc.Calcular();
            // At 60 days, 1,000 × 0.000041 × 60 = 2.46.
            Assert.Equal(3.80 + 2.46, vm_Oper.Ioc.ValorCalculado, 2);
            vm_Oper.Ioc.IocType = IocKind.IocIsento;
            // Changing IocType takes effect only after Calcular runs again.
            vm_Oper.Ioc.Calcular();
            Assert.Equal(0, vm_Oper.Ioc.ValorCalculado);
            // AtribuirValorIOC sets ValorCalculado directly, without a calculation.
            vm_Oper.Ioc.AtribuirValorIOC(12.34);
            Assert.Equal(12.34, vm_Oper.Ioc.ValorCalculado);
        }

        /// <summary>
        /// Compares doubles with a tolerance of 1e-9. The constant hash code keeps hashing
        /// consistent with this tolerant Equals.
        /// </summary>
        private class PrecisaoComparer : System.Collections.Generic.IEqualityComparer<double>
        {
            public bool Equals(double x, double y) { return Math.Abs(x - y) < 1e-9; }
            public int GetHashCode(double obj) { return 0; }
        }
    }
}
