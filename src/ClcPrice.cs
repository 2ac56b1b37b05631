/*
 * Derives a per-unit installment factor that includes IOC. It prices a notional 1,000,000 loan
 * with a Price installment and builds monthly due dates. CalcUtil.L_PrinsParc then splits each
 * installment into principal at the schedule's compound internal rate, IOC is computed on that
 * schedule, and the installment is grossed up by it.
 */
using System;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class ClcPrice
    {
        public double CalcPrice(int Pp_QtddPar, int Pp_DiasCar, int Pp_NMesCar, char Pp_TpFJ, double Pp_TxClcAM, DateTime Pp_DtBase)
        {
            System.DateTime[] Pm_NDtVcto = new DateTime[Pp_QtddPar];
            double[] Pm_NVlrPrinc;
            double[] Pm_NVlrParc = new double[Pp_QtddPar];
            double[] Pm_NVlrJr = new double[Pp_QtddPar];
            double[] Pm_VarTxJrPrinc = new double[Pp_QtddPar];
            DateTime Pm_DtVcto1 = new DateTime();
            RegParamVcto Pm_PrmDtVcto = new RegParamVcto(RegParamVcto.ClVcto.C_Vari1Vcto, RegParamVcto.ClPeriodo.C_Mensal,
                RegParamVcto.ClDayCountBasis.C_DC, RegParamVcto.ClAjustDU.C_NaoAjusta, "", Pp_DiasCar, 0, 0, 0, Pp_NMesCar, "");

            Datas.L_ClcVctos(Pp_DtBase, Pm_PrmDtVcto, Pp_QtddPar, ref Pm_DtVcto1, ref Pm_NDtVcto);
            // Zero grace days fall back to 30 for the Price factor.
            int Pm_DiasAno = Pp_DiasCar == 0 ? 30 : Pp_DiasCar;

            double Pm_VlrParcPar = 1000000.0 * Matemati.L_FtrPrice(Pp_TxClcAM, Pp_QtddPar, Pm_DiasAno);
            for (int Pm_I = 0; Pm_I < Pp_QtddPar; Pm_I++)
                Pm_NVlrParc[Pm_I] = Pm_VlrParcPar;


            Juros Pm_RegParamJr = new Juros();
            Pm_RegParamJr.FmJuros = ClFmJuros.C_PorDentro;
            Pm_RegParamJr.TpPer = ClPerJr.C_JrAnual;
            Pm_RegParamJr.TpSC = InterestSystemKind.C_Composto;

            CalcUtil.L_PrinsParc(ClPrincParc.Amortizacao, ClParcela.ProprioVtParc, 1000000, Pp_QtddPar, Pp_DtBase, Pm_NVlrParc,
                Pm_RegParamJr, CalcIRR.ComputeIrrCompound(1000000, Pp_DtBase, Pm_NVlrParc, Pm_NDtVcto, 0, 360, CalcIRR.DayCountConvention.CalendarDays, ""), Pm_NDtVcto, out Pm_NVlrPrinc);

            //Calcular o IOC
            CalcIOC Pm_CalcIOC = new CalcIOC(IocKind.Ioc2219);
            CalcIOC.PmEmpr pO_PermisDifIoc = CalcIOC.PmEmpr.Normal;

            // 'J' selects the legal-entity rate; any other character selects the individual rate.
            Pm_CalcIOC.aliqIoc = CalcIOC.L_ObterAlicotaIOC(IocKind.Ioc2219, Pp_TpFJ == 'J' ? CalcIOC.PersonKind.Juridica : CalcIOC.PersonKind.Fisica,
                Pp_DtBase, 0.0, string.Empty, ref pO_PermisDifIoc, Pm_CalcIOC.ParamIoc);
            // The per-installment IOC array is sized to the count and zeroed before L_IocD2219B
            // fills it.
            Array.Resize(ref Pm_CalcIOC.iocPerInstallment, Pp_QtddPar);
            Array.Clear(Pm_CalcIOC.iocPerInstallment, 0, Pm_CalcIOC.iocPerInstallment.Length);

            double Pm_VIocCalc = Pm_CalcIOC.L_IocD2219B(1000000, Pp_QtddPar, Pp_DtBase,
                Pm_NDtVcto,
                Pm_NVlrPrinc, Pm_RegParamJr, Pp_TxClcAM, Pm_NVlrParc, ClPrincParc.Amortizacao, ref Pm_NVlrJr, ref Pm_VarTxJrPrinc);

            //**** FIM COBRANÇA do IOC ************

            double Pp_VlrAFin = Pm_VlrParcPar * (1 + Pm_VIocCalc / (1000000 - Pm_VIocCalc));
            // The gross-up equals installment × 1,000,000 / (1,000,000 − IOC), scaled back by the
            // notional. An installment of 100,000 with IOC of 30,000 gives about 0.103093.
            return Pp_VlrAFin / 1000000;
        }
    }
}
