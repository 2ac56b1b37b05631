/*
 * Static helpers shared by the expense and pricing calculators. They read one component of the
 * calculation data by enum, convert an interest period into days, split each installment into its
 * principal share, and give the present value of a level installment. Expense components are read
 * from their own calculators, so those calculators must run before another one uses them as a
 * base.
 */
using System;
using Excel.FinancialFunctions;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CalcUtil
    {
        /// <summary>
        /// Selects the figure of IDadosCalc that RecuperaValorCalc returns; the last six name the
        /// calculated value of an expense or tax rather than a loan amount.
        /// </summary>
        public enum ComponentesCalc { Option, InstallmentValue, RequestedValue, InstallmentCount, VlrBruto, IocTax, TacFee, VlrSeguro, CpmfValue, Expense3Value, Expense4Value};
        public enum TipoIntervaloDespesa {NaoDefinido, Valor, Percentual}

        /// <summary>
        /// Any value outside the enum falls back to the requested amount.
        /// </summary>
        public static double RecuperaValorCalc(ComponentesCalc pEmqualvalor, IDadosCalc pDadosCalc)
        {
        switch (pEmqualvalor)
            {
            case ComponentesCalc.Option: return pDadosCalc.OptionAmount;
            case ComponentesCalc.InstallmentValue: return pDadosCalc.VlrParc;
            case ComponentesCalc.RequestedValue: return pDadosCalc.RequestedAmount;
            case ComponentesCalc.InstallmentCount: return pDadosCalc.InstallmentCount;
            case ComponentesCalc.VlrBruto: return pDadosCalc.VlrBruto;
            case ComponentesCalc.IocTax: return pDadosCalc.Ioc.ValorCalculado;
            case ComponentesCalc.TacFee: return pDadosCalc.TacFee.ValorCalculado;
            case ComponentesCalc.VlrSeguro: return pDadosCalc.Seguro.ValorCalculado;
            case ComponentesCalc.CpmfValue: return pDadosCalc.Cpmf.ValorCalculado;
            case ComponentesCalc.Expense3Value: return pDadosCalc.Despesa3.ValorCalculado;
            case ComponentesCalc.Expense4Value: return pDadosCalc.Despesa4.ValorCalculado;
            default: return pDadosCalc.RequestedAmount;
            }
        }

        /// <summary>
        /// Callers divide elapsed days by this, so 45 calendar days under monthly interest become
        /// 1.5 periods.
        /// </summary>
        public static double InterestPeriodDays(ClPerJr TpPer)
        {
        switch (TpPer)
            {
            case ClPerJr.C_JrMensal: return 30;
            case ClPerJr.C_JrAnual: return 360;
            default: return 1;
            }
        }

        public static void L_PrinsParc(ClPrincParc Pp_TpPrinc, ClParcela Ct_TpClcParc, double Pp_VlrOper, int Pp_QtddParc, DateTime Pp_DtBase, double[] Pp_VtParc,
            Juros Pp_Juros, double Pp_TxJuros, DateTime[] Pp_DtVcto, out double[] Pp_VtPrinc)
        {
        // Passes no day-count base, so the balance branch counts calendar days.
        L_PrinsParc(Pp_TpPrinc, Ct_TpClcParc, Pp_VlrOper, Pp_QtddParc, Pp_DtBase, Pp_VtParc,
            Pp_Juros, Pp_TxJuros, Pp_DtVcto, out Pp_VtPrinc, null);
        }

        /// <summary>
        /// Fills Pp_VtPrinc with one principal per installment, rounded to cents; Pp_VtParc and
        /// Pp_DtVcto need at least Pp_QtddParc entries. Amortizacao is tested first, then
        /// PrincipalFinal and ParcelaVRGFinal, then the balance modes; if none matches, the array
        /// stays all zero.
        /// </summary>
        public static void L_PrinsParc(ClPrincParc Pp_TpPrinc, ClParcela Ct_TpClcParc, double Pp_VlrOper, int Pp_QtddParc, DateTime Pp_DtBase, double[] Pp_VtParc,
            Juros Pp_Juros, double Pp_TxJuros, DateTime[] Pp_DtVcto, out double[] Pp_VtPrinc, ClBaseClcJr? pBaseClc)
        {
            Pp_VtPrinc = new double[Pp_QtddParc];
            double Pm_ClcDiasPer = InterestPeriodDays(Pp_Juros.TpPer);

            // Each installment is discounted to the base date by the L_Fin factor for the periods
            // up to its due date; simple interest charged up front (C_PorFora) multiplies by two
            // minus the factor instead.
            if ((Pp_TpPrinc == ClPrincParc.Amortizacao))
            {
                double Pm_Tot = 0, Pm_Dif;
                for (int Pm_I = 0; Pm_I < Pp_QtddParc; Pm_I++)
                {
                    if (Pp_Juros.FmJuros == ClFmJuros.C_PorFora && Pp_Juros.TpSC == InterestSystemKind.Simples)
                        Pp_VtPrinc[Pm_I] = Matemati.L_Round(Pp_VtParc[Pm_I] * (2 - Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta, ((Pp_DtVcto[Pm_I]) - Pp_DtBase).TotalDays / Pm_ClcDiasPer)), 2);
                    else
                        Pp_VtPrinc[Pm_I] = Matemati.L_Round(Pp_VtParc[Pm_I] / Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta, ((Pp_DtVcto[Pm_I]) - Pp_DtBase).TotalDays / Pm_ClcDiasPer), 2);

                    Pm_Tot += Pp_VtPrinc[Pm_I];
                }
                // Rounding leaves the total a few cents off, and the gap goes to the last
                // installment that is not zero after rounding: 1000.00 against 999.99 adds 0.01
                // there.
                Pm_Dif = Pp_VlrOper - Pm_Tot;
                if (Pm_Dif == 0) return;
                for (int Pm_I = Pp_QtddParc - 1; Pm_I >= 0; Pm_I--)
                    if (Matemati.L_Round(Pp_VtParc[Pm_I], 2) != 0)
                    {
                        Pp_VtPrinc[Pm_I] = Matemati.L_Round(Pp_VtPrinc[Pm_I] + Pm_Dif, 2);
                        return;
                    }
            }
            else
                if (Ct_TpClcParc == ClParcela.PrincipalFinal)
                {
                    // Only the last installment carries principal, so Pp_QtddParc must be at least
                    // one.
                    for (int Pm_I = 0; Pm_I < Pp_QtddParc; Pm_I++)
                        Pp_VtPrinc[Pm_I] = 0;
                    Pp_VtPrinc[Pp_QtddParc - 1] = Matemati.L_Round(Pp_VlrOper, 2);
                    return;
                }
                else
                    if (Ct_TpClcParc == ClParcela.ParcelaVRGFinal)
                    {
                        double[] Pm_SldDev;
                        double[] Pm_VJrParc = new double[Pp_QtddParc];
                        double[] Pm_VParcPwm = new double[Pp_QtddParc];
                        Pm_SldDev = new double[Pp_QtddParc];
                        // First-period days beyond 30 stretch the first accrual: a first due date
                        // 45 days out raises the one-period factor to the power 45/30.
                        double Pm_DiasPwm = (Pp_DtVcto[0]).Subtract(Pp_DtBase).TotalDays - 30;
                        if (Pm_DiasPwm < 0) Pm_DiasPwm = 0;

                        // Each step accrues interest on the previous balance and subtracts the
                        // installment. Worked through, the principal equals previous balance minus
                        // new balance, with the operation value as the opening balance. No final
                        // cent adjustment is made here.
                        for (int Pm_I = 0; Pm_I < Pp_VtPrinc.Length; Pm_I++)
                        {
                            if (Pm_I > 0)
                                Pm_DiasPwm = 0;
                            Pm_VJrParc[Pm_I] = System.Math.Round(Pp_VlrOper * Matemati.L_Pot(Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta, 1), (Pm_DiasPwm + 30) / 30), 2); //Juros do PWM

                            if (Pm_I == 0)
                            {
                                Pm_VJrParc[Pm_I] = System.Math.Round(Pm_VJrParc[Pm_I] - Pp_VtParc[Pm_I], 2);
                                Pm_SldDev[Pm_I] = Pm_VJrParc[Pm_I];
                                Pm_VParcPwm[Pm_I] = Math.Round(Pp_VtParc[Pm_I] - (Pp_VlrOper - Pm_SldDev[Pm_I]), 2);
                                Pp_VtPrinc[Pm_I] = System.Math.Round(Pp_VtParc[Pm_I] - Pm_VParcPwm[Pm_I], 2);
                            }
                            else
                            {
                                Pm_VJrParc[Pm_I] = System.Math.Round(Pm_SldDev[Pm_I - 1] * Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta, 1), 2); //Juros do PWM
                                Pm_SldDev[Pm_I] = System.Math.Round(Pm_VJrParc[Pm_I] - Pp_VtParc[Pm_I], 2);
                                Pm_VParcPwm[Pm_I] = Math.Round(Pp_VtParc[Pm_I] - (Pm_SldDev[Pm_I - 1] - Pm_SldDev[Pm_I]), 2);
                                Pp_VtPrinc[Pm_I] = System.Math.Round(Pp_VtParc[Pm_I] - Pm_VParcPwm[Pm_I], 2);
                            }

                        }
                        return;
                    }
                    else if (Pp_TpPrinc == ClPrincParc.SaldoDevedor || Pp_TpPrinc == ClPrincParc.SldDevInclJrCar)
                {
                    // Pm_SldDev is the principal repaid so far and Pm_VlrPwm the deferred
                    // interest; the outstanding balance is the operation value plus deferred
                    // interest minus repaid principal.
                    double Pm_SldDev = 0;
                    double Pm_VlrPwm = 0;
                    DateTime Pm_DtPgtoAnt = Pp_DtBase;
                    for (int Pm_I = 0; Pm_I < Pp_QtddParc; Pm_I++)
                    {
                        double Pm_VlrJr;
                        // Interest runs from the previous due date, or from the base date for the
                        // first installment. A C_252 base counts the period with DiaUtil.L_DUC,
                        // any other base counts calendar days.
                        if ((pBaseClc != null) && (pBaseClc == ClBaseClcJr.C_252) && (pBaseClc.HasValue))
                            Pm_VlrJr = Matemati.L_Round((Pp_VlrOper + Pm_VlrPwm - Pm_SldDev) *
                                (Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta,
                                DiaUtil.L_DUC(Pm_DtPgtoAnt, Pp_DtVcto[Pm_I])/ Pm_ClcDiasPer) - 1), 2);
                        else
                            Pm_VlrJr = Matemati.L_Round((Pp_VlrOper + Pm_VlrPwm - Pm_SldDev) *
                                (Matemati.L_Fin(Pp_TxJuros, Matemati.FinancialReturnType.Fator, Pp_Juros.TpSC, Matemati.FinancialReturnType.DecPartePreta,
                                ((Pp_DtVcto[Pm_I]) - Pm_DtPgtoAnt).TotalDays / Pm_ClcDiasPer) - 1), 2);

                        // Only SaldoDevedor caps interest at the installment and defers the
                        // excess, leaving that principal at zero; SldDevInclJrCar takes the full
                        // interest.
                        if (Pp_TpPrinc == ClPrincParc.SaldoDevedor)
                            if (Pm_VlrJr > Pp_VtParc[Pm_I])
                            {
                                Pm_VlrPwm = Pm_VlrPwm + Pm_VlrJr - Pp_VtParc[Pm_I];
                                Pm_VlrJr = Pp_VtParc[Pm_I];
                            }
                            else
                                if (Pm_VlrPwm > 0)
                            {
                                // Installment 100, interest 80 and deferred 30: 20 is paid down
                                // and counted as interest, so principal is 0 and 10 stays
                                // deferred.
                                double Pm_AmrVlrPwm = (Pp_VtParc[Pm_I] - Pm_VlrJr) < Pm_VlrPwm ? (Pp_VtParc[Pm_I] - Pm_VlrJr) : Pm_VlrPwm;
                                Pm_VlrJr = Pm_VlrJr + Pm_AmrVlrPwm;
                                Pm_VlrPwm = Pm_VlrPwm - Pm_AmrVlrPwm;
                            }
                        Pp_VtPrinc[Pm_I] = Matemati.L_Round(Pp_VtParc[Pm_I] - Pm_VlrJr, 2);
                        Pm_SldDev = Pm_SldDev + Pp_VtPrinc[Pm_I];
                        Pm_DtPgtoAnt = Pp_DtVcto[Pm_I];
                    }
                    // The last principal absorbs the gap, so the principals add up to the
                    // operation value.
                    Pp_VtPrinc[Pp_QtddParc - 1] = Matemati.L_Round(Pp_VtPrinc[Pp_QtddParc - 1] + Pp_VlrOper - Pm_SldDev, 2);
                    return;
                }
        }

        /// <summary>
        /// pTaxa is a percent per period and payments fall at period end. 1% over 12 installments
        /// of 100 gives 1125.51.
        /// </summary>
        public static double CalcularValorPresente(double pTaxa, int pPrazo, double pValorParcela)
        {
            return Math.Round(Financial.Pv(pTaxa / 100, pPrazo, pValorParcela * -1, 0, PaymentDue.EndOfPeriod), 2);
        }
    }
}
