/*
 * Solves simple- or compound-interest cash flows for whichever unknown the caller leaves out. With
 * a zero principal it returns the present value of the installments. Otherwise a zero first
 * installment asks for the level installment that repays the principal, and a zero rate asks for
 * the rate, found by Newton iteration and returned as a percentage per base period.
 * SomaBrutoEPrazo first totals the installments and turns due dates into day counts, in calendar
 * or business days. L_FluxoVar builds a variable schedule on these solvers: it discounts the fixed
 * installments out of the option amount, gets the level installment that covers the rest over the
 * free dates, and merges it back into the schedule.
 */
using System;
using TELVOVIO.Util;
using JDErro = TELVOVIO.Util.JDErro;
using RetFin = TELVOVIO.Util.Matemati.FinancialReturnType;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Utilizado para implementar a TIR Simples e Composta.
    /// </summary>
    public class CalcIRR : MarshalByRefObject
    {
        /// <summary>
        /// Enumerador.
        /// </summary>
        public enum DayCountConvention
        {
            /// <summary>
            /// Dias Corridos.
            /// </summary>
            CalendarDays,
            /// <summary>
            /// Dias Uteis.
            /// </summary>
            BusinessDays
        }

        /// <summary>
        /// Iteration cap shared by every solver loop below; going past it makes the loop call
        /// JDErro.GerarErro(105).
        /// </summary>
        private const int MAXLOOPING = 250;

        /// <summary>
        /// Fills Parm_PerDias, which must hold at least Parm_DtVcto.Length entries, with each due
        /// date's distance from Parm_DtBase. It also returns the plain sum of every value in
        /// Parm_VlrParc, whose length need not match the date count. A due date before the base
        /// date gives a negative count.
        /// </summary>
        private static void SomaBrutoEPrazo(out double Parm_Bruto, ref double[] Parm_PerDias, double[] Parm_VlrParc, DateTime Parm_DtBase, DateTime[] Parm_DtVcto, DayCountConvention Parm_DUDC, string Parm_CodPrc)
        {
            Parm_Bruto = 0;
            foreach (double iVlrParc in Parm_VlrParc)
                Parm_Bruto += iVlrParc;

            // Calendar mode uses TotalDays, so time-of-day parts yield fractional counts; business
            // mode defers to DiaUtil.L_DUC with the region code.
            if (Parm_DUDC == DayCountConvention.CalendarDays)
                for (int i = 0; i < Parm_DtVcto.Length; i++)
                    Parm_PerDias[i] = Parm_DtVcto[i].Subtract(Parm_DtBase).TotalDays;

            else
                for (int i = 0; i < Parm_DtVcto.Length; i++)
                    Parm_PerDias[i] = DiaUtil.L_DUC(Parm_DtBase, Parm_DtVcto[i], Parm_CodPrc);
        }

        /// <summary>
        /// Calcula a TIR conforme tipo especificado de Taxa, Simples ou Composta.
        /// </summary>
        /// <param name="Ir_TpIrr">Tipo de Taxa selecionado.</param>
        /// <param name="pFmJuros">Forma de Juros: Complemento ou Antecipado.</param>
        /// <param name="Ir_VlrPres">Valor Principal.</param>
        /// <param name="Ir_DtBase">Data Base.</param>
        /// <param name="Ir_VlrParc">Valores das Parcelas.</param>
        /// <param name="Ir_DtVcto">Datas Vencimento.</param>
        /// <param name="Ir_TxEfet">Taxa Efetiva.</param>
        /// <param name="Ir_BaseClc">Base de Calculo.</param>
        /// <param name="Ir_DUDC">Calcula baseado nos Dias Corridos ou Dias Uteis.</param>
        /// <param name="Ir_CodPrc">Código da Região.</param>
        /// <returns>Taxa TIR Simples/Composta.</returns>
        public static double ComputeIrr(InterestSystemKind Ir_TpIrr, ClFmJuros pFmJuros, double Ir_VlrPres, DateTime Ir_DtBase,
                                   double[] Ir_VlrParc, DateTime[] Ir_DtVcto, double Ir_TxEfet, double Ir_BaseClc,
                                   DayCountConvention Ir_DUDC,
                                   string Ir_CodPrc)
        {
            // Any kind other than C_Simples takes the compound path, which ignores pFmJuros.
            return Ir_TpIrr == InterestSystemKind.C_Simples
                       ? ComputeIrrSimple(Ir_VlrPres, Ir_DtBase, Ir_VlrParc, Ir_DtVcto, Ir_TxEfet, Ir_BaseClc, Ir_DUDC, Ir_CodPrc,
                                pFmJuros)
                       : ComputeIrrCompound(Ir_VlrPres, Ir_DtBase, Ir_VlrParc, Ir_DtVcto, Ir_TxEfet, Ir_BaseClc, Ir_DUDC, Ir_CodPrc);
        }

        /// <summary>
        /// Cálcula a TIR em taxa Composta
        /// </summary>
        /// <param name="Ir_VlrPres">Valor Principal.</param>
        /// <param name="Ir_DtBase">Data Base.</param>
        /// <param name="Ir_VlrParc">Valores das Parcelas.</param>
        /// <param name="Ir_DtVcto">Datas Vencimento.</param>
        /// <param name="Ir_TxEfet">Taxa Efetiva.</param>
        /// <param name="Ir_BaseClc">Base de Calculo.</param>
        /// <param name="Ir_DUDC">Calcula baseado nos Dias Corridos ou Dias Uteis.</param>
        /// <param name="Ir_CodPrc">Código da Região.</param>
        public static double ComputeIrrCompound(double Ir_VlrPres, DateTime Ir_DtBase, double[] Ir_VlrParc, DateTime[] Ir_DtVcto,
                                    double Ir_TxEfet, double Ir_BaseClc, DayCountConvention Ir_DUDC, string Ir_CodPrc)
        {
            // Ir_VlrParc must have at least as many entries as Ir_DtVcto, since the loops index it
            // by due-date position.
            var d = new double[Ir_DtVcto.Length];
            int qtd = Ir_DtVcto.Length;

            SomaBrutoEPrazo(out double bruto, ref d, Ir_VlrParc, Ir_DtBase, Ir_DtVcto, Ir_DUDC, Ir_CodPrc);

            // Zero principal switches to valuation: each installment is divided by the compound
            // factor Matemati.L_Fin gives for Ir_TxEfet over d[i] / Ir_BaseClc periods, and the
            // sum is returned as a present value, not a rate.
            if (Ir_VlrPres == 0)
            {
                double result = 0;
                for (int i = 0; i < qtd; i++)
                    result += Ir_VlrParc[i] / Matemati.L_Fin(Ir_TxEfet, RetFin.C_Fator, InterestSystemKind.C_Composto, RetFin.C_Prc,
                                                             d[i] / Ir_BaseClc);

                return result;
            }

            // Rate solving needs an unknown rate, a nonzero total and a nonzero last term, because
            // the starting guess divides by the principal and by the last term.
            if ((Ir_TxEfet == 0) && (bruto != 0) && (d[qtd - 1] != 0))
            {
                // A total equal to the principal at cent precision means no interest, so zero is
                // returned before the root search.
                if (Matemati.L_Round(bruto - Ir_VlrPres, 2) == 0) return 0;

                // The unknown is a daily growth factor x, guessed as the factor that grows the
                // principal into the total over the last term: principal 1000, total 1100 and 30
                // days give 1.1^(1/30), about 1.003182.
                double taxa = Math.Pow(bruto / Ir_VlrPres, 1 / d[qtd - 1]);
                double anterior = 0;
                int cont = 0;
                // Newton's method on f(x) = Σ V_i / x^d_i − principal; rounding each step to 9
                // decimals lets the exact inequality test stop once two steps agree.
                while (anterior != taxa)
                {
                    anterior = taxa;

                    double soma = 0;
                    double soma1 = 0;
                    for (int i = 0; i < qtd; i++)
                    {
                        soma += Ir_VlrParc[i] / Math.Pow(anterior, d[i]);
                        // soma1 is the magnitude of f'(x) = −Σ V_i·d_i / x^(d_i+1); its sign is
                        // folded into the plus in the update below.
                        soma1 += Ir_VlrParc[i] * d[i] / Math.Pow(anterior, d[i] + 1);
                    }

                    taxa = Matemati.L_Round(anterior + (soma - Ir_VlrPres) / soma1, 9);
                    cont++;
                    if (cont > MAXLOOPING) JDErro.GerarErro(105);
                }

                // The daily factor is capped at 7 before conversion.
                if (taxa >= 7) taxa = 7;
                // Compounds the daily factor over the base period and returns a percentage:
                // 1.003182 over 30 days gives about 10.0.
                return (Math.Pow(taxa, Ir_BaseClc) - 1) * 100;
            }

            // Reached when a rate is given or cannot be solved; a nonzero first installment then
            // yields 0, while a zero one asks for the level installment.
            if ((Ir_VlrParc[0] != 0))
                return 0;

            // Newton-Rapson...
            double parcelaAnterior = 0;
            // f(p) = p·Σ 1/factor_i − principal is linear, so the first Newton step lands on
            // principal / Σ 1/factor_i and the second only confirms a change under 0.001. Example:
            // principal 1000, factors 1.01 and 1.0201, start 500, soma 985.2, step to about
            // 507.51.
            double parcela = Ir_VlrPres / qtd;
            int cont2 = 0;
            while (Math.Abs(parcelaAnterior - parcela) > 0.001)
            {
                parcelaAnterior = parcela;
                double soma = 0;
                double soma1 = 0;
                for (int i = 0; i < qtd; i++)
                {
                    // Only Ir_TxEfet and the day counts enter the factors; the installment values
                    // are not read in this branch.
                    double fator = 1 / Matemati.L_Fin(Ir_TxEfet, RetFin.C_Fator, InterestSystemKind.C_Composto, RetFin.C_Prc,
                                                      d[i] / Ir_BaseClc);
                    soma += parcelaAnterior * fator;
                    soma1 += fator;
                }
                parcela = parcela - ((Matemati.L_Round(soma, 9) - Ir_VlrPres) / soma1);
                cont2++;
                if (cont2 > MAXLOOPING) JDErro.GerarErro(105);
            }

            return parcela;
        }

        /// <summary>
        /// Cálcula a TIR em taxa Simples
        /// </summary>
        /// <param name="Ir_VlrPres">Valor Principal.</param>
        /// <param name="Ir_DtBase">Data Base.</param>
        /// <param name="Ir_VlrParc">Valores das Parcelas.</param>
        /// <param name="Ir_DtVcto">Datas Vencimento.</param>
        /// <param name="Ir_TxEfet">Taxa Efetiva.</param>
        /// <param name="Ir_BaseClc">Base de Calculo.</param>
        /// <param name="Ir_DUDC">Calcula baseado nos Dias Corridos ou Dias Uteis.</param>
        /// <param name="Ir_CodPrc">Código da Região.</param>
        /// <param name="Ir_FmJuros">Forma de Juros: Complemento ou Antecipado.</param>
        public static double ComputeIrrSimple(double Ir_VlrPres, DateTime Ir_DtBase, double[] Ir_VlrParc, DateTime[] Ir_DtVcto,
                                    double Ir_TxEfet, double Ir_BaseClc, DayCountConvention Ir_DUDC, string Ir_CodPrc,
                                    ClFmJuros Ir_FmJuros)
        {
            // Same day counts as the compound solver, but the modes are tested in a different
            // order: installment solving comes before the rate test.
            var d = new double[Ir_DtVcto.Length];
            int qtd = Ir_DtVcto.Length;

            SomaBrutoEPrazo(out double bruto, ref d, Ir_VlrParc, Ir_DtBase, Ir_DtVcto, Ir_DUDC, Ir_CodPrc);

            if (Ir_VlrPres == 0)
            {
                double result = 0;
                // C_PorDentro divides each installment by its simple factor; any other form
                // multiplies by 2 − factor, so a factor of 1.05 turns an installment of 100 into
                // 95 rather than about 95.24.
                if (Ir_FmJuros == ClFmJuros.C_PorDentro)
                    for (int i = 0; i < qtd; i++)
                        result += Ir_VlrParc[i] / Matemati.L_Fin(Ir_TxEfet, RetFin.C_Fator, InterestSystemKind.C_Simples, RetFin.C_Prc,
                                                                 d[i] / Ir_BaseClc);
                else
                    for (int i = 0; i < qtd; i++)
                        result += Ir_VlrParc[i] * (2 -
                                                   Matemati.L_Fin(Ir_TxEfet, RetFin.C_Fator, InterestSystemKind.C_Simples,
                                                                  RetFin.C_Prc, d[i] / Ir_BaseClc));

                return result;
            }

            // A zero first installment means the level installment is wanted; as the present value
            // is linear in it, principal / Σ 1/factor_i is returned at once without iteration.
            if ((Ir_VlrParc[0] == 0))
            {
                double denTot = 0;
                for (int i = 0; i < qtd; i++)
                    denTot += 1 / Matemati.L_Fin(Ir_TxEfet, RetFin.C_Fator, InterestSystemKind.C_Simples, RetFin.C_Prc,
                                                 d[i] / Ir_BaseClc);

                return Ir_VlrPres / denTot;
            }

            // The rate is solved only when Ir_TxEfet is zero and the last term is nonzero;
            // otherwise 0 is returned.
            if ((Ir_TxEfet != 0) || (d[qtd - 1] == 0))
                return 0;

            // Starting daily rate r = total / (principal × last term): principal 1000, total 1100
            // and 30 days give about 0.036667.
            double anterior = bruto / (Ir_VlrPres * d[qtd - 1]);
            double taxa = 0;
            int cont = 0;
            // taxa starts at 0, so the loop runs at least once unless the guess rounds to zero; it
            // stops when two successive iterates agree to 9 decimals.
            while (Matemati.L_Round(taxa, 9) != Matemati.L_Round(anterior, 9))
            {
                taxa = anterior;

                double den = 0;
                double D = 0;
                for (int i = 0; i < qtd; i++)
                {
                    // den is the present value of the installments at simple daily rate r; D adds,
                    // per installment, 1/(1 + r·d_i) minus V_i·d_i/(1 + r·d_i)², and is the
                    // divisor of the step below.
                    den += Ir_VlrParc[i] / (1 + (taxa * d[i]));
                    D = D + (1 / (1 + (taxa * d[i]))) - (Ir_VlrParc[i] * d[i] / Math.Pow((1 + (taxa * d[i])), 2));
                }

                double x = taxa - ((den - Ir_VlrPres) / D);
                // Clamping at zero keeps every 1 + taxa·d_i positive for non-negative terms.
                if (x < 0) x = 0;
                // Each iterate is rounded to 15 decimals before the convergence test, which
                // compares at 9.
                anterior = Matemati.L_Round(x, 15);
                cont++;
                if (cont > MAXLOOPING) JDErro.GerarErro(105);
            }
            // Scales the daily rate to the base period and to percent: 0.0033333 per day with base
            // 30 gives about 10.0.
            return Matemati.L_Round(anterior, 9) * Ir_BaseClc * 100;
        }

        /// <summary>
        /// Calcula o fluxo em variável, ajustando o valor da sub-parcela.
        /// </summary>
        /// <param name="pTpCalculo">Tipo do calculo que aconteceu (Fluxo, Constant etc).</param>
        /// <param name="pCalcOper">Dados que serão usados no cáculo.</param>
        /// <param name="pDUDC">Dias Uteis, Dias Corridos.</param>
        /// <param name="Fv_CodPrc">Região da Onde Se Situa o Cliente.</param>
        /// <returns>(Result) Vetor de double com os valores calculados.</returns>
        public static double[] L_FluxoVar(FormaDaExecucaoDoCalculo pTpCalculo, IDadosCalc pCalcOper, DayCountConvention pDUDC, string Fv_CodPrc)
        {
            // qtdPrcRaw counts every scanned position and ends equal to InstallmentCount;
            // qtdPrcFil counts the fixed ones, whose indexes go into vetAux.
            int qtdPrcRaw = 0;
            int qtdPrcFil = 0;

            var vetAux = new int[pCalcOper.DueDates.Length];
            Array.Clear(vetAux, 0, vetAux.Length);

            // Grows one entry at a time to hold the due dates the solver spreads the level
            // installment over.
            var VtVctoFilt = new DateTime[0];

            var VtDtCalcPrc = new DateTime[pCalcOper.DueDates.Length];
            double taxa;
            // FluxoVarSEmb3030 ignores the stored due dates and prices on a 30-day grid (base +
            // 30, + 60, ...) at TxJurosCL; other kinds use DueDates and TxJurosAP.
            if (pTpCalculo.TpClcParc == ClParcela.FluxoVarSEmb3030)
            {
                taxa = pCalcOper.TxJurosCL;
                VtDtCalcPrc[0] = pCalcOper.DtBase.AddDays(30);
                for (int i = 1; i < VtDtCalcPrc.Length; i++)
                {
                    VtDtCalcPrc[i] = VtDtCalcPrc[i - 1].AddDays(30);
                }
            }
            else
            {
                taxa = pCalcOper.TxJurosAP;
                pCalcOper.DueDates.CopyTo(VtDtCalcPrc, 0);
            }

            // Assumes InstallmentAmounts and VtTipoParc hold at least InstallmentCount entries and
            // that it does not exceed DueDates.Length.
            for (int i = 0; i < pCalcOper.InstallmentCount; i++)
            {
                var addDate = true;

                // A position is fixed if its amount is positive at cent precision or was typed in;
                // fixed positions add their date only for FluxoVarCEmb. Example: amounts 0, 200, 0
                // with no typed entries give vetAux[0] = 1 and, outside FluxoVarCEmb, free dates
                // for positions 0 and 2.
                if (Matemati.L_Round(pCalcOper.InstallmentAmounts[i], 2) > 0 || pCalcOper.VtTipoParc[i] == TipoCalcParcela.Digitado)
                {
                    vetAux[qtdPrcFil] = i;
                    qtdPrcFil++;

                    addDate = pTpCalculo.TpClcParc == ClParcela.FluxoVarCEmb;
                }

                if (addDate)
                {
                    Array.Resize(ref VtVctoFilt, VtVctoFilt.Length + 1);
                    VtVctoFilt[VtVctoFilt.Length - 1] = VtDtCalcPrc[i];
                }

                qtdPrcRaw++;
            }

            // FluxoVarCAdiVRG adds the stored last due date once more, so a free last position
            // appears twice among the solver's dates; InstallmentCount must be at least 1.
            if (pTpCalculo.TpClcParc == ClParcela.FluxoVarCAdiVRG)
            {
                Array.Resize(ref VtVctoFilt, VtVctoFilt.Length + 1);
                VtVctoFilt[VtVctoFilt.Length - 1] = pCalcOper.DueDates[qtdPrcRaw - 1];
            }

            // Starts from OptionAmount and subtracts the present value of each fixed installment,
            // leaving what the free installments must cover. Day counts here are calendar days
            // from Subtract regardless of pDUDC, divided by the interest-period length.
            double vlrAux = pCalcOper.OptionAmount;
            for (int i = 0; i < qtdPrcFil; i++)
            {
                TimeSpan difDate = VtDtCalcPrc[vetAux[i]].Subtract(pCalcOper.DtBase);
                double fatorAux = Matemati.L_Fin(taxa, RetFin.C_Fator, pCalcOper.InterestType.TpSC, RetFin.C_Prc,
                                                 difDate.Days / CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer));
                vlrAux = vlrAux - (pCalcOper.InstallmentAmounts[vetAux[i]] / fatorAux);
            }

            // taxaUlt starts different from taxaAux to force the first pass.
            double taxaAux = 0;
            double taxaUlt = 1;

            // result stays all zeros through the loop, so each solver call sees a zero first
            // installment and, for a nonzero remainder, returns the level installment rather than
            // a rate.
            var result = new double[pCalcOper.DueDates.Length];
            Array.Clear(result, 0, result.Length);

            int cont = 0;
            // Nothing the calls receive changes between passes, so the second pass reproduces the
            // first rounded installment and ends the loop.
            while (taxaAux != taxaUlt)
            {
                taxaUlt = taxaAux;

                if (pCalcOper.InterestType.TpSC == InterestSystemKind.C_Simples)
                {
                    double diasPeriodo = CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer);
                    taxaAux = ComputeIrrSimple(vlrAux, pCalcOper.DtBase, result, VtVctoFilt, taxa, diasPeriodo, pDUDC,
                                     Fv_CodPrc, ClFmJuros.C_PorDentro);
                }
                else
                {
                    double diasPeriodo = CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer);
                    taxaAux = ComputeIrrCompound(vlrAux, pCalcOper.DtBase, result, VtVctoFilt, taxa, diasPeriodo, pDUDC, Fv_CodPrc);
                }
                // The level installment is kept to cents.
                taxaAux = Matemati.L_Round(taxaAux, 2);

                cont++;
                if (cont > MAXLOOPING) JDErro.GerarErro(105);
            }

            // Fixed positions keep their amount, plus the level installment under FluxoVarCEmb;
            // free positions get the level installment. Amounts 0, 200, 0 with a level installment
            // of 350 give 350, 200, 350, or 350, 550, 350 under FluxoVarCEmb. Positions past
            // InstallmentCount stay zero.
            for (int i = 0; i < qtdPrcRaw; i++)
            {
                result[i] = (Matemati.L_Round(pCalcOper.InstallmentAmounts[i], 2) > 0 ||
                             pCalcOper.VtTipoParc[i] == TipoCalcParcela.Digitado)
                                ? pCalcOper.InstallmentAmounts[i] + (pTpCalculo.TpClcParc == ClParcela.FluxoVarCEmb ? taxaAux : 0)
                                : taxaAux;
                // For FluxoVarCAdiVRG the last entry is set on each pass to its own nonzero amount
                // plus the level installment, or to the level installment alone.
                if (pTpCalculo.TpClcParc == ClParcela.FluxoVarCAdiVRG)
                    result[qtdPrcRaw - 1] = (Matemati.L_Round(pCalcOper.InstallmentAmounts[qtdPrcRaw - 1], 2) != 0) ? pCalcOper.InstallmentAmounts[qtdPrcRaw - 1] + taxaAux : taxaAux;
            }

            return result;
        }
    }
}
