/*
 * Prices a credit operation. It works out the due dates, the installment schedule, the split of
 * each installment into principal and interest, the expenses, the operation value and the released
 * value, and then the IRR, CET and nominal rates. CalcOper holds the state and implements
 * IDadosCalc, and the static routines work through that interface. Calcular builds the due dates,
 * shifts them when floating days are set, and hands off to L_ClcOperacao. L_ClcOperacao runs a
 * letter-coded sequence of steps again and again until the chosen target value stops changing by
 * more than half a cent, then puts the rounding residue into the IOC and derives the final rates.
 * Set InstallmentCount before filling any per-installment array, because its setter resizes those
 * arrays.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Excel.FinancialFunctions;
using TELVOVIO.Clientes;
using TELVOVIO.Dados;
using TELVOVIO.Util;
using static TELVOVIO.Calc.CalcIRR;
using Financial = Excel.FinancialFunctions.Financial;

namespace TELVOVIO.Calc
{
    public class CalcOper : IDadosCalc
    {
        /// <summary>
        /// Stays DateTime.MinValue until DtBase is set. Every day-span calculation subtracts from
        /// it, so it must be set before Calcular.
        /// </summary>
        private DateTime dtbase = DateTime.MinValue;
        private double vlropcz;
        private double txjuroscl;
        private double txjurosCETam;
        private double txjurosnominal = 0;
        private double vlrjurosap;
        private double vlrsol;
        private double vrlrefinanciamento;
        private DateTime dt1vcto;
        private double vlrparc;
        private double[] vtvlrparc = new double[0]; // Tabela do Calculo (Valor das Parcelas)
        private double[] vtparcori = new double[0];  //Parcelas Originais sem altera  o de Fluxo Variavel

        private double[] vtvlrprincparc =
            new double[0]; // Tabela do Calculo (Valor do Principal das Parcelas)

        private double[] vtvlrjurparc =
            new double[0]; // Tabela do Calculo (Valor dos Juros nas Parcelas)

        private TipoCalcParcela[] vttipoparc = new TipoCalcParcela[0];
        private DateTime[] vtdtvcto = new DateTime[0]; // Tabela do Calculo (Data dos vctos das Parcelas)

        private DateTime[] vtdtvctoIOC =
            new DateTime[0]; // Tabela do Calculo (Data dos vctos das Parcelas, sem floating)
        private DateTime[] vtdtvctoSemFloating =
            new DateTime[0]; // Tabela do Calculo (Data dos vctos das Parcelas, sem floating)

        /// <summary>
        /// Holds a percentage. The FatorRedutor branch of ComputePrincipalAndInterest divides it by
        /// 100, so a value of 2 becomes a reducing rate of 0.02.
        /// </summary>
        private double vrgouftred;
        /// <summary>
        /// Set this through InstallmentCount, whose setter resizes the per-installment arrays.
        /// Writing the field directly leaves the arrays at their old length.
        /// </summary>
        private int qtdparc;
        /// <summary>
        /// When this is greater than zero, Calcular moves every due date forward by this many days.
        /// L_ClcOperacao puts the unshifted dates back before it computes the rates.
        /// </summary>
        private int diasFloating;
        private RegParamVcto.ClDayCountBasis tipoDiasFloating;

        private FormaDaExecucaoDoCalculo tpcalculo; // Forma que o software vai executar o calculo

        public FormaDaExecucaoDoCalculo TpCalculo
        {
            get { return tpcalculo; }
        }

        private RegParamVcto paramvcto;

        public RegParamVcto ParamVcto
        {
            get { return paramvcto; }
            set { paramvcto = value; }
        }

        private Juros tpjr; // Tipode capitaliza  o de juros e Forma de calculo

        public Juros InterestType
        {
            get { return tpjr; }
            set { tpjr = value; }
        }

        private Price price; // Classe de fator price, para calcular o pmt

        public Price Price
        {
            get { return price; }
        }

        private DespesaIOC ioc; // Classe de calculo do valor do IOC da opera  o
        private IDespesa tac; // Classe de calculo do valor da TAC da opera  o
        private IDespesa comissao; // Classe de calculo do valor da Comissao da opera  o
        private IDespesa seguro; // Classe de calculo do valor do Seguro da opera  o
        private IDespesaCPMF cpmf; // Classe de calculo do valor da CPMF da opera  o
        private IDespesa despesa3; // Classe de calculo do valor da despesa1 da opera  o
        private IDespesa despesa4; // Classe de calculo do valor da despesa2 da opera  o
        private IDespesa despesax; // Classe de calculo do valor da despesa3 da opera  o
        private IDespesa despesay; // Classe de calculo do valor da despesa4 da opera  o
        private IDespesa despesaz; // Classe de calculo do valor da despesa5 da opera  o
        private DespesaLista despesa; // Lista de Despesas

        private Liberacao[] liberacoes; // Lista de Libera  es da Opera  o

        public Liberacao[] Liberacoes
        {
            get { return liberacoes; }
            set { liberacoes = value; }
        }

        private double[] valorLiberacoesComissaoTxDef; // Tabela com as Libera  es por data de libera  o

        public double[] ValorLiberacoesComissaoTxDef
        {
            get { return valorLiberacoesComissaoTxDef; }
            set { valorLiberacoesComissaoTxDef = value; }
        }

        private double vlrLiq;
        private double vlrBruto;
        private string praca; // Praca da Opera  o

        public string Praca
        {
            get { return praca; }
            // Passes the new value on to ParamVcto.CodPrc. The constructor builds ParamVcto while
            // praca is still null, so this setter is how the code reaches it.
            set
            {
                praca = value;
                if (ParamVcto == null)
                    return;

                ParamVcto.CodPrc = praca;
            }
        }


        public double TxJurosCL
        {
            // Taxa da Operacao
            get { return txjuroscl; }
            set { txjuroscl = value; }
        }


        public double TxJurosAP
        {
            // Taxa de Calculo Auxiliar da Operacao
            get { return vlrjurosap; }
            set { vlrjurosap = value; }
        }


        public double RequestedAmount
        {
            // Valor Liberado
            get { return vlrsol; }
            set { vlrsol = value; }
        }


        public double OptionAmount
        {
            // Valor da Operacao
            get { return vlropcz; }
            set { vlropcz = value; }
        }


        public DateTime[] DueDates
        {
            get { return vtdtvcto; }
            set { vtdtvcto = value; }
        }


        public DateTime[] IocDueDates
        {
            get { return vtdtvctoIOC; }
            set { vtdtvctoIOC = value; }
        }


        public int DiasFloating
        {
            get { return diasFloating; }
            set { diasFloating = value; }
        }


        public RegParamVcto.ClDayCountBasis TipoDiasFloating
        {
            get { return tipoDiasFloating; }
            set { tipoDiasFloating = value; }
        }


        public DateTime DtUVcto
        {
            // Returns the last due date, or DateTime.MinValue when no dates exist yet.
            get
            {
                DateTime vm_Data = DateTime.MinValue;
                if (this.DueDates.Length != 0)
                    vm_Data = this.DueDates[this.DueDates.Length - 1];
                return vm_Data;
            }
        }


        public DateTime Dt1Vcto
        {
            get { return dt1vcto; }
            set { dt1vcto = value; }
        }


        public DateTime DtBase
        {
            // Data Base do Calculo
            get { return dtbase; }
            set { dtbase = value; }
        }


        public double NetAmount
        {
            get { return vlrLiq; }
            set { vlrLiq = value; }
        }


        public double TxJurosCET
        {
            get => txjurosCETam;

            set => txjurosCETam = value;
        }

        private ClBaseClcJr baseClcCET;

        public ClBaseClcJr BaseClcCET
        {
            get => baseClcCET;
            set => baseClcCET = value;
        }

        public double TxJurosNominal
        {
            get => txjurosnominal;

            set => txjurosnominal = value;
        }


        public double VlrParc
        {
            // Valor da Parcela = PMT()
            get => vlrparc;

            set => vlrparc = value;
        }


        public double[] InstallmentAmounts
        {
            // Tabela do Calculo (Valor das Parcelas)
            get => vtvlrparc;

            set => vtvlrparc = value;
        }


        public double[] VtParcOri
        {
            //Parcelas Originais sem altera  o de Fluxo Variavel
            get => vtparcori;

            set => vtparcori = value;
        }


        public double[] VtVlrPrincParc
        {
            // Tabela do Calculo (Valor do Principal das Parcelas)
            get => vtvlrprincparc;

            set => vtvlrprincparc = value;
        }


        public double[] InterestInstallmentAmounts
        {
            // Tabela do Calculo (Valor dos Juros nas Parcelas)
            get => vtvlrjurparc;

            set => vtvlrjurparc = value;
        }


        public TipoCalcParcela[] VtTipoParc
        {
            // Tabela do Calculo (Tipo das Parcelas)
            get => vttipoparc;

            set => vttipoparc = value;
        }

        private double vlrVRGFinal;
        private double vlrBaseComissaoTxDef;

        public double VRGOuFtRed
        {
            // Valor de um TC ou Fator Redutor (Caso tenha)
            get { return vrgouftred; }
            set { vrgouftred = value; }
        }


        public double VlrBruto
        {
            get => vlrBruto;

            set => vlrBruto = value;
        }

        public double VrlRefinanciamento
        {
            // Sums ReleasedAmount over the releases whose TpBene is "BC", but only while the
            // stored value is zero. A non-zero sum is kept and returned as it is on later reads. A
            // sum of zero is worked out again on every read.
            get
            {
                if (vrlrefinanciamento == 0)
                    foreach (Liberacao t in Liberacoes)
                        if (t.TpBene == "BC")
                            vrlrefinanciamento += t.ReleasedAmount;

                return vrlrefinanciamento;
            }

            set => vrlrefinanciamento = value;
        }


        public int InstallmentCount
        {
            // Quantidade de Parcelas
            get { return qtdparc; }
            set
            {
                qtdparc = value;
                RedimencionarArrays(qtdparc);
            }
        }


        public DespesaIOC Ioc
        {
            get { return ioc; }
            set { ioc = value; }
        }


        public IDespesa TacFee
        {
            get { return tac; }
            set { tac = value; }
        }


        public IDespesa Seguro
        {
            get { return seguro; }
            set { seguro = value; }
        }


        public IDespesaCPMF Cpmf
        {
            get { return cpmf; }
            set { cpmf = value; }
        }


        public IDespesa Despesa3
        {
            get { return despesa3; }
            set { despesa3 = value; }
        }


        public IDespesa Despesa4
        {
            get { return despesa4; }
            set { despesa4 = value; }
        }


        public IDespesa Despesax
        {
            get { return despesax; }
            set { despesax = value; }
        }


        public IDespesa Despesay
        {
            get { return despesay; }
            set { despesay = value; }
        }


        public IDespesa Despesaz
        {
            get { return despesaz; }
            set { despesaz = value; }
        }


        public DespesaLista Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }


        /// <summary>
        /// Order matters to callers: named expenses first, then commission, TAC and IOC, then the
        /// free list.
        /// </summary>
        public IDespesa[] TodasDespesas
        {
            get
            {
                // Expense fields set to null are left out, so the array's length depends on what
                // is configured. Callers therefore loop over Length.
                List<IDespesa> ld = new List<IDespesa>();

                if (Seguro != null) ld.Add(Seguro);
                if (Cpmf != null) ld.Add(Cpmf);
                if (Despesa3 != null) ld.Add(Despesa3);
                if (Despesa4 != null) ld.Add(Despesa4);
                if (Despesax != null) ld.Add(Despesax);
                if (Despesay != null) ld.Add(Despesay);
                if (Despesaz != null) ld.Add(Despesaz);
                if (Comissao != null) ld.Add(Comissao);
                if (TacFee != null) ld.Add(TacFee);
                if (Ioc != null) ld.Add(Ioc);

                // The free-form DespesaLista entries come after all the named fields.
                ld.AddRange(despesa);

                return ld.ToArray();
            }
        }

        public IDespesa Comissao
        {
            get { return comissao; }
            set { comissao = value; }
        }

        public double VlrBaseComissaoTxDef
        {
            get { return vlrBaseComissaoTxDef; }
            set { vlrBaseComissaoTxDef = value; }
        }

        public double VlrVRGFinal
        {
            // Valor Residual Garantido ou Valor de Face do Titulo
            get { return vlrVRGFinal; }
            set { vlrVRGFinal = value; }
        }

        public DateTime[] VtdtvctoSemFloating
        {
            get { return vtdtvctoSemFloating; }
            set { vtdtvctoSemFloating = value; }
        }

        public double[] VtPerc;


        //Inicializa as variaveis da classe
        public CalcOper()
        {
            // Every named expense starts with Debita.Sim and Financia.Sim. By default each one is
            // both taken off the net amount and built into the financed amount.
            tpcalculo = new FormaDaExecucaoDoCalculo();
            tpjr = new Juros();
            ioc = new DespesaIOC(this, Debita.Sim, Financia.Sim,
                IocKind.Ioc2219);
            tac = new Despesa(this, Debita.Sim, Financia.Sim);
            comissao = new Despesa(this, Debita.Sim, Financia.Sim);
            seguro = new Despesa(this, Debita.Sim, Financia.Sim);
            cpmf = new DespesaCPMF(this, Debita.Sim, Financia.Sim,
                0, 0);
            despesa3 = new Despesa(this, Debita.Sim, Financia.Sim);
            despesa4 = new Despesa(this, Debita.Sim, Financia.Sim);
            despesax = new Despesa(this, Debita.Sim, Financia.Sim);
            despesay = new Despesa(this, Debita.Sim, Financia.Sim);
            despesaz = new Despesa(this, Debita.Sim, Financia.Sim);
            despesa = new DespesaLista();
            price = new Price();
            // praca is still null at this point. A later set of Praca writes CodPrc into this
            // RegParamVcto.
            ParamVcto = new RegParamVcto(
                RegParamVcto.ClVcto.C_Vari1Vcto,
                RegParamVcto.ClPeriodo.C_Mensal,
                RegParamVcto.ClDayCountBasis.C_DC,
                RegParamVcto.ClAjustDU.C_NaoAjusta, praca, 0, 0, 0, 0, 1,
                string.Empty);
            // An empty release array, so the VrlRefinanciamento getter loops over nothing until
            // releases are assigned.
            liberacoes = new Liberacao[0];
            BaseClcCET = ClBaseClcJr.C_365;
        }


        public void CalcVcto()
        {
            // For repayment-type due dates, L_ClcVctos2 also writes ParamVcto.Dt1VctoA and
            // TpCalculo.TpParc. The other path fills only dt1vcto and vtdtvcto.
            if (ParamVcto.TpVctos == RegParamVcto.ClVcto.C_VctoRepa)
                Datas.L_ClcVctos2(DtBase, ParamVcto, InstallmentCount, ref dt1vcto,
                    ref vtdtvcto, ParamVcto, ref ParamVcto.Dt1VctoA,
                    ref TpCalculo.TpParc, 0);
            else
                Datas.L_ClcVctos(DtBase, ParamVcto, InstallmentCount, ref dt1vcto,
                    ref vtdtvcto);
        }


        public DateTime[] CalcVctoFloating(int pDias, DateTime[] pVtVcto
            , RegParamVcto.ClDayCountBasis pDiasUteis)
        {
            // Builds a new array, so the caller's dates are not changed. With business-day
            // counting each date moves by pDias business days through DiaUtil.L_SomaDUC. Otherwise
            // it moves by calendar days, so a date 30 days after the base with pDias 3 becomes 33
            // days after it.
            DateTime[]
                vm_DtVcto = new DateTime[pVtVcto.Length];
            for (int vm_I = 0; vm_I < pVtVcto.Length; vm_I++)
                if (pDiasUteis == RegParamVcto.ClDayCountBasis.C_DU)
                    vm_DtVcto[vm_I] =
                        DiaUtil.L_SomaDUC(pVtVcto[vm_I], pDias);
                else
                    vm_DtVcto[vm_I] = pVtVcto[vm_I].AddDays(pDias);

            // IOC deve considerar as parcelas aglutinadas
            Array.Resize(ref vtdtvctoIOC, vtdtvcto.Length);
            // Copies vtdtvcto from before the shift, because Calcular calls this before it
            // replaces vtdtvcto. The IOC therefore works with the unshifted dates.
            vtdtvcto.CopyTo(vtdtvctoIOC, 0);

            return vm_DtVcto;
        }


        //Calcular o Valor Principal ou  Margem
        public void Calcular()
        {
            // Empties the IOC dates first. When there are no floating days, CalcVctoFloating is
            // never called and IocDueDates stays empty.
            Array.Resize(ref vtdtvctoIOC, 0);

            CalcVcto();

            if (diasFloating > 0)
            {
                // Keeps the same array reference to the unshifted dates. vtdtvcto is then pointed
                // at the new shifted copy, so this saved reference is not affected.
                VtdtvctoSemFloating = vtdtvcto;
                vtdtvcto = CalcVctoFloating(diasFloating, vtdtvcto,
                    tipoDiasFloating);
            }

            // L_ClcTaxa and ComputePrincipalAndInterest read ParamVcto through tpcalculo, so it
            // must be up to date before the iteration starts.
            tpcalculo.ParamVcto = ParamVcto;

            int qtdClc;
            // Passes this object as the IDadosCalc, so the static steps read and write this
            // instance's fields. The pass count that comes back is not used here.
            L_ClcOperacao(tpcalculo, this, price, out qtdClc, VtPerc);
        }


        public static void L_ClcTaxa(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper)
        {
            // Uses the rate mode configured in pTpCalculo.TpClcTaxa.
            L_ClcTaxa(pTpCalculo, pCalcOper, pTpCalculo.TpClcTaxa);
        }


        /// <summary>
        /// Sets TxJurosAP. C_PropriaTx keeps it as it is; C_ClcIRR replaces it with the IRR of the
        /// installments, rounded to 4 decimals. A zero or negative operation value gives a rate of
        /// 0.
        /// </summary>
        public static void L_ClcTaxa(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, ClTaxa pTpClcTaxa)
        {
            // Any mode other than C_PropriaTx or C_ClcIRR leaves this at 0, so TxJurosAP is set to
            // 0.
            double vm_Mm = 0;
            if (pTpClcTaxa == ClTaxa.C_PropriaTx)
            {
                vm_Mm = pCalcOper.TxJurosAP;
            }
            else if (pTpClcTaxa == ClTaxa.C_ClcIRR)
            {
                if (pCalcOper.OptionAmount <= 0)
                    vm_Mm = 0;
                else
                {
                    double vm_VlrPer =
                        CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer);
                    // When no base is set, or the base is anything other than C_252, the IRR uses
                    // a 360-day calendar-day base. That result is converted with the period's days
                    // over 360; a 30-day period gives 30/360.
                    if (pTpCalculo.BaseClcJr == null ||
                        pTpCalculo.BaseClcJr != ClBaseClcJr.C_252)
                        vm_Mm = Matemati.L_Fin(ComputeIrr(
                                pCalcOper.InterestType.TpSC,
                                pCalcOper.InterestType.FmJuros,
                                pCalcOper.OptionAmount, pCalcOper.DtBase,
                                pCalcOper.InstallmentAmounts, pCalcOper.DueDates,
                                0, 360, DayCountConvention.CalendarDays,
                                string.Empty),
                            Matemati.FinancialReturnType.Mensal,
                            pCalcOper.InterestType.TpSC,
                            Matemati.FinancialReturnType.Mensal,
                            vm_VlrPer / 360);
                    else
                        vm_Mm = Matemati.L_Fin(ComputeIrr(
                                pCalcOper.InterestType.TpSC,
                                pCalcOper.InterestType.FmJuros,
                                pCalcOper.OptionAmount,
                                pCalcOper.DtBase, pCalcOper.InstallmentAmounts,
                                pCalcOper.DueDates, 0,
                                Convert.ToInt32(Caracter.OnlyNr(pTpCalculo
                                    .BaseClcJr.ToString())),
                                DayCountConvention.BusinessDays,
                                string.Empty),
                            Matemati.FinancialReturnType.Mensal,
                            pCalcOper.InterestType.TpSC,
                            Matemati.FinancialReturnType.Mensal,
                            Convert.ToInt32(Caracter.OnlyNr(pTpCalculo
                                .BaseClcJr.ToString())) / Convert.ToInt32(
                                    Caracter.OnlyNr(
                                        pTpCalculo.BaseClcJr.ToString()))
                        );
                }
            }

            pCalcOper.TxJurosAP =
                Math.Round(vm_Mm, 4);
        }


        public static int L_ClcQtdPrinc(ClTpParc[] TVtTpParc)
        {
            // Counts the installments that carry principal (C_Pr, PrincipalWithInterest, C_PrCom
            // and C_PrJrCom). For [Interest, Interest, C_Pr, PrincipalWithInterest] the result is
            // 2.
            int vm_Princ = 0;
            for (int vm_I = 0; vm_I < TVtTpParc.Length; vm_I++)
                if (TVtTpParc[vm_I] == ClTpParc.C_Pr ||
                    TVtTpParc[vm_I] == ClTpParc.PrincipalWithInterest ||
                    TVtTpParc[vm_I] == ClTpParc.C_PrCom ||
                    TVtTpParc[vm_I] == ClTpParc.C_PrJrCom)
                    vm_Princ++;
            return vm_Princ;
        }


        //Calcula o Valor da Operacao
        public static void ComputeOperationValue(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper)
        {
            // When no mode matches, this 0 is written to OptionAmount.
            double vm_Vlr = 0;
            if (pTpCalculo.TpClcOpCz == ClPrincipal.C_ProprioPricipal)
                vm_Vlr = pCalcOper.OptionAmount;
            else if (pTpCalculo.TpClcOpCz == ClPrincipal.C_IgualLiberado)
            {
                vm_Vlr = pCalcOper.RequestedAmount;
            }
            else if (pTpCalculo.TpClcOpCz ==
                     ClPrincipal.C_LiberadoCarenciadoMaisDespesasEmbutir)
            {
                vm_Vlr = pCalcOper.RequestedAmount;
                // The grace period is the number of days beyond 30 between DtBase and the first
                // due date. With the first due date 75 days out, vm_Cj is 45, and the released
                // amount grows by the one-period factor raised to 45/30. It is then rounded to
                // cents before the financed, non-exempt expenses are added.
                double vm_Cj = pCalcOper.Dt1Vcto.Subtract(pCalcOper.DtBase)
                    .TotalDays - 30;
                if (vm_Cj < 0)
                    vm_Cj = 0;
                vm_Vlr = Math.Round(vm_Vlr * Matemati.L_Pot(Matemati.L_Fin(
                        pCalcOper.TxJurosCL,
                        Matemati.FinancialReturnType.Mensal,
                        pCalcOper.InterestType.TpSC,
                        Matemati.FinancialReturnType.Periodo, 1),
                    vm_Cj / 30), 2);
                IDespesa[] vm_Despesas = pCalcOper.TodasDespesas;
                for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                    if (vm_Despesas[vm_I].Financiar == Financia.Sim &&
                        vm_Despesas[vm_I].Isentar == false)
                        vm_Vlr += vm_Despesas[vm_I].ValorCalculado;
            }
            else if (pTpCalculo.TpClcOpCz ==
                     ClPrincipal.C_LiberadoMaisDespesasEmbutir)
            {
                // Operation value = released amount + each expense that is financed and not
                // exempt. Debited-only expenses are left out here; ComputeNetValue takes them off
                // instead.
                vm_Vlr = pCalcOper.RequestedAmount;
                IDespesa[] vm_Despesas = pCalcOper.TodasDespesas;
                for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                    if (vm_Despesas[vm_I].Financiar == Financia.Sim &&
                        vm_Despesas[vm_I].Isentar == false)
                        vm_Vlr += vm_Despesas[vm_I].ValorCalculado;
            }
            else if (pTpCalculo.TpClcOpCz == ClPrincipal.C_IRRBase360)
            {
                // Calls ComputeIrr with a zero amount, the current auxiliary rate and the period
                // length in days, then rounds the result to cents.
                double vm_VrlPeriod =
                    CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer);
                vm_Vlr = Matemati.L_Round(ComputeIrr(
                        pCalcOper.InterestType.TpSC, pCalcOper.InterestType.FmJuros, 0,
                        pCalcOper.DtBase, pCalcOper.InstallmentAmounts,
                        pCalcOper.DueDates, pCalcOper.TxJurosAP,
                        vm_VrlPeriod, DayCountConvention.CalendarDays, string.Empty)
                    , 2
                );
            }
            else if (pTpCalculo.TpClcOpCz == ClPrincipal.C_PVExcel)
                vm_Vlr = Math.Round(Financial.Pv(
                    pCalcOper.TxJurosCL / 100, pCalcOper.InstallmentCount,
                    pCalcOper.VlrParc * -1, 0, PaymentDue.EndOfPeriod), 2);

            pCalcOper.OptionAmount = vm_Vlr;
        }


        /// <summary>
        /// Derives RequestedAmount (or, in price modes, OptionAmount) from the other side, then
        /// always rounds the released amount to cents. C_ProprioLiberado leaves everything
        /// unchanged except that rounding.
        /// </summary>
        public static void L_ClcLib(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, Price pTpPrince)
        {
            if (pTpCalculo.TpClcLib != ClLiberado.C_ProprioLiberado)
            {
                // Each branch below starts again from OptionAmount, so the released value never
                // builds on its value from the previous pass.
                if (pTpCalculo.TpClcLib == ClLiberado.C_IgualPrincipalOP)
                    pCalcOper.RequestedAmount = pCalcOper.OptionAmount;
                else if (pTpCalculo.TpClcLib ==
                         ClLiberado.C_PrincipalMenosDespesaEmbutir)
                {
                    pCalcOper.RequestedAmount = pCalcOper.OptionAmount;
                    IDespesa[] vm_Despesas = pCalcOper.TodasDespesas;
                    for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                        if (vm_Despesas[vm_I].Financiar == Financia.Sim &&
                            vm_Despesas[vm_I].Isentar == false)
                            pCalcOper.RequestedAmount -=
                                vm_Despesas[vm_I].ValorCalculado;
                }
                else if (pTpCalculo.TpClcLib ==
                         ClLiberado.C_PrincipalMenosDespesaEmbutirMenosIOFDebitado)
                {
                    // Takes off financed, non-exempt expenses, and also every DespesaIOC in the
                    // list whatever its flags are. A non-financed IOC is therefore subtracted here
                    // as well.
                    pCalcOper.RequestedAmount = pCalcOper.OptionAmount;
                    IDespesa[] vm_Despesas = pCalcOper.TodasDespesas;
                    for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                        if ((vm_Despesas[vm_I].Financiar == Financia.Sim &&
                             vm_Despesas[vm_I].Isentar == false) ||
                            vm_Despesas[vm_I] is DespesaIOC)
                            pCalcOper.RequestedAmount -=
                                vm_Despesas[vm_I].ValorCalculado;
                }
                else if (pTpCalculo.TpClcLib ==
                         ClLiberado.C_FatorPricePreDefLib)
                {
                    // Works the Price factor backwards: the installment divided by the factor,
                    // minus the TAC. An installment of 100 with a factor of 0.05 gives 2000 minus
                    // the TAC. With TpVlrPr C_Inexistente the result is not assigned anywhere.
                    double vm_VlrLibPric = pCalcOper.VlrParc /
                        pTpPrince.price -
                        pCalcOper.TacFee.ValorCalculado; // OU PMT/price
                    if (pTpCalculo.TpVlrPr != ClTpValor.C_Inexistente)
                    {
                        if (pTpCalculo.TpVlrPr == ClTpValor.C_PrincipalOp)
                            pCalcOper.OptionAmount = vm_VlrLibPric;
                        else if (pTpCalculo.TpVlrPr ==
                                 ClTpValor.C_PrincipaMenosIOCdaOP)
                            pCalcOper.RequestedAmount = vm_VlrLibPric;
                        else if (pTpCalculo.TpVlrPr ==
                                 ClTpValor.C_PrincipaMenosIOCdaOPMenosSeguro)
                            pCalcOper.RequestedAmount = vm_VlrLibPric;
                        else if (pTpCalculo.TpVlrPr == ClTpValor.C_Liberado)
                            pCalcOper.RequestedAmount = vm_VlrLibPric + (
                                pCalcOper.TacFee.Debitar != Debita.Nao ||
                                pCalcOper.TacFee.Isentar
                                    ? 0
                                    : pCalcOper.TacFee.ValorCalculado); // OU PMT/price
                    }
                }
                else if (pTpCalculo.TpClcLib ==
                         ClLiberado.C_FatorPricePreDefOpCzMenosIoc ||
                         pTpCalculo.TpClcLib ==
                         ClLiberado.C_FatorPricePreDefOpCzMenosIocMenosSeguro
                         ||
                         pTpCalculo.TpClcLib ==
                         ClLiberado.C_FatorPricePreDefOpCz)
                {
                    // A financed, non-exempt TAC is taken off here and again in the loop below,
                    // then added back once further down. In the end it is subtracted once.
                    double vm_VlrOpcz = pCalcOper.VlrParc /
                        pTpPrince.price -
                        pCalcOper.TacFee.ValorCalculado; // OU PMT/price
                    IDespesa[] vm_Despesas = pCalcOper.TodasDespesas;
                    for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                        if (vm_Despesas[vm_I].Financiar == Financia.Sim &&
                            vm_Despesas[vm_I].Isentar == false)
                            vm_VlrOpcz -= vm_Despesas[vm_I].ValorCalculado;
                    // In the MenosIoc variants the financed IOC is added back, unless it is exempt
                    // or of the fixed-value kind.
                    if (pTpCalculo.TpClcLib ==
                        ClLiberado.C_FatorPricePreDefOpCzMenosIoc ||
                        pTpCalculo.TpClcLib ==
                        ClLiberado
                            .C_FatorPricePreDefOpCzMenosIocMenosSeguro)
                        if (pCalcOper.Ioc.Financiar == Financia.Sim &&
                            pCalcOper.Ioc.Isentar == false &&
                            pCalcOper.Ioc.IocType != IocKind.IocValorFixo)
                            vm_VlrOpcz += pCalcOper.Ioc.ValorCalculado;
                    if (pCalcOper.TacFee.Financiar == Financia.Sim &&
                        pCalcOper.TacFee.Isentar == false)
                        vm_VlrOpcz += pCalcOper.TacFee.ValorCalculado;
                    // Only the MenosIocMenosSeguro variant also adds back a financed, non-exempt
                    // insurance.
                    if (pTpCalculo.TpClcLib ==
                        ClLiberado
                            .C_FatorPricePreDefOpCzMenosIocMenosSeguro)
                        if (pCalcOper.Seguro.Financiar == Financia.Sim &&
                            pCalcOper.Seguro.Isentar == false)
                            vm_VlrOpcz +=
                                pCalcOper.Seguro.ValorCalculado;
                    if (pTpCalculo.TpVlrPr != ClTpValor.C_Inexistente)
                    {
                        if (pTpCalculo.TpVlrPr == ClTpValor.C_PrincipalOp)
                            pCalcOper.OptionAmount = vm_VlrOpcz;
                        else if (pTpCalculo.TpVlrPr ==
                                 ClTpValor.C_PrincipaMenosIOCdaOP)
                            pCalcOper.RequestedAmount = vm_VlrOpcz;
                        else if (pTpCalculo.TpVlrPr ==
                                 ClTpValor.C_PrincipaMenosIOCdaOPMenosSeguro)
                            pCalcOper.RequestedAmount = vm_VlrOpcz;
                        else if (pTpCalculo.TpVlrPr == ClTpValor.C_Liberado)
                            pCalcOper.RequestedAmount = vm_VlrOpcz + (
                                pCalcOper.TacFee.Debitar != Debita.Nao ||
                                pCalcOper.TacFee.Isentar
                                    ? 0
                                    : pCalcOper.TacFee.ValorCalculado); // OU PMT/price
                    }
                }
            }

            // This runs for every mode, including C_ProprioLiberado, so the released value always
            // leaves here rounded to cents.
            pCalcOper.RequestedAmount = Matemati.L_Round(pCalcOper.RequestedAmount, 2);
        }


        public static void ComputePrincipalAndInterest(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, Price pTpPrince)
        {
            // Every branch writes interest into a cleared array, so values from the previous pass
            // cannot remain in installments that a branch skips.
            Array.Clear(pCalcOper.InterestInstallmentAmounts, 0,
                pCalcOper.InterestInstallmentAmounts.Length);

            if (pTpCalculo.PrincParc == ClPrincParc.FatorRedutor)
            {
                Array.Clear(pCalcOper.VtVlrPrincParc, 0,
                    pCalcOper.VtVlrPrincParc.Length);

                // Reducing-factor schedule. Interest is charged on the running balance for each
                // due date's day span. The principal follows the formula in the comment below,
                // with n−i periods remaining.
                double vm_Saldo = pCalcOper.OptionAmount;
                DateTime vm_Dt1 = pCalcOper.DtBase;
                // As an example, with a balance of 1000, a reducing rate of 0.1 and 2
                // installments, the first principal is 1000·1.1²·0.1/(1.1³−1) = 121/0.331 =
                // 365.56.
                double vm_Red = pCalcOper.VRGOuFtRed / 100;
                for (int vm_I = 0; vm_I < pCalcOper.InstallmentCount; vm_I++)
                {
                    TimeSpan vm_Dias =
                        pCalcOper.DueDates[vm_I].Subtract(vm_Dt1);
                    //Juros = Saldo Devedor * (Fator juros do prazo - 1)
                    pCalcOper.InterestInstallmentAmounts[vm_I] =
                        Matemati.L_Round(vm_Saldo *
                                   (Matemati.L_Fin(pCalcOper.TxJurosAP,
                                           Matemati.FinancialReturnType.Mensal,
                                           pCalcOper.InterestType.TpSC,
                                           Matemati.FinancialReturnType.Periodo,
                                           vm_Dias.Days /
                                           CalcUtil.InterestPeriodDays(
                                               pCalcOper.InterestType.TpPer)) -
                                       1), 2);
                    //Principal = Saldo * Reducao * fator reducao / (fator reducao DI) - 1
                    pCalcOper.VtVlrPrincParc[vm_I] =
                        Matemati.L_Round(vm_Saldo * Matemati.L_Pot(vm_Red + 1,
                            pCalcOper.InstallmentCount - vm_I
                        ) * vm_Red / (Matemati.L_Pot(vm_Red + 1,
                            1 + pCalcOper.InstallmentCount - vm_I
                        ) - 1), 2);
                    // Moving the start of the period to this due date makes the next day span run
                    // from one due date to the next, not from DtBase.
                    vm_Dt1 = pCalcOper.DueDates[vm_I];
                    vm_Saldo -= pCalcOper.VtVlrPrincParc[vm_I];
                }
            }
            else if (pTpCalculo.PrincParc == ClPrincParc.VRG_Jr_Igual)
            {
                Array.Clear(pCalcOper.VtVlrPrincParc, 0,
                    pCalcOper.VtVlrPrincParc.Length);
                Array.Clear(pCalcOper.InterestInstallmentAmounts, 0,
                    pCalcOper.InterestInstallmentAmounts.Length);

                // For each installment this holds the balance after one period of growth, and
                // vm_VlResid holds what is left after the installment is paid.
                double[] vm_JurPeri =
                    new double[
                        pCalcOper.InstallmentCount];

                double[] vm_VlResid = new double[pCalcOper.InstallmentCount];
                for (int vm_I = 0; vm_I < pCalcOper.InstallmentAmounts.Length; vm_I++)
                {
                    // This first-pass value is replaced in the else branch for every installment
                    // after the first, which grows the previous residual instead.
                    vm_JurPeri[vm_I] =
                        Math.Round(
                            pCalcOper.OptionAmount * Matemati.L_Fin(
                                pCalcOper.TxJurosCL,
                                Matemati.FinancialReturnType.Mensal,
                                pCalcOper.InterestType.TpSC,
                                Matemati.FinancialReturnType.Periodo,
                                1), 2);

                    // Example, taking a one-period factor of 1.02: an operation value of 1000
                    // grows to 1020, and an installment of 100 leaves a residual of 920. Interest
                    // is then 100−(1000−920) = 20 and principal is 80.
                    if (vm_I == 0)
                    {
                        vm_JurPeri[vm_I] =
                            Math.Round(
                                vm_JurPeri[vm_I] - pCalcOper.InstallmentAmounts[vm_I],
                                2);
                        vm_VlResid[vm_I] = vm_JurPeri[vm_I];
                        pCalcOper.InterestInstallmentAmounts[vm_I] =
                            Math.Round(pCalcOper.InstallmentAmounts[vm_I] - (
                                    pCalcOper.OptionAmount - vm_VlResid[vm_I]),
                                2);

                        pCalcOper.VtVlrPrincParc[vm_I] =
                            Math.Round(pCalcOper.InstallmentAmounts[vm_I] -
                                       pCalcOper.InterestInstallmentAmounts[vm_I], 2);
                    }
                    else
                    {
                        // Later installments grow the previous residual instead of the operation
                        // value. The interest is the installment minus the drop in the residual,
                        // and the principal is that drop.
                        vm_JurPeri[vm_I] =
                            Math.Round(
                                vm_VlResid[vm_I - 1] * Matemati.L_Fin(
                                    pCalcOper.TxJurosCL,
                                    Matemati.FinancialReturnType.Mensal,
                                    pCalcOper.InterestType.TpSC,
                                    Matemati.FinancialReturnType.Periodo, 1),
                                2);

                        vm_VlResid[vm_I] = Math.Round(
                            vm_JurPeri[vm_I] - pCalcOper.InstallmentAmounts[vm_I],
                            2);

                        pCalcOper.InterestInstallmentAmounts[vm_I] =
                            Math.Round(pCalcOper.InstallmentAmounts[vm_I] - (
                                    vm_VlResid[vm_I - 1] - vm_VlResid[vm_I]),
                                2);

                        pCalcOper.VtVlrPrincParc[vm_I] =
                            Math.Round(pCalcOper.InstallmentAmounts[vm_I] -
                                       pCalcOper.InterestInstallmentAmounts[vm_I], 2);
                    }
                }
            }
            else if (pTpCalculo.PrincParc == ClPrincParc.SldDevPrIgual)
            {
                // For variable due dates, L_AgruparVctos2 fills TpParc after it has been resized
                // to the installment count. vm_DtVctoF starts out as a reference to DueDates
                // itself.
                if (pTpCalculo.ParamVcto.TpVctos ==
                    RegParamVcto.ClVcto.C_VctoVari)
                {
                    DateTime[] vm_DtVctoF = pCalcOper.DueDates;
                    Array.Resize(ref pTpCalculo.TpParc, pCalcOper.InstallmentCount);
                    Datas.L_AgruparVctos2(pCalcOper.DueDates,
                        pCalcOper.DueDates, pCalcOper.InstallmentCount, ref vm_DtVctoF,
                        ref pTpCalculo.TpParc,
                        pTpCalculo.ParamVcto.TpVctos, pCalcOper.InstallmentCount);
                }

                Array.Clear(pCalcOper.VtVlrPrincParc, 0,
                    pCalcOper.VtVlrPrincParc.Length);
                // Scans backwards to the last principal-bearing entry of TpParc, so TpParc must
                // contain at least one. The loop has no body; its condition does all the work.
                int vm_Aux = pCalcOper.InstallmentCount;
                for (;
                     pTpCalculo.TpParc[vm_Aux - 1] != ClTpParc.C_Pr &&
                     pTpCalculo.TpParc[vm_Aux - 1] != ClTpParc.PrincipalWithInterest &&
                     pTpCalculo.TpParc[vm_Aux - 1] != ClTpParc.C_PrCom &&
                     pTpCalculo.TpParc[vm_Aux - 1] != ClTpParc.C_PrJrCom;
                     vm_Aux--)
                {
                }

                // Equal principal per principal-bearing installment, rounded to cents. The last
                // one gets the remaining balance so the rounding is absorbed. Example: 1000 over 3
                // gives 333.33, 333.33 and 333.34.
                double vm_Pric = Matemati.L_Round(
                    pCalcOper.OptionAmount / L_ClcQtdPrinc(pTpCalculo.TpParc), 2);
                double vm_Temx = pCalcOper.OptionAmount;
                DateTime vm_Dt1 = pCalcOper.DtBase;
                for (int vm_I = 0; vm_I < pCalcOper.InstallmentCount; vm_I++)
                {
                    // Installments that carry no principal get 0. The balance vm_Temx falls only
                    // when principal is paid.
                    pCalcOper.VtVlrPrincParc[vm_I] =
                        (pTpCalculo.TpParc[vm_I] == ClTpParc.C_Pr ||
                         pTpCalculo.TpParc[vm_I] == ClTpParc.PrincipalWithInterest ||
                         pTpCalculo.TpParc[vm_I] == ClTpParc.C_PrCom ||
                         pTpCalculo.TpParc[vm_I] == ClTpParc.C_PrJrCom
                            ? vm_I == vm_Aux - 1 ? vm_Temx : vm_Pric
                            : 0);
                    TimeSpan vm_Dias =
                        pCalcOper.DueDates[vm_I].Subtract(vm_Dt1);
                    // Interest is charged only on interest-bearing kinds, on the balance before
                    // this installment's principal. It is not rounded here, unlike in the other
                    // branches.
                    pCalcOper.InterestInstallmentAmounts[vm_I] =
                        pTpCalculo.TpParc[vm_I] == ClTpParc.Interest ||
                        pTpCalculo.TpParc[vm_I] == ClTpParc.PrincipalWithInterest ||
                        pTpCalculo.TpParc[vm_I] == ClTpParc.C_JrCom ||
                        pTpCalculo.TpParc[vm_I] == ClTpParc.C_PrJrCom
                            ? vm_Temx * (Matemati.L_Fin(pCalcOper.TxJurosAP,
                                Matemati.FinancialReturnType.Mensal,
                                pCalcOper.InterestType.TpSC,
                                Matemati.FinancialReturnType.Periodo,
                                vm_Dias.Days /
                                CalcUtil.InterestPeriodDays(pCalcOper.InterestType.TpPer)
                            ) - 1)
                            : 0;
                    vm_Dt1 = pCalcOper.DueDates[vm_I];
                    vm_Temx -= pCalcOper.VtVlrPrincParc[vm_I];
                }
            }
            else if (pTpCalculo.PrincParc == ClPrincParc.SldDevFianca)
            {
                Array.Clear(pCalcOper.VtVlrPrincParc, 0,
                    pCalcOper.VtVlrPrincParc.Length);
                // The whole principal goes on the last installment, and each installment amount is
                // treated in full as interest.
                pCalcOper.VtVlrPrincParc[pCalcOper.InstallmentCount - 1] =
                    pCalcOper.OptionAmount;
                for (int vm_I = 0; vm_I < pCalcOper.InstallmentCount; vm_I++)
                    pCalcOper.InterestInstallmentAmounts[vm_I] =
                        pCalcOper.InstallmentAmounts[vm_I];
            }
            else if (pTpCalculo.PrincParc == ClPrincParc.SldDevRepPrice)
            {
                Array.Clear(pCalcOper.VtVlrPrincParc, 0,
                    pCalcOper.VtVlrPrincParc.Length);
                Array.Clear(pCalcOper.InterestInstallmentAmounts, 0,
                    pCalcOper.InterestInstallmentAmounts.Length);

                // A null TpParc is treated as having no principal installments, so vm_Qtop becomes
                // the full installment count.
                if (pTpCalculo.TpParc == null)
                    pTpCalculo.TpParc = new ClTpParc[0];

                // vm_Qtop is the index where the Price part starts. With 6 installments of which 4
                // carry principal, installments 0 and 1 pay interest only and 2 to 5 follow the
                // Price table.
                int vm_Qtop = pCalcOper.InstallmentCount -
                              L_ClcQtdPrinc(pTpCalculo.TpParc);

                double vm_DevPrin = pCalcOper.OptionAmount;
                DateTime vm_Dt1 = pCalcOper.DtBase;
                for (int vm_I = 0; vm_I < pCalcOper.InstallmentCount; vm_I++)
                {
                    TimeSpan vm_Dias =
                        pCalcOper.DueDates[vm_I].Subtract(vm_Dt1);
                    // First pass: interest on the full operation value for every installment,
                    // using the actual day span over a 360-day base. The second loop then
                    // overwrites the Price part.
                    pCalcOper.InterestInstallmentAmounts[vm_I] = Matemati.L_Round(vm_DevPrin * (
                        Matemati.L_Fin(pCalcOper.TxJurosAP,
                            Matemati.FinancialReturnType.Mensal,
                            pCalcOper.InterestType.TpSC,
                            Matemati.FinancialReturnType.Periodo, vm_Dias.Days / 360.0) -
                        1), 2);

                    vm_Dt1 = pCalcOper.DueDates[vm_I];
                    pCalcOper.VtVlrPrincParc[vm_I] = 0;
                }

                double vm_Saldo = pCalcOper.OptionAmount;
                // The fixed Price payment is the operation value times the Price factor. Its
                // interest always uses a 30/360 fraction, whatever the actual day span is.
                double vm_ParPrice = Matemati.L_Round(
                    vm_Saldo * pTpPrince.price, 2);
                for (int vm_I = vm_Qtop; vm_I < pCalcOper.InstallmentCount; vm_I++)
                {
                    pCalcOper.InterestInstallmentAmounts[vm_I] =
                        Matemati.L_Round(vm_Saldo * (Matemati.L_Fin(
                            pCalcOper.TxJurosAP,
                            Matemati.FinancialReturnType.Mensal,
                            pCalcOper.InterestType.TpSC,
                            Matemati.FinancialReturnType.Periodo,
                            30 / 360.0) - 1), 2);

                    // The last installment pays off whatever balance is left. Its interest is
                    // whatever the fixed payment leaves over after that principal.
                    if (pCalcOper.InstallmentCount - 1 == vm_I)
                    {
                        pCalcOper.VtVlrPrincParc[vm_I] = vm_Saldo;
                        pCalcOper.InterestInstallmentAmounts[vm_I] =
                            vm_ParPrice - vm_Saldo;
                    }
                    else
                    {
                        pCalcOper.VtVlrPrincParc[vm_I] = vm_ParPrice -
                            pCalcOper.InterestInstallmentAmounts[vm_I];
                        vm_Saldo -= pCalcOper.VtVlrPrincParc[vm_I];
                    }
                }
            }
            else
            {
                // Caso Principia Juro seja diferente dos n criados
                double[] vm_PrinOrigin =
                    new double[pCalcOper.VtVlrPrincParc.Length];
                pCalcOper.VtVlrPrincParc.CopyTo(vm_PrinOrigin, 0);
                // CalcUtil.L_PrinsParc supplies the principal through its out argument. Interest
                // is then simply the installment minus that principal.
                CalcUtil.L_PrinsParc(pTpCalculo.PrincParc,
                    pTpCalculo.TpClcParc, pCalcOper.OptionAmount,
                    pCalcOper.InstallmentCount, pCalcOper.DtBase,
                    pCalcOper.InstallmentAmounts, pCalcOper.InterestType,
                    pCalcOper.TxJurosAP,
                    pCalcOper.DueDates, out vm_PrinOrigin,
                    pTpCalculo.BaseClcJr);
                vm_PrinOrigin.CopyTo(pCalcOper.VtVlrPrincParc, 0);

                for (int vm_I = 0; vm_I < pCalcOper.InstallmentCount; vm_I++)
                    pCalcOper.InterestInstallmentAmounts[vm_I] = Matemati.L_Round(
                        pCalcOper.InstallmentAmounts[vm_I] -
                        pCalcOper.VtVlrPrincParc[vm_I], 2);
            }
        }


        public static double L_VlrMeta(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, bool Vm_Zerar)
        {
            // With Vm_Zerar set, the target is cleared first, so the value returned is 0 for the
            // three known targets.
            if (Vm_Zerar)
            {
                if (pTpCalculo.TpMeta == ClVlrMeta.C_MtPrincipalOP)
                {
                    pCalcOper.OptionAmount = 0;
                }
                else if (pTpCalculo.TpMeta == ClVlrMeta.C_MtLibereadoOP)
                {
                    pCalcOper.RequestedAmount = 0;
                }
                else if (pTpCalculo.TpMeta == ClVlrMeta.C_MtParcela)
                {
                    pCalcOper.VlrParc = 0;
                }
            }

            if (pTpCalculo.TpMeta == ClVlrMeta.C_MtPrincipalOP)
                return pCalcOper.OptionAmount;
            else if (pTpCalculo.TpMeta == ClVlrMeta.C_MtLibereadoOP)
                return pCalcOper.RequestedAmount;
            else if (pTpCalculo.TpMeta == ClVlrMeta.C_MtParcela)
                return pCalcOper.VlrParc;

            // An unknown target type always gives 0, which keeps the loop's convergence test from
            // ever moving.
            return 0;
        }


        public void L_ClcOperacao(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, IocKind pAliqIoc, Price pPrice,
            out int Co_QtddClc, double[] VtPerc)
        {
            // Passes on the other arguments to the five-argument overload; pAliqIoc is not one of
            // them.
            L_ClcOperacao(pTpCalculo, pCalcOper, pPrice, out Co_QtddClc,
                VtPerc);
        }


        public void L_ClcOperacao(FormaDaExecucaoDoCalculo pTpCalculo,
            IDadosCalc pCalcOper, Price pPrice, out int Co_QtddClc,
            double[] VtPerc)
        {
            // Each run starts with the auxiliary rate equal to the contract rate. The R step or
            // the averaging below may then change it.
            pCalcOper.TxJurosAP = pCalcOper.TxJurosCL;

            // Saves the caller's installments so the variable-flow modes of L_ClcParc can start
            // again from them on every pass. VtParcOri must be at least as long as
            // InstallmentAmounts.
            pCalcOper.InstallmentAmounts.CopyTo(pCalcOper.VtParcOri, 0);

            bool vm_VezJr = false;
            // Clears the target and starts the tracked value at 1 and the reference value at 2.
            // This way the first convergence test cannot pass by chance.
            double Ss_ValCalc =
                L_VlrMeta(pTpCalculo, pCalcOper, true) + 1;
            double Si_ObjRef = Ss_ValCalc + 1;
            double Si_AuxUlt = 0;
            double vm_OldWhile = 0.015;
            double vm_FatorWhile = 0;
            // Starting at −1 makes the loop run at least twice, because it goes on while the
            // counter is below 1.
            Co_QtddClc = -1;

            while (Math.Abs(Ss_ValCalc - L_VlrMeta(pTpCalculo, pCalcOper,
                       false)) > 0.005 || Co_QtddClc < 1)
            {
                // After 50 passes, a residual of up to 0.055 is accepted. Otherwise the target is
                // cleared and error 105 is raised through JDErro.
                if (Co_QtddClc >= 50)
                {
                    if (Math.Abs(Ss_ValCalc - L_VlrMeta(pTpCalculo,
                            pCalcOper, false)) <= 0.055)
                        break;

                    L_VlrMeta(pTpCalculo, pCalcOper, true);
                    JDErro.GerarErro(105);
                }

                // Makes sure net value ('Q') is computed. It is inserted before the first
                // commission step and also appended at the end, so "OLCP" becomes "OLQCPQ".
                // Without a 'C' it is only appended. This changes OrdemClc for all later runs.
                if (!pTpCalculo.OrdemClc.Contains("Q"))
                {
                    int vm_Ind = pTpCalculo.OrdemClc.IndexOf("C");
                    if (vm_Ind >= 0)
                    {
                        pTpCalculo.OrdemClc =
                            pTpCalculo.OrdemClc.Insert(vm_Ind, "Q");
                        pTpCalculo.OrdemClc += "Q";
                    }
                    else
                    {
                        pTpCalculo.OrdemClc += "Q";
                    }
                }

                // A local copy, so the replacements below affect only this pass.
                string pOrdClc = pTpCalculo.OrdemClc;

                // Detects a pass in which the target did not move and the last two tracked values
                // were within vm_OldWhile. vm_FatorWhile starts at 0, so at first this needs an
                // exact match.
                if (Math.Abs(Si_ObjRef - L_VlrMeta(pTpCalculo, pCalcOper,
                        false)) <= vm_FatorWhile &&
                    Matemati.L_Round(
                        Math.Abs(Si_ObjRef - Ss_ValCalc), 2) <= vm_OldWhile)
                {
                    // After five passes, a target that is still falling is recomputed once more by
                    // the step for its own type.
                    if (Co_QtddClc > 5)
                    {
                        if (Si_ObjRef > Ss_ValCalc)
                        {
                            if (pTpCalculo.TpMeta ==
                                ClVlrMeta.C_MtPrincipalOP)
                            {
                                ComputeOperationValue(pTpCalculo, pCalcOper);
                            }
                            else if (pTpCalculo.TpMeta ==
                                     ClVlrMeta.C_MtLibereadoOP)
                            {
                                L_ClcLib(pTpCalculo, pCalcOper, pPrice);
                            }
                            else if (pTpCalculo.TpMeta ==
                                     ClVlrMeta.C_MtParcela)
                            {
                                L_ClcParc(pTpCalculo, pCalcOper, pPrice,
                                    VtPerc);
                                L_ClcTaxa(pTpCalculo, pCalcOper);
                                ComputePrincipalAndInterest(pTpCalculo, pCalcOper, pPrice);
                            }
                        }
                    }
                    else
                    {
                        // In the early passes the rate is set halfway between its current and
                        // previous values. 'R' is swapped for 'J' so this pass rebuilds principal
                        // and interest instead of solving the rate again.
                        pCalcOper.TxJurosAP = (pCalcOper.TxJurosAP + Si_AuxUlt) /
                            2;
                        pOrdClc = pOrdClc.Replace("R", "J");
                    }
                }
                else
                {
                    // For targets above one million, the stall tolerances are relaxed to 0.021
                    // once five passes have run.
                    if (Co_QtddClc >= 5 && Si_ObjRef > 1000000)
                    {
                        vm_OldWhile = 0.021;
                        vm_FatorWhile = 0.021;
                    }
                }

                Co_QtddClc = Co_QtddClc + 1;
                // Moves the history along: the previous tracked value, the previous rate and the
                // target value read now.
                Si_ObjRef = Ss_ValCalc;
                Si_AuxUlt = pCalcOper.TxJurosAP;
                Ss_ValCalc = L_VlrMeta(pTpCalculo, pCalcOper, false);


                // For this client, with VRG-final installments, equal VRG interest and an IOC that
                // has already been computed, the IOC step is dropped so the IOC stays fixed across
                // passes.
                if (Sigla.Cliente == Sigla.Clientes.SolvoVio)
                {
                    if (pTpCalculo.TpClcParc ==
                        ClParcela.ParcelaVRGFinal &&
                        pTpCalculo.PrincParc == ClPrincParc.VRG_Jr_Igual &&
                        pCalcOper.Ioc.ValorCalculado > 0)
                        pOrdClc = pOrdClc.Replace("I", string.Empty);
                }

                // Utilizado para a Operacao
                for (int vm_Ci = 0; vm_Ci < pOrdClc.Length; vm_Ci++)
                {
                    // Each letter of the order runs one step in sequence. Letters that are not
                    // recognised are skipped, and a letter may appear more than once.
                    if (pOrdClc[vm_Ci] == 'T')
                        pCalcOper.TacFee.Calcular();
                    else if (pOrdClc[vm_Ci] == 'I')
                        pCalcOper.Ioc.Calcular();
                    else if (pOrdClc[vm_Ci] == '1')
                        pCalcOper.Cpmf.Calcular();
                    else if (pOrdClc[vm_Ci] == '2')
                        pCalcOper.Seguro.Calcular();
                    else if (pOrdClc[vm_Ci] == '3')
                        pCalcOper.Despesa3.Calcular();
                    else if (pOrdClc[vm_Ci] == '4')
                        pCalcOper.Despesa4.Calcular();
                    else if (pOrdClc[vm_Ci] == 'X')
                        pCalcOper.Despesax.Calcular();
                    else if (pOrdClc[vm_Ci] == 'Y')
                        pCalcOper.Despesay.Calcular();
                    else if (pOrdClc[vm_Ci] == 'Z')
                        pCalcOper.Despesaz.Calcular();
                    else if (pOrdClc[vm_Ci] == 'D')
                        for (int vmi_Aux = 0;
                             vmi_Aux <
                             pCalcOper.Despesa.Count;
                             vmi_Aux++)
                            pCalcOper.Despesa[vmi_Aux]
                                .Calcular();
                    else if (pOrdClc[vm_Ci] == 'Q')
                        ComputeNetValue(pCalcOper);
                    else if (pOrdClc[vm_Ci] == 'C')
                    {
                        // The commission runs only when it has calculated expenses configured.
                        if (pCalcOper.Comissao.CountCalcDesp > 0)
                        {
                            // Once a zero contract rate has been seen, the flag stays set for the
                            // rest of the run. From then on every C step copies the auxiliary rate
                            // into TxJurosCL.
                            if (pCalcOper.TxJurosCL == 0)
                            {
                                vm_VezJr = true;
                            }

                            if (vm_VezJr)
                            {
                                pCalcOper.TxJurosCL = pCalcOper.TxJurosAP;
                            }

                            pCalcOper.Comissao.Calcular();
                        }
                    }
                    else if (pOrdClc[vm_Ci] == 'O')
                        ComputeOperationValue(pTpCalculo, pCalcOper);
                    else if (pOrdClc[vm_Ci] == 'L')
                        L_ClcLib(pTpCalculo, pCalcOper, pPrice);
                    else if (pOrdClc[vm_Ci] == 'P')
                        L_ClcParc(pTpCalculo, pCalcOper, pPrice, VtPerc);
                    else if (pOrdClc[vm_Ci] == 'R')
                        L_ClcTaxa(pTpCalculo, pCalcOper);
                    else if (pOrdClc[vm_Ci] == 'J')
                        ComputePrincipalAndInterest(pTpCalculo, pCalcOper, pPrice);
                    else if (pOrdClc[vm_Ci] == 'B')
                        L_ClcBruto(pCalcOper);
                }

                // However the order string is set up, each pass ends by recomputing the operation
                // value and then the released value from it.
                ComputeOperationValue(pTpCalculo, pCalcOper);
                L_ClcLib(pTpCalculo, pCalcOper, pPrice);
            }

            // Acerto do IOC
            double Vm_VlrOpcz = pCalcOper.OptionAmount;
            // The converged values are saved here and put back after the IOC adjustment, which
            // recomputes them only to measure the rounding residue.
            double Vm_VlrSol = pCalcOper.RequestedAmount;

            ComputeOperationValue(pTpCalculo, pCalcOper);
            // A difference of up to one cent, zero included, is folded into the IOC. If the saved
            // value is 1000.00 and the recomputed one is 999.99, the IOC goes up by 0.01.
            if (Matemati.L_Round(Math.Abs(Vm_VlrOpcz - pCalcOper.OptionAmount) -
                                 0.01, 2) < 0.005)
                pCalcOper.Ioc.AtribuirValorIOC(
                    Matemati.L_Round(pCalcOper.Ioc.ValorCalculado +
                                     Vm_VlrOpcz -
                                     pCalcOper.OptionAmount, 2));
            else
            {
                // Only when the operation value is off by more than a cent is the released value
                // checked the same way.
                L_ClcLib(pTpCalculo, pCalcOper, pPrice);
                if (Matemati.L_Round(
                        Math.Abs(Vm_VlrSol - pCalcOper.RequestedAmount) - 0.01,
                        2) < 0.005)
                    pCalcOper.Ioc.AtribuirValorIOC(
                        Matemati.L_Round(pCalcOper.Ioc.ValorCalculado +
                                         Vm_VlrSol -
                                         pCalcOper.RequestedAmount, 2));
            }

            pCalcOper.OptionAmount = Vm_VlrOpcz;
            pCalcOper.RequestedAmount = Vm_VlrSol;

            // Uses this instance's floating days and saved dates, even when pCalcOper is a
            // different object. The rates below then use the unshifted due dates.
            if (diasFloating > 0)
                pCalcOper.DueDates = VtdtvctoSemFloating;

            // The final auxiliary rate is always solved by IRR, whatever TpClcTaxa is configured.
            L_ClcTaxa(pTpCalculo, pCalcOper, ClTaxa.C_ClcIRR);
            ComputeCetRate(pCalcOper);
            L_ClcTxNominal(pCalcOper);

            if (Sigla.Cliente == Sigla.Clientes.SolvoVio)
            {
                // Same grace-day count as in ComputeOperationValue. For this client the IOC is
                // divided by the growth factor for that grace, which reverses that growth.
                double Cj = pCalcOper.Dt1Vcto.Subtract(
                    pCalcOper.DtBase).TotalDays - 30;
                if (Cj < 0)
                    Cj = 0;
                pCalcOper.Ioc.AtribuirValorIOC(Math.Round(
                    pCalcOper.Ioc.ValorCalculado /
                    Matemati.L_Pot(Matemati.L_Fin(pCalcOper.TxJurosCL,
                                Matemati.FinancialReturnType.Mensal,
                                pCalcOper.InterestType.TpSC,
                                Matemati.FinancialReturnType.Periodo,
                                1),
                        Cj / 30), 2));
            }
        }


        public virtual void ComputeCetRate(IDadosCalc pCalcOper)
        {
            // Uses the CET day base stored on the operation, C_365 unless it has been changed.
            ComputeCetRate(pCalcOper, pCalcOper.BaseClcCET);
        }


        public virtual void ComputeCetRate(IDadosCalc pCalcOper,
            ClBaseClcJr pBaseClcCET)
        {
            // A negative net amount gives a CET of 0 without calling the IRR.
            if (pCalcOper.NetAmount < 0)
            {
                pCalcOper.TxJurosCET = 0;
                return;
            }

            double vm_MM = 0;
            // Any base other than C_360, C_252 included, uses 30/365 for the monthly conversion.
            if (pBaseClcCET == ClBaseClcJr.C_360)
                vm_MM = 30 / 360.0;
            else
                vm_MM = 30 / 365.0;

            // The CET works from the net amount, so debited expenses raise the rate. The IRR
            // always uses exponential, inside-rate interest on 365 calendar days.
            double vm_Exponent = ComputeIrr(InterestSystemKind.Exponencial,
                ClFmJuros.C_PorDentro, pCalcOper.NetAmount,
                pCalcOper.DtBase,
                pCalcOper.InstallmentAmounts, pCalcOper.DueDates, 0, 365,
                DayCountConvention.CalendarDays, string.Empty);
            pCalcOper.TxJurosCET = Math.Round(Matemati.L_Fin(vm_Exponent,
                    Matemati.FinancialReturnType.Mensal,
                    InterestSystemKind.Exponencial,
                    Matemati.FinancialReturnType.Mensal, vm_MM),
                4);
        }


        public static void L_ClcTxNominal(IDadosCalc pCalcOper)
        {
            // Builds an evenly spaced schedule: the first due date is kept and each later date is
            // 30 days after the one before. First dates at 40, 70 and 100 days from the base stay
            // 30 days apart, whatever the real dates are. At least one due date must exist.
            DateTime[] vm_VtVcto = new DateTime[pCalcOper.DueDates.Length];
            vm_VtVcto[0] = pCalcOper.DueDates[0];
            for (int vm_I = 1; vm_I < vm_VtVcto.Length; vm_I++)
                vm_VtVcto[vm_I] = vm_VtVcto[vm_I - 1].AddDays(30);
            // Unlike the CET, the nominal rate uses the operation value and a 360-day base.
            double vm_Exponent = ComputeIrr(InterestSystemKind.Exponencial,
                ClFmJuros.C_PorDentro, pCalcOper.OptionAmount,
                pCalcOper.DtBase,
                pCalcOper.InstallmentAmounts, vm_VtVcto, 0, 360,
                DayCountConvention.CalendarDays,
                string.Empty);
            pCalcOper.TxJurosNominal = Math.Round(Matemati.L_Fin(vm_Exponent,
                Matemati.FinancialReturnType.Mensal,
                InterestSystemKind.Exponencial,
                Matemati.FinancialReturnType.Mensal,
                30 / 360.0), 4);
        }


        // Calcula o parcelamento
        public static void L_ClcParc(FormaDaExecucaoDoCalculo Cp_Calculo,
            IDadosCalc Cp_Valores, Price Cp_Price, double[] Cp_VtPerc)
        {
            // The base amount for the installment comes from TpVlrPr. C_Inexistente leaves it at
            // 0, which makes the Price and interest-only modes produce zero installments.
            double Vm_VlrOpcz = 0;
            if (Cp_Calculo.TpVlrPr == ClTpValor.C_Inexistente)
            {
            }
            else if (Cp_Calculo.TpVlrPr == ClTpValor.C_PrincipalOp)
                Vm_VlrOpcz = Cp_Valores.OptionAmount;
            else if (Cp_Calculo.TpVlrPr ==
                     ClTpValor.C_PrincipaMenosIOCdaOP)
                Vm_VlrOpcz = Cp_Valores.OptionAmount - (
                    Cp_Valores.Ioc.Financiar != Financia.Sim ||
                    Cp_Valores.Ioc.Isentar
                        ? 0
                        : Cp_Valores.Ioc.ValorCalculado);
            else if (Cp_Calculo.TpVlrPr ==
                     ClTpValor.C_PrincipaMenosIOCdaOPMenosSeguro)
                Vm_VlrOpcz = Cp_Valores.OptionAmount - (
                    Cp_Valores.Ioc.Financiar != Financia.Sim ||
                    Cp_Valores.Ioc.Isentar
                        ? 0
                        : Cp_Valores.Ioc.ValorCalculado) - (
                    Cp_Valores.Seguro.Financiar != Financia.Sim ||
                    Cp_Valores.Seguro.Isentar
                        ? 0
                        : Cp_Valores.Seguro.ValorCalculado);
            else if (Cp_Calculo.TpVlrPr == ClTpValor.C_Liberado)
                Vm_VlrOpcz = Cp_Valores.RequestedAmount;

            if (Cp_Calculo.TpClcParc == ClParcela.ProprioVlrPar)
            {
                // Passa o valor da Parcela, nao divide pelo numero de parcelas
                Cp_Valores.VlrParc = Matemati.L_Round(Cp_Valores.VlrParc, 2);
                // The rounding check uses OptionAmount, not the base chosen above.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = Cp_Valores.VlrParc;
                // The last installment absorbs a gap of less than half a cent per installment.
                // With 3 × 333.33 = 999.99 against 1000, the gap of 0.01 is under 0.015, so the
                // last installment becomes 333.34. Larger gaps leave every installment equal.
                if (Math.Abs(Cp_Valores.VlrParc * Cp_Valores.InstallmentCount -
                             Cp_Valores.OptionAmount) >= Cp_Valores.InstallmentCount * 0.005
                ) // So arruma a casa de R$ 0,005 p/cada parcela
                    return;
                Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount - 1] =
                    Matemati.L_Round(Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount
                                                          - 1] + (
                            Cp_Valores.OptionAmount - Cp_Valores.VlrParc *
                            Cp_Valores.InstallmentCount),
                        2);
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.FatorPricePreDef)
            {
                // Usa o Fator Price parao calculo da Parcela
                Cp_Valores.VlrParc = Matemati.L_Round(Vm_VlrOpcz *
                                                      Cp_Price.price, 2);
                // Installment = base × Price factor, so 1000 with a factor of 0.0511 gives 51.10.
                // The check that follows rounds the gap first and uses > instead of >=.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = Cp_Valores.VlrParc;
                if (Matemati.L_Round(
                        Math.Abs(Cp_Valores.VlrParc *
                                 Cp_Valores.InstallmentCount -
                                 Cp_Valores.OptionAmount),
                        2) >
                    Cp_Valores.InstallmentCount *
                    0.005) // So arruma a casa de R$ 0,005 p/cada parcela
                    return;
                Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount - 1] =
                    Matemati.L_Round(Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount
                                                          - 1] + (
                            Cp_Valores.OptionAmount - Cp_Valores.VlrParc *
                            Cp_Valores.InstallmentCount),
                        2);
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.FatorPriceCadaParcela)
            {
                // Usa o Fator Price parao calculo da Parcela
                Cp_Valores.VlrParc = 0;
                // Each installment uses its own factor from prices, so prices must have at least
                // InstallmentCount entries.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = Matemati.L_Round(
                        Vm_VlrOpcz * Cp_Price.prices[Ci_I], 2);
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.TxFixa_ClcIRR)
            {
                // Aqui usa a Funcao de Calcular IRR
                double Vm_VlrPer =
                    CalcUtil.InterestPeriodDays(Cp_Valores.InterestType.TpPer);

                // The installments are zeroed so the IRR call below works out the installment
                // itself, and VlrParc is taken from its result.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = 0;

                if (Cp_Calculo.BaseClcJr != null &&
                    Cp_Calculo.BaseClcJr == ClBaseClcJr.C_252)
                {
                    double vm_AuxExp = Matemati.L_Fin(Cp_Valores.TxJurosAP,
                        Matemati.FinancialReturnType.Mensal,
                        Cp_Valores.InterestType.TpSC,
                        Matemati.FinancialReturnType.Mensal,
                        Convert.ToInt32(Caracter.OnlyNr(
                            Cp_Calculo.BaseClcJr.ToString())) /
                        Convert.ToInt32(Caracter.OnlyNr(
                            Cp_Calculo.BaseClcJr.ToString())));
                    Cp_Valores.VlrParc = Matemati.L_Round(
                        ComputeIrr(Cp_Valores.InterestType.TpSC,
                        Cp_Valores.InterestType.FmJuros, Vm_VlrOpcz,
                        Cp_Valores.DtBase, Cp_Valores.InstallmentAmounts,
                        Cp_Valores.DueDates, vm_AuxExp,
                        Convert.ToInt32(Caracter.OnlyNr(Cp_Calculo.BaseClcJr
                            .ToString())), DayCountConvention.BusinessDays,
                        string.Empty), 2);
                }
                else
                {
                    // The rate passed in is converted with 360 divided by the period's days. The
                    // IRR then runs on a 360-day calendar base.
                    double Vm_AuxExp = Matemati.L_Fin(Cp_Valores.TxJurosAP,
                        Matemati.FinancialReturnType.Mensal,
                        Cp_Valores.InterestType.TpSC,
                        Matemati.FinancialReturnType.Mensal,
                        360.0 / Vm_VlrPer);
                    Cp_Valores.VlrParc = Matemati.L_Round(ComputeIrr(
                            Cp_Valores.InterestType.TpSC, Cp_Valores.InterestType.FmJuros,
                            Vm_VlrOpcz, Cp_Valores.DtBase,
                            Cp_Valores.InstallmentAmounts, Cp_Valores.DueDates,
                            Vm_AuxExp, 360, DayCountConvention.CalendarDays,
                            string.Empty), 2
                    );
                }

                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = Cp_Valores.VlrParc;
                if (Matemati.L_Round(
                        Math.Abs(Cp_Valores.VlrParc * Cp_Valores.InstallmentCount -
                                 Cp_Valores.OptionAmount), 2) >
                    (Cp_Valores.InstallmentCount * 0.005))
                    return;
                Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount - 1] =
                    Matemati.L_Round(Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount
                                                          - 1] + (
                            Cp_Valores.OptionAmount - Cp_Valores.VlrParc *
                            Cp_Valores.InstallmentCount),
                        2);
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.PrincipalFinal)
            {
                Cp_Valores.VlrParc = 0;
                double vm_VlrPer =
                    CalcUtil.InterestPeriodDays(Cp_Valores.InterestType.TpPer);
                DateTime vm_Dt1 = Cp_Valores.DtBase;
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                {
                    //principal do resto da parcela fica a dividas entre os juros das parcelas
                    TimeSpan vm_Dias =
                        Cp_Valores.DueDates[Ci_I].Subtract(vm_Dt1);
                    // Each installment is interest only on the fixed base for its own day span.
                    // The last one below also repays the whole base.
                    Cp_Valores.InstallmentAmounts[Ci_I] = Matemati.L_Round(
                        Vm_VlrOpcz * (Matemati.L_Fin(Cp_Valores.TxJurosAP,
                            Matemati.FinancialReturnType.Mensal,
                            Cp_Valores.InterestType.TpSC,
                            Matemati.FinancialReturnType.Periodo,
                            vm_Dias.Days / vm_VlrPer
                        ) - 1), 2);
                    vm_Dt1 = Cp_Valores.DueDates[Ci_I];
                }

                Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount - 1] =
                    Matemati.L_Round(Cp_Valores.InstallmentAmounts[Cp_Valores.InstallmentCount
                                                          - 1] + Vm_VlrOpcz,
                        2);
            }
            // Pagamento so dos Juros e Principal no Final
            else if (Cp_Calculo.TpClcParc == ClParcela.PrincipalFinalVariavel)
            {
                Cp_Valores.VlrParc = 0;
                double vm_VlrPer =
                    CalcUtil.InterestPeriodDays(Cp_Valores.InterestType.TpPer);
                DateTime vm_Dt1 = Cp_Valores.DtBase;
                // The balance starts at the base and falls only after installments that have a
                // preset principal in VtVlrPrincParc.
                double vm_Temx = Vm_VlrOpcz;
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                {
                    TimeSpan vm_Dias =
                        Cp_Valores.DueDates[Ci_I].Subtract(vm_Dt1);
                    Cp_Valores.InstallmentAmounts[Ci_I] = Matemati.L_Round(vm_Temx *
                        (Matemati.L_Fin(Cp_Valores.TxJurosAP,
                            Matemati.FinancialReturnType.Mensal,
                            Cp_Valores.InterestType.TpSC,
                            Matemati.FinancialReturnType.Periodo,
                            vm_Dias.Days / vm_VlrPer
                        ) - 1), 2);
                    vm_Dt1 = Cp_Valores.DueDates[Ci_I];
                    // A preset principal is added to the installment. For the last installment the
                    // stored principal is then replaced by the remaining balance, while the
                    // installment keeps the preset figure.
                    if (Cp_Valores.VtVlrPrincParc[Ci_I] > 0)
                        Cp_Valores.InstallmentAmounts[Ci_I] =
                            Cp_Valores.InstallmentAmounts[Ci_I] +
                            Cp_Valores.VtVlrPrincParc[Ci_I];
                    if (Cp_Valores.VtVlrPrincParc[Ci_I] > 0)
                        if (Ci_I == Cp_Valores.InstallmentCount -
                            1)
                            Cp_Valores.VtVlrPrincParc[Ci_I] =
                                Matemati.L_Round(vm_Temx, 2);
                        else
                            vm_Temx -= Cp_Valores.VtVlrPrincParc[Ci_I];
                }
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.FluxoVarSEmb ||
                     Cp_Calculo.TpClcParc == ClParcela.FluxoVarCEmb
                     || Cp_Calculo.TpClcParc ==
                     ClParcela.FluxoVarCAdiVRG ||
                     Cp_Calculo.TpClcParc == ClParcela.FluxoVarSEmb3030)
            {
                Cp_Valores.VlrParc = 0;
                // Starts each pass from the original flow saved in VtParcOri and replaces the
                // array with what L_FluxoVar returns.
                Cp_Valores.VtParcOri.CopyTo(Cp_Valores.InstallmentAmounts,
                    0); // copiando o original
                string Vm_VecFinancia = string.Empty;
                Cp_Valores.InstallmentAmounts = L_FluxoVar(Cp_Calculo, Cp_Valores,
                    DayCountConvention.CalendarDays, Vm_VecFinancia);
                double Vm_TotVlrPar = Cp_Valores.InstallmentAmounts[0];
                for (int Ci_I = 1; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Vm_TotVlrPar = Vm_TotVlrPar +
                                   Cp_Valores.InstallmentAmounts[Ci_I];
                // When the flow adds up to less than the operation value, installments that were
                // originally zero get 0.01 each, so they take part in later passes.
                if (Vm_TotVlrPar >=
                    Cp_Valores.OptionAmount)
                    return;
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    if (Cp_Valores.VtParcOri[Ci_I] == 0.0)
                        Cp_Valores.InstallmentAmounts[Ci_I] =
                            Cp_Valores.InstallmentAmounts[Ci_I] + 0.01;
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.SomaPrJrClc)
            {
                Cp_Valores.VlrParc = 0;
                // Rebuilds installments from the principal and interest tables, so a J step must
                // have filled them earlier in the order.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] =
                        Cp_Valores.VtVlrPrincParc[Ci_I] +
                        Cp_Valores.InterestInstallmentAmounts[Ci_I];
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.PercBruto)
            {
                Cp_Valores.VlrParc = 0;
                double vm_VlrPer =
                    CalcUtil.InterestPeriodDays(Cp_Valores.InterestType.TpPer);
                // Falls back to the released amount when the operation value is zero. The
                // installments are shares weighted by Cp_VtPerc and then rescaled so that their
                // present values sum to the gross value.
                double vm_VlrBruto = Cp_Valores.OptionAmount != 0
                    ? Cp_Valores.OptionAmount
                    : Cp_Valores.RequestedAmount;
                double vm_Total = 0;

                for (int vm_I = 0; vm_I < Cp_Valores.InstallmentCount; vm_I++)
                {
                    // Cp_VtPerc must have at least InstallmentCount weights. Example: weights 0.5
                    // and 0.5 with growth factors 1.02 and 1.0404 on 1000 give present values
                    // 490.20 and 480.58. Their total is 970.78, and both installments come out at
                    // 515.05.
                    Cp_Valores.InstallmentAmounts[vm_I] =
                        vm_VlrBruto * Cp_VtPerc[vm_I]
                                    / (Matemati.L_Fin(
                                        Cp_Valores.TxJurosAP,
                                        Matemati.FinancialReturnType.Mensal,
                                        Cp_Valores.InterestType.TpSC,
                                        Matemati.FinancialReturnType.Periodo,
                                        Cp_Valores.DueDates[vm_I]
                                            .Subtract(Cp_Valores.DtBase)
                                            .TotalDays
                                    /
                        vm_VlrPer));
                    vm_Total += Cp_Valores.InstallmentAmounts[vm_I];
                }

                double vm_Ret = vm_VlrBruto / vm_Total;

                for (int vm_I = 0; vm_I < Cp_Valores.InstallmentCount; vm_I++)
                {
                    Cp_Valores.InstallmentAmounts[vm_I] = Matemati.L_Round(vm_Ret *
                        Cp_Valores.InstallmentAmounts[vm_I] *
                        Matemati.L_Fin(Cp_Valores.TxJurosAP,
                            Matemati.FinancialReturnType.Mensal,
                            Cp_Valores.InterestType.TpSC,
                            Matemati.FinancialReturnType.Periodo,
                            Cp_Valores.DueDates[vm_I]
                                .Subtract(Cp_Valores.DtBase).TotalDays
                        / vm_VlrPer), 2);
                }
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.ProprioVtParc)
            {
                // Keeps whatever installments the caller supplied; only VlrParc is cleared.
                Cp_Valores.VlrParc = 0;
            }
            else if (Cp_Calculo.TpClcParc == ClParcela.ParcelaVRGFinal)
            {
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] = 0;

                // Excel Pmt with TxJurosCL as a percentage per period, the operation value
                // negated, and VlrVRGFinal as the future value.
                Cp_Valores.VlrParc = Math.Round(
                    Excel.FinancialFunctions.Financial.Pmt(
                        Cp_Valores.TxJurosCL / 100,
                        Cp_Valores.InstallmentCount, Cp_Valores.OptionAmount * -1,
                        Cp_Valores.VlrVRGFinal, PaymentDue.EndOfPeriod),
                    2);

                // Every installment equals VlrParc, and the last one also includes the residual
                // value VlrVRGFinal.
                for (int Ci_I = 0; Ci_I < Cp_Valores.InstallmentCount; Ci_I++)
                    Cp_Valores.InstallmentAmounts[Ci_I] =
                        Ci_I != Cp_Valores.InstallmentCount - 1
                            ? Cp_Valores.VlrParc
                            : Cp_Valores.VlrParc + Cp_Valores.VlrVRGFinal;
            }
        }


        public static void ComputeNetValue(IDadosCalc Cp_Valores)
        {
            // For this client the net amount is simply the released amount, and expenses are
            // ignored.
            if (Sigla.Cliente == Sigla.Clientes.SolvoVio)
                Cp_Valores.NetAmount = Cp_Valores.RequestedAmount;
            else
            {
                double Vm_Liq = Cp_Valores.OptionAmount;
                IDespesa[] vm_Despesas = Cp_Valores.TodasDespesas;
                // Takes off every expense that is debited and not exempt, whether it is financed
                // or not.
                for (int vm_I = 0; vm_I < vm_Despesas.Length; vm_I++)
                    if (vm_Despesas[vm_I].Debitar != Debita.Nao &&
                        vm_Despesas[vm_I].Isentar == false)
                        Vm_Liq -= vm_Despesas[vm_I].ValorCalculado;
                Cp_Valores.NetAmount = Matemati.L_Round(Vm_Liq, 2);
            }
        }


        public static void L_ClcBruto(IDadosCalc Cp_Valores)
        {
            double vm_Bruto = 0;
            // The gross value is the plain sum of all installments, not rounded.
            for (int vm_I = 0; vm_I < Cp_Valores.InstallmentAmounts.Length; vm_I++)
                vm_Bruto += Cp_Valores.InstallmentAmounts[vm_I];
            Cp_Valores.VlrBruto = vm_Bruto;
        }


        private void RedimencionarArrays(int pQtdParc)
        {
            // Array.Resize keeps the existing entries up to the new length and pads with defaults.
            // The IOC and no-floating date arrays are not resized here.
            Array.Resize(ref vtvlrparc, pQtdParc);
            Array.Resize(ref vtparcori, pQtdParc);
            Array.Resize(ref vtvlrprincparc,
                pQtdParc); // Arrays com o valor do principal de cada parcela
            Array.Resize(ref vtvlrjurparc,
                pQtdParc); // Arrays com o valor dos juros de cada parcela
            Array.Resize(ref vtdtvcto, pQtdParc);
            Array.Resize(ref vttipoparc, pQtdParc);
        }


        public void ConfigurarIocConformeOperacaoOriginal(CalcIOC pCalcIoc)
        {
            // The debit and finance flags are copied only when the source carries an expense. The
            // original-operation fields below are always copied.
            if (pCalcIoc.Despesa != null)
            {
                ioc.Debitar = pCalcIoc.Despesa.Debitar;
                ioc.Financiar = pCalcIoc.Despesa.Financiar;
            }

            ioc.DtBaseOrig = pCalcIoc.DtBaseOrig;
            ioc.DtRefAliqIoc = pCalcIoc.DtRefAliqIoc;
            ioc.IocOrig = pCalcIoc.IocOrig;
            ioc.PrincOrig = pCalcIoc.PrincOrig;
            ioc.SldResid = pCalcIoc.SldResid;
        }
    }
}
