/*
 * Computes month counts, anniversary dates and due-date schedules for the rule held in a
 * RegParamVcto. L_ClcVctos2 sizes the arrays and gets the first date and anniversary day from
 * L_Clc1Vcto. It then fills the rest with L_ClcVctosPer, or for C_VctoRepa merges interest and
 * principal schedules with L_AgruparVctos2, before an optional DiaUtil adjustment. The date steps
 * rest on L_ProxAniv, L_ProxAnivDU, L_SomaCarencia and L_SomaPeriodos, all built on the month ends
 * from L_Mes. Methods are static and share no fields; most problems come back as non-zero int
 * codes, while MesesPular errors throw.
 */
using System;
using TELVOVIO.Dados;
using TELVOVIO.Util;
namespace TELVOVIO.Calc
{   
    public class Datas
    {
        /// <summary>
        /// Whole years between the dates; one is taken off when the end date falls earlier in its
        /// year (by month and day) than the start.
        /// </summary>
        public static int L_CalcIdade(DateTime Ci_DtIni, DateTime Ci_DtFim)
        {
            int result = Ci_DtFim.Year - Ci_DtIni.Year;

            // Month and day are packed as month*100+day so one comparison orders them: start 15
            // Aug 2000 (815) and end 10 Mar 2020 (310) give 20 − 1 = 19.
            if (Ci_DtIni.Month * 100 + Ci_DtIni.Day > Ci_DtFim.Month * 100 + Ci_DtFim.Day)
            {
                result -= 1;
            }
            return result;
        }
        /// <summary>
        /// Returns the last day of the month Ac_Nr months after Ac_Data's month by stepping one
        /// month further, taking day 1 and going back a day: 15 Mar 2021 with 0 gives 31 Mar, and
        /// with -1 gives 28 Feb. Adding a day number to such a month end is how the other methods
        /// land on a given day.
        /// </summary>
        public static DateTime L_Mes(DateTime Ac_Data, int Ac_Nr)
        {
            DateTime DtAux = Ac_Data.AddMonths(Ac_Nr + 1);
            return new DateTime(DtAux.Year, DtAux.Month, 1).AddDays(-1);
        }
        /// <summary>
        /// Counts month boundaries and drops one unless the end date is its month's last day: 10
        /// Jan to 31 Mar gives 2, and 10 Jan to 30 Mar gives 1.
        /// </summary>
        public static int L_ClcMeses(DateTime Ci_DtIni, DateTime Ci_DtFim)
        {
            int Result = (Ci_DtFim.Year * 12 + Ci_DtFim.Month) - (Ci_DtIni.Year * 12 + Ci_DtIni.Month);

            if (L_Mes(Ci_DtFim, 0) != Ci_DtFim)
            {
                Result -= 1;
            }
            return Result;
        }
        public static int L_Meses(DateTime Ci_DtIni, DateTime Ci_DtFim, bool Ci_Exato)
        {
            int Result = (Ci_DtFim.Year * 12 + Ci_DtFim.Month) - (Ci_DtIni.Year * 12 + Ci_DtIni.Month);
            // The first two tests together hold only when the start day is greater than the end
            // day. With Ci_Exato, 20 Jan to 10 Mar gives 1, while 10 Jan to 10 Mar stays 2.
            if ((Ci_DtIni.Day >= Ci_DtFim.Day) && (Ci_DtIni.Day + 1 != Ci_DtFim.Day + 1) & Ci_Exato)
            {
                Result -= 1;
            }

            return Result;
        }
        /// <summary>
        /// Takes DiaUtil.L_SomaDUC with Pd_DiaDF from the previous month's last day, or from the
        /// start month's last day if that result falls before Pd_DtIni. L_SomaPeriodos then moves
        /// Pd_QtddMes months on; 0 returns the found date.
        /// </summary>
        public static DateTime L_ProxAnivDU(DateTime Pd_DtIni, int Pd_QtddMes, int Pd_DiaDF, string Pd_CodPrc)
        {
            DateTime Result = DiaUtil.L_SomaDUC(L_Mes(Pd_DtIni, -1), Pd_DiaDF, Pd_CodPrc);
            if (Result < Pd_DtIni)
            {
                Result = DiaUtil.L_SomaDUC(L_Mes(Pd_DtIni, 0), Pd_DiaDF, Pd_CodPrc);
            }

            L_SomaPeriodos(Result, 0, RegParamVcto.ClPeriodo.C_Mensal_DU, Pd_CodPrc, Pd_DiaDF, Pd_QtddMes, out Result);
            return Result;
        }
        /// <summary>
        /// Adds a day number to a month's last day and, on overflow into the next month, falls back
        /// to the intended month's last day. With Pa_DiaAniv 0 the start's day is kept: 31 Jan 2021
        /// with 1 month gives 3 Mar, which falls back to 28 Feb. Otherwise the first Pa_DiaAniv on
        /// or after the start is found, then moved: 10 Jan, day 5 gives 5 Feb, then 5 Mar for 1
        /// month.
        /// </summary>
        public static DateTime L_ProxAniv(DateTime Pa_DtIni, int Pa_QtddMes, int Pa_DiaAniv)
        {
            DateTime DtAux;

            if (Pa_DiaAniv == 0)
            {
                DtAux = (L_Mes(Pa_DtIni, Pa_QtddMes - 1)).AddDays(Pa_DtIni.Day);
                if (Pa_DtIni.Day != DtAux.Day)
                    DtAux = L_Mes(DtAux, -1);
            }
            else
            {
                if (Pa_DiaAniv >= Pa_DtIni.Day)
                    DtAux = L_Mes(Pa_DtIni, -1).AddDays(Pa_DiaAniv);
                else
                    DtAux = L_Mes(Pa_DtIni, 0).AddDays(Pa_DiaAniv);

                if (Pa_DiaAniv != DtAux.Day)
                    DtAux = L_Mes(DtAux, -1);

                DtAux = L_Mes(DtAux, Pa_QtddMes - 1).AddDays(Pa_DiaAniv);
                if (Pa_DiaAniv != DtAux.Day)
                    DtAux = L_Mes(DtAux, -1);
            }

            return DtAux;
        }
        /// <summary>
        /// All five month-based types pass Sp_QtddPer to L_ProxAniv as a plain month count, so
        /// callers scale it, as L_ClcVctosPer does. Every path returns 0.
        /// </summary>
        public static int L_SomaPeriodos(DateTime Sp_DtIni, int Sp_DiaAniv, RegParamVcto.ClPeriodo Sp_TpPer, string Sp_CodPrc, int Sp_DiaDF, int Sp_QtddPer, out DateTime Sp_DtFim)
        {
            if (Sp_QtddPer == 0)
            {
                Sp_DtFim = Sp_DtIni;
                return 0;
            }
            switch (Sp_TpPer)
            {
                case RegParamVcto.ClPeriodo.C_Mensal:
                case RegParamVcto.ClPeriodo.C_Bimestral:
                case RegParamVcto.ClPeriodo.C_Trimestral:
                case RegParamVcto.ClPeriodo.C_Semestral:
                case RegParamVcto.ClPeriodo.C_Anual:
                    Sp_DtFim = L_ProxAniv(Sp_DtIni, Sp_QtddPer, Sp_DiaAniv);
                    break;
                case RegParamVcto.ClPeriodo.C_30Dias:
                    Sp_DtFim = Sp_DtIni.AddDays(Sp_QtddPer * 30);
                    break;
                case RegParamVcto.ClPeriodo.C_Semanal:
                    Sp_DtFim = Sp_DtIni.AddDays(Sp_QtddPer * 7);
                    break;
                case RegParamVcto.ClPeriodo.C_Mensal_DU:
                    // Sp_DtIni's day is ignored: the count restarts from the last day of the month
                    // before the target, as in L_ProxAnivDU.
                    Sp_DtFim = DiaUtil.L_SomaDUC(L_Mes(Sp_DtIni, Sp_QtddPer - 1), Sp_DiaDF, Sp_CodPrc);
                    break;
                default:
                    Sp_DtFim = Sp_DtIni;
                    break;
            }

            return 0;
        }
        /// <summary>
        /// With zero days, one period of the type is added: 7 or 30 days, or 1, 2, 3, 6 or 12
        /// months on the start's day. Otherwise C_DC adds calendar days and C_DU uses
        /// DiaUtil.L_SomaDUC. An empty code is tested first and returns 14, and any other basis
        /// returns -1, with Sc_DtFim left at DateTime.MinValue.
        /// </summary>
        private static int L_SomaCarencia(RegParamVcto.ClPeriodo Sc_TpPer, DateTime Sc_DtIni, int Sc_Dias, RegParamVcto.ClDayCountBasis Sc_DUDC, string Sc_CodPrc, out DateTime Sc_DtFim)
        {
            Sc_DtFim = DateTime.MinValue;

            if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Semanal))
            {
                Sc_DtFim = Sc_DtIni.AddDays(7);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_30Dias))
            {
                Sc_DtFim = Sc_DtIni.AddDays(30);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Mensal))
            {
                Sc_DtFim = L_ProxAniv(Sc_DtIni, 1, 0);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Bimestral))
            {
                Sc_DtFim = L_ProxAniv(Sc_DtIni, 2, 0);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Trimestral))
            {
                Sc_DtFim = L_ProxAniv(Sc_DtIni, 3, 0);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Semestral))
            {
                Sc_DtFim = L_ProxAniv(Sc_DtIni, 6, 0);
            }
            else if ((Sc_Dias == 0) && (Sc_TpPer == RegParamVcto.ClPeriodo.C_Anual))
            {
                Sc_DtFim = L_ProxAniv(Sc_DtIni, 12, 0);
            }
            else if (Sc_DUDC == RegParamVcto.ClDayCountBasis.C_DC)
            {
                Sc_DtFim = Sc_DtIni.AddDays(Sc_Dias);
            }
            else
            {
                if (Sc_CodPrc == string.Empty)
                {
                    return 14;
                }
                else if (Sc_DUDC != RegParamVcto.ClDayCountBasis.C_DU)
                {
                    return -1;
                }
                Sc_DtFim = DiaUtil.L_SomaDUC(Sc_DtIni, Sc_Dias, Sc_CodPrc);
            }
            return 0;
        }
        /// <summary>
        /// Chooses one rule by TpVctos, then by what the rule supplies, to set the first due date
        /// and the anniversary day later periods fall on.
        /// </summary>
        public static int L_Clc1Vcto(DateTime C1_DtBase,
                                     RegParamVcto C1_RegVcto,
                                     ref DateTime C1_Dt1Vcto,
                                     ref int C1_DiaAniv)
        {
            int Result = 0;
            if (C1_RegVcto.TpVctos == RegParamVcto.ClVcto.C_VctoVari)
            {
                C1_DiaAniv = C1_Dt1Vcto.Day;
                return Result;
            }
            else if (C1_RegVcto.TpVctos == RegParamVcto.ClVcto.C_1VctoAto)
            {
                // The MesesPular check sits in the other branch, so it does not apply here.
                C1_Dt1Vcto = C1_DtBase;
                C1_DiaAniv = C1_Dt1Vcto.Day;
            }
            else
            {
                // A caller-set date is kept and only the anniversary is derived. A month-end date
                // earlier in the month than the base day takes the base day: base 31 Jan with 28
                // Feb gives 31.
                if (C1_Dt1Vcto > DateTime.MinValue)
                {
                    if ((C1_RegVcto.DiaDF > 0) && (C1_Dt1Vcto.Day == C1_RegVcto.DiaDF))
                        C1_DiaAniv = C1_RegVcto.DiaDF;
                    else if ((C1_Dt1Vcto.Day < C1_DtBase.Day) && (L_Mes(C1_Dt1Vcto, 0) == C1_Dt1Vcto))
                        C1_DiaAniv = C1_DtBase.Day;
                    else
                        C1_DiaAniv = C1_Dt1Vcto.Day;
                }
                else if (C1_RegVcto.TpPer == RegParamVcto.ClPeriodo.C_Mensal_DU)
                {
                    // The first candidate is counted from the day after the base date. C1_DiaAniv
                    // stays as passed in this branch.
                    C1_Dt1Vcto = L_ProxAnivDU(C1_DtBase.AddDays(1), 0, C1_RegVcto.DiaDF, C1_RegVcto.CodPrc);
                    DateTime DtFechamento = C1_RegVcto.DiaFechamentoDUCU != RegParamVcto.ClDayCountBasis.C_DC ? L_ProxAnivDU(C1_DtBase, 0, C1_RegVcto.DiaFF, C1_RegVcto.CodPrc) : L_ProxAniv(C1_DtBase, 0, C1_RegVcto.DiaFF);
                    if (C1_Dt1Vcto <= DtFechamento)
                    {
                        C1_Dt1Vcto = L_ProxAnivDU(C1_Dt1Vcto.AddDays(1), 0, C1_RegVcto.DiaDF, C1_RegVcto.CodPrc);
                    }
                    Result = L_SomaPeriodos(C1_Dt1Vcto, 0, C1_RegVcto.TpPer, C1_RegVcto.CodPrc, C1_RegVcto.DiaDF, C1_RegVcto.QtddPer, out C1_Dt1Vcto);
                }
                else if (C1_RegVcto.DiaDF > 0)
                {
                    DateTime DtFechamento = C1_RegVcto.DiaFechamentoDUCU != RegParamVcto.ClDayCountBasis.C_DC ? L_ProxAnivDU(C1_DtBase, 0, C1_RegVcto.DiaFF, C1_RegVcto.CodPrc) : L_ProxAniv(C1_DtBase, 0, C1_RegVcto.DiaFF);
                    // DtAux is the first DiaDF on or after the closing date. If they coincide and
                    // QtddPer is 0, it moves a month on: closing 10 Mar with DiaDF 10 gives 10
                    // Apr.
                    DateTime DtAux = L_ProxAniv(DtFechamento, 0, C1_RegVcto.DiaDF);
                    if ((DtFechamento == DtAux) && (C1_RegVcto.QtddPer == 0))
                        DtAux = L_ProxAniv(DtFechamento, 1, C1_RegVcto.DiaDF);
                    Result = L_SomaPeriodos(DtAux, 0, C1_RegVcto.TpPer, C1_RegVcto.CodPrc, C1_RegVcto.DiaDF, C1_RegVcto.QtddPer, out C1_Dt1Vcto);
                    // Snapping back to DiaDF matters for 30-day and weekly periods, whose result
                    // can land on another day.
                    C1_Dt1Vcto = L_ProxAniv(C1_Dt1Vcto, 0, C1_RegVcto.DiaDF);
                    C1_DiaAniv = C1_RegVcto.DiaDF;
                }
                else
                {
                    DateTime TmpDt;
                    // A negative Dias is passed as 0, so the grace is one whole period, and is
                    // then taken off in calendar days. Monthly from base 10 Jan with Dias −5 gives
                    // 10 Feb, then 5 Feb, with anniversary 5.
                    Result = L_SomaCarencia(C1_RegVcto.TpPer, C1_DtBase, (C1_RegVcto.Dias < 0 ? 0 : C1_RegVcto.Dias), C1_RegVcto.DayCountBasis, C1_RegVcto.CodPrc, out TmpDt);

                    if (C1_RegVcto.Dias < 0)
                        TmpDt = TmpDt.AddDays(C1_RegVcto.Dias);

                    C1_DiaAniv = (C1_RegVcto.Dias != 0 ? TmpDt.Day : C1_DtBase.Day);
                    if (Result == 0)
                    {
                        Result = L_SomaPeriodos(TmpDt, C1_DiaAniv, C1_RegVcto.TpPer, C1_RegVcto.CodPrc, C1_RegVcto.DiaDF, C1_RegVcto.QtddPer, out C1_Dt1Vcto);
                    }
                }

                // This covers every case in this branch, including a caller-set date.
                if (C1_RegVcto.MesesPular.Trim() != string.Empty)
                {
                    VerificadorDeFaixas.ValorMaxMin[] faixa = VerificadorDeFaixas.ObterFaixa(C1_RegVcto.MesesPular);
                    if (faixa == null)
                    {
                        throw new Exception("erro na configuração do mês que pula, verifique a regra, se foi cadastrado corretamente os meses na regra.");
                    }
                    else
                    {
                        // This steps one period at a time until the month is allowed by the
                        // MesesPular range. A whole year with no allowed month means the range
                        // skips every month reached, which is a configuration error.
                        DateTime DtLimite = C1_Dt1Vcto.AddYears(1);
                        while (VerificadorDeFaixas.ValorEstaNaFaixa(faixa, C1_Dt1Vcto.Month) == 0)
                        {
                            Result = L_SomaPeriodos(C1_Dt1Vcto, C1_DiaAniv, C1_RegVcto.TpPer, C1_RegVcto.CodPrc, C1_RegVcto.DiaDF, 1, out C1_Dt1Vcto);
                            if (Result > 0)
                            {
                                break;
                            }
                            if (C1_Dt1Vcto > DtLimite)
                            {
                                throw new Exception("erro na configuração do mês que pula, verifique a regra, se foi cadastrado corretamente os meses na regra.");
                            }
                        }
                    }
                }
            }
            return Result;
        }
        /// <summary>
        /// calcula os vctos de acordo com as regras sendo revisados.
        /// </summary>
        private static int L_ClcVctosPer(RegParamVcto Ca_RegVcto, int Ca_DiaAniv,
                                         DateTime Ca_DtBase, DateTime Ca_Dt1Vcto, int Ca_QtddPar, ref DateTime[] Ca_VtVcto)
        {
            // Each later date is counted from index 0, not the previous date, so month-end
            // clamping does not carry over. With anniversary 0, 31 Jan gives 28 Feb then 31 Mar,
            // where chaining would give 28 Mar. Ca_VtVcto must hold Ca_QtddPar entries.
            int Result = 0;

            Array.Clear(Ca_VtVcto, 0, Ca_VtVcto.Length);

            if (Ca_Dt1Vcto == DateTime.MinValue)
                return 31;

            if (Ca_VtVcto.Length > 0)
                Ca_VtVcto[0] = Ca_Dt1Vcto;

            int Vm_NrVlr = 1;

            switch (Ca_RegVcto.TpPer)
            {
                case RegParamVcto.ClPeriodo.C_Mensal: Vm_NrVlr = 1; break;
                case RegParamVcto.ClPeriodo.C_Bimestral: Vm_NrVlr = 2; break;
                case RegParamVcto.ClPeriodo.C_Trimestral: Vm_NrVlr = 3; break;
                case RegParamVcto.ClPeriodo.C_Semestral: Vm_NrVlr = 6; break;
                case RegParamVcto.ClPeriodo.C_Anual: Vm_NrVlr = 12; break;
            }

            // Bimestral with PerPeriod 3 steps 6 months, and a PerPeriod of 0 counts as 1.
            // Non-month types step PerPeriod 30-day or 7-day periods.
            int Va_NrPer = Vm_NrVlr * (Ca_RegVcto.PerPeriod == 0 ? 1 : Ca_RegVcto.PerPeriod);
            int Vm_QtddMes = Va_NrPer;
            // There is no blank check here, so ObterFaixa must return non-null for whatever
            // MesesPular holds.
            VerificadorDeFaixas.ValorMaxMin[] faixa = VerificadorDeFaixas.ObterFaixa(Ca_RegVcto.MesesPular);
            if (faixa == null)
            {
                throw new Exception("erro na configuração do mês que pula, verifique a regra, se foi cadastrado corretamente os meses na regra.");
            }
            DateTime tmpDt;
            for (int i = 1; i < Ca_QtddPar; i++)
            {
                // recalcula o qtdd meses para poder somar a qtd de meses a partir do vencimento principal e não do vencimento
                // principal da iteração
                do
                {
                    // Vm_QtddMes keeps skipped steps, so later dates continue past them. Monthly
                    // from 10 Jan with February excluded gives 10 Mar, then 10 Apr.
                    Result = L_SomaPeriodos(Ca_VtVcto[0], Ca_DiaAniv, Ca_RegVcto.TpPer, Ca_RegVcto.CodPrc, Ca_RegVcto.DiaDF, Vm_QtddMes, out tmpDt);
                    if (Result > 0)
                    {
                        // retorna em caso de erro, evitando estouro de índice da tabela.
                        return Result;
                    }
                    Vm_QtddMes += Va_NrPer;
                }
                while (VerificadorDeFaixas.ValorEstaNaFaixa(faixa, tmpDt.Month) == 0);

                Ca_VtVcto[i] = tmpDt;
            }
            return Result;
        }
        public static int L_ClcVctos(DateTime Cv_DtBase, RegParamVcto Cv_RegVcto, int Cv_QtddParc,
                                     ref DateTime Cv_Dt1Vcto, ref DateTime[] Cv_VtVcto)
        {
            // The second rule, type array and cap are read only when TpVctos is C_VctoRepa.
            ClTpParc[] VtTpParc = new ClTpParc[0];      // Tipos de parcelas
            DateTime Dt1VctoA = DateTime.MinValue;      // Primeiro vcto anual
            return L_ClcVctos2(Cv_DtBase, Cv_RegVcto, Cv_QtddParc, ref Cv_Dt1Vcto, ref Cv_VtVcto, null, ref Dt1VctoA, ref VtTpParc, 0);
        }
        public static int L_ClcVctos2(DateTime Cv_DtBase, RegParamVcto Cv_RegVcto, int Cv_QtddParc,
                                     ref DateTime Cv_Dt1Vcto, ref DateTime[] Cv_VtVcto,
                                     RegParamVcto Cv_RegVctoA, ref DateTime Cv_Dt1VctoA, ref ClTpParc[] Cv_VtTpParc, int Cv_QtdC)
        {
            DateTime[] VtVctoPr = new DateTime[0];
            DateTime[] VtVctoJr = new DateTime[0];
            int Val = 0, Vm_DiaAniv = 0;

            if (Cv_RegVcto.TpVctos != RegParamVcto.ClVcto.C_VctoVari)
            {
                Array.Resize(ref VtVctoPr, Cv_QtddParc);
                Array.Resize(ref VtVctoJr, Cv_QtddParc);
                Array.Resize(ref Cv_VtVcto, Cv_QtddParc);
                Array.Clear(Cv_VtVcto, 0, Cv_VtVcto.Length);

                // calcula o primeiro vencimento
                Val = L_Clc1Vcto(Cv_DtBase, Cv_RegVcto, ref Cv_Dt1Vcto, ref Vm_DiaAniv);
                // A first due date at a month end with DiaDF past 28, or later than the
                // anniversary, keeps DiaDF for the plain schedule. The mixed interest and principal
                // schedule takes the first date's day, as below.
                if ((Vm_DiaAniv < Cv_RegVcto.DiaDF || Cv_RegVcto.DiaDF > 28) && Cv_RegVcto.TpVctos != RegParamVcto.ClVcto.C_VctoRepa)
                {
                    // With DiaDF 31 and a first date of 30 Apr with anniversary 30, the
                    // anniversary becomes 31, so later months reach 31 where it exists. The jump
                    // only skips the C_VctoRepa block.
                    if (Cv_Dt1Vcto == L_Mes(Cv_Dt1Vcto, 0))
                    {
                        Vm_DiaAniv = Cv_RegVcto.DiaDF;
                        goto Lbl_Continua;
                    }
                }
                if (Cv_RegVcto.TpVctos == RegParamVcto.ClVcto.C_VctoRepa)
                {
                    // The principal schedule starts at the caller's Cv_Dt1VctoA, which is not
                    // computed here, so an unset value yields 31.
                    Vm_DiaAniv = Cv_Dt1Vcto.Day;

                    Array.Resize(ref Cv_VtTpParc, Cv_QtddParc);
                    if (Val == 0)
                        Val = L_ClcVctosPer(Cv_RegVcto, Vm_DiaAniv, Cv_DtBase, Cv_Dt1Vcto, Cv_QtddParc, ref VtVctoJr);
                    if (Val == 0)
                        Val = L_ClcVctosPer(Cv_RegVctoA, Vm_DiaAniv, Cv_DtBase, Cv_Dt1VctoA, Cv_QtddParc, ref VtVctoPr);
                    L_AgruparVctos2(VtVctoPr, VtVctoJr, Cv_QtddParc, ref Cv_VtVcto, ref Cv_VtTpParc, Cv_RegVcto.TpVctos, Cv_QtdC);
                }
            Lbl_Continua:
                // acha os vencimentos dos tipos de calculo, primeiro Revisão
                if (Val == 0 && Cv_RegVcto.TpVctos != RegParamVcto.ClVcto.C_VctoRepa)
                {
                    Val = L_ClcVctosPer(Cv_RegVcto, Vm_DiaAniv, Cv_DtBase, Cv_Dt1Vcto, Cv_QtddParc, ref Cv_VtVcto);
                }
            }
            else
            {
                // verifica todos os vetores se estão em branco
                for (int i = 0; i < Cv_QtddParc; i++)
                {
                    if (Cv_VtVcto[i] == DateTime.MinValue)
                    {
                        Val = 16;
                        break;
                    }
                }
            }
            // This runs whatever Val holds. Other AjustDU values leave the dates untouched.
            if (Cv_RegVcto.AjustDU == RegParamVcto.ClAjustDU.C_AjustaPU ||
                Cv_RegVcto.AjustDU == RegParamVcto.ClAjustDU.C_AjustaAU)
            {
                for (int i = 0; i < Cv_QtddParc; i++)
                {
                    if (Cv_RegVcto.AjustDU == RegParamVcto.ClAjustDU.C_AjustaPU)
                        Cv_VtVcto[i] = DiaUtil.L_PUC(Cv_VtVcto[i], Cv_RegVcto.CodPrc);
                    else if (Cv_RegVcto.AjustDU == RegParamVcto.ClAjustDU.C_AjustaAU)
                        Cv_VtVcto[i] = DiaUtil.L_AUC(Cv_VtVcto[i], Cv_RegVcto.CodPrc);
                }
            }
            return Val;
        }
        /// <summary>
        /// Gives 0 when deslocada; otherwise the calendar days, or months times 30 when
        /// p3060Aniversario is set and the date falls exactly on the monthly anniversary. For 10
        /// Jan to 10 Feb 2021 that gives 30 rather than 31.
        /// </summary>
        public static int L_ClcCarencia(DateTime pDatabase, DateTime pData1Vcto, bool pCarenciaDeslocada, bool p3060Aniversario)
        {
            if (pCarenciaDeslocada)
                return 0;

            TimeSpan Result = pData1Vcto - pDatabase;

            int VmMeses = Convert.ToInt32(Matemati.L_Round(Result.Days / 30d, 0));
            if ((L_ProxAniv(pDatabase, VmMeses, 0) == pData1Vcto) & p3060Aniversario)
                return (VmMeses * 30);

            return (Result.Days);
        }
        public static void L_AgruparVctos2(DateTime[] Av_VtVctoPr, DateTime[] Av_VtVctoJr, int Av_QtddParc,
                                           ref DateTime[] Av_VtVcto, ref ClTpParc[] Av_VtTpParc, RegParamVcto.ClVcto Av_ClVcto, int Av_QtdC)
        {
            // Takes one principal date per pass. With four slots, principal 10 Mar, 10 Jun, 10
            // Sep, 10 Dec and interest 10 Jan to 10 Apr give Jan and Feb as Interest, Mar as
            // PrincipalWithInterest and Apr as Interest; the remaining principal dates find no
            // slot.
            int Vm_NrVctoAg_, Vm_NrVctoN_, Vm_NrVctoP;

            Vm_NrVctoN_ = Vm_NrVctoP = Vm_NrVctoAg_ = 0;
            while (Vm_NrVctoP < Av_QtddParc)
            {
                // Interest dates earlier than the current principal date go in first as
                // interest-only, each at the next free index, until the interest dates run out.
                // Av_QtdC caps how many interest dates are taken.
                while (Vm_NrVctoN_ < Av_VtVctoJr.Length && Av_VtVctoPr[Vm_NrVctoP] > Av_VtVctoJr[Vm_NrVctoN_] && Av_VtVctoJr[Vm_NrVctoN_] != DateTime.MinValue && (Av_QtdC <= 0 || (Vm_NrVctoN_ <= Av_QtdC)))
                {
                    if (Vm_NrVctoAg_ < Av_QtddParc)
                    {
                        Av_VtVcto[Vm_NrVctoAg_] = Av_VtVctoJr[Vm_NrVctoN_];
                        Av_VtTpParc[Vm_NrVctoAg_] = ClTpParc.Interest;
                    }
                    Vm_NrVctoAg_++;
                    Vm_NrVctoN_++;
                }
                if (Vm_NrVctoAg_ < Av_QtddParc)
                {
                    // A matching interest date is used once for both dates and consumed. Otherwise
                    // the principal date stands alone.
                    if (Vm_NrVctoN_ < Av_VtVctoJr.Length && Av_VtVctoPr[Vm_NrVctoP] == Av_VtVctoJr[Vm_NrVctoN_])
                    {
                        Av_VtVcto[Vm_NrVctoAg_] = Av_VtVctoJr[Vm_NrVctoN_];
                        Av_VtTpParc[Vm_NrVctoAg_] = ClTpParc.PrincipalWithInterest;
                        Vm_NrVctoN_++;
                    }
                    else
                    {
                        Av_VtVcto[Vm_NrVctoAg_] = Av_VtVctoPr[Vm_NrVctoP];
                        Av_VtTpParc[Vm_NrVctoAg_] = (Av_ClVcto == RegParamVcto.ClVcto.C_VctoRepa ? ClTpParc.C_Pr : ClTpParc.C_OutAu);
                    }
                }
                // The counters advance even when the output is full, so dates past the last slot
                // are dropped, not written.
                Vm_NrVctoAg_++;
                Vm_NrVctoP++;
            }
        }
    }
}
