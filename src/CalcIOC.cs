/*
 * Computes the IOC tax on a credit operation: a flat charge on the operated amount plus a daily
 * charge on each installment's principal for the days up to its due date, with the annual rate
 * taking over beyond 365 days. Calcular reads the operation from Despesa.DadosCalc or from its
 * parameters. It asks L_ObterAlicotaIOC for the rates in force on the reference date, routes the
 * IOC kind to L_IocD2219B or ComputeIocFixed, and keeps the rounded, non-negative total in
 * ValorCalculado. L_ObterAlicotaIOC looks first in a static table cache filled from a stored
 * procedure, then in fixed date ranges, then in ParamIoc, and may grant a reduced legal-entity
 * rate. Per-installment daily and flat amounts land in IocVector and VtIocFlat, which Calcular
 * sizes and clears before each run unless an additional exempt principal is set.
 */
using System;
using System.Collections.Generic;
using System.Data;

using TELVOVIO.Dados;
using TELVOVIO.Modulos;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// One instance holds the inputs of one operation in public fields, and Calcular must run
    /// before ValorCalculado, IocVector or VtIocFlat are read.
    /// </summary>
    public class CalcIOC : ICalcDespesa
    {
        #region const string NOMES_STORED_PROCEDURES
        const string INT_CONSULTA_ALIQUOTA_IOC = "JD_SP_ALIQUOTAIOC_CONSULTAR";
        #endregion
        #region propriedades

        #region Param
        /// <summary>
        /// Rate parameters read by L_ObterAlicotaIOC: the manual reduced-rate limit, the client
        /// groups allowed a reduction, the start date of the configured rates, those rates
        /// themselves and whether a flat charge applies.
        /// </summary>
        private ParamIoc paramioc;
        #endregion
        #region Despesa
        /// <summary>
        /// Source of the operation data for the parameterless Calcular, so it must be set before
        /// that call.
        /// </summary>
        private IDespesa despesa;
        #endregion
        #region Ci_VlrIoc
        /// <summary>
        /// Total IOC of the last calculation; after Calcular it is rounded to cents and never
        /// negative.
        /// </summary>
        private double Ci_VlrIoc;
        #endregion
        #region iocPerInstallment
        public double[] IocVector { get { return iocPerInstallment; } }
        /// <summary>
        /// Daily IOC per installment, rounded to cents; Calcular resizes it to the installment
        /// count and passes it by ref to L_IocD2219B, which fills it in place.
        /// </summary>
        public double[] iocPerInstallment = new double[0];
        public double[] VtIocFlat { get { return Ci_VtIOCFlat; } }
        /// <summary>
        /// Flat IOC per installment, left unrounded except on the VRG path; it is sized and cleared
        /// together with iocPerInstallment.
        /// </summary>
        public double[] Ci_VtIOCFlat = new double[0];
        #endregion

        public enum PersonKind
        {
            Juridica = 0,
            Fisica = 1
        }
        public enum ClTpOper
        {
            Comum = 0,
            BNDES = 1
        }
        #region PersonType
        /// <summary>
        /// Chooses the physical-person or legal-entity rates; only the legal-entity path can
        /// receive the reduced rate.
        /// </summary>
        public PersonKind PersonType = PersonKind.Fisica;
        #endregion
        #region aliquotasIOC
        /// <summary>
        /// Shared by all instances and loaded lazily. It is reloaded only when the operation type
        /// changes, and access is unsynchronised across threads.
        /// </summary>
        private static List<AliquotaIOC> AliquotasIOC;
        /// <summary>
        /// Operation type for which AliquotasIOC was loaded.
        /// </summary>
        private static ClTpOper TpOperAliquotasIOC;
        #endregion
        #region IocKind
        /// <summary>
        /// Selects the formula in Calcular's switch; kinds without a case there leave the previous
        /// result, which is then only rounded and clamped.
        /// </summary>
        public IocKind IocKind;
        #endregion
        #region DtBaseOrig
        /// <summary>
        /// Base date of an original contract; at DateTime.MinValue, as the one-argument constructor
        /// sets it, L_IocD2219B counts days from the current base date and ignores IocOrig,
        /// PrincOrig and SldResid, unless PrIsentoIoc is positive.
        /// </summary>
        public DateTime DtBaseOrig;
        #endregion
        #region IocOrig
        /// <summary>
        /// IOC already charged on the original contract, subtracted from the recomputed IOC so that
        /// only the excess is charged.
        /// </summary>
        public double IocOrig;
        #endregion
        #region PrincOrig
        /// <summary>
        /// Original principal: zero selects the proportional-reduction branch, any other value
        /// selects the branch that separates original and added principal.
        /// </summary>
        public double PrincOrig;
        #endregion
        #region SldResid
        /// <summary>
        /// Read only in the PrincOrig branch; zero or less means the whole new principal is taxed
        /// from the current base date.
        /// </summary>
        public double SldResid;
        #endregion
        #region TpSist
        /// <summary>
        /// The leasing system makes Calcular return zero IOC.
        /// </summary>
        public ClSis TpSist;
        #endregion
        #region PrIsentoIoc
        /// <summary>
        /// Exempt principal; when positive, L_IocD2219B taxes only the operation value minus this
        /// amount, spread evenly over the installments.
        /// </summary>
        public double PrIsentoIoc;
        #endregion
        #region PrIsentoIocAdic
        /// <summary>
        /// Additional exempt principal; when positive, the flat charge falls on the operation value
        /// minus it, and Calcular keeps the installment arrays of an earlier run so that their sum
        /// can be deducted.
        /// </summary>
        public double PrIsentoIocAdic;
        #endregion
        #region DtRefAliqIoc
        /// <summary>
        /// Date for the rate lookup; at DateTime.MinValue the operation base date is used,
        /// otherwise only its date part counts.
        /// </summary>
        public DateTime DtRefAliqIoc;
        #endregion
        #region GrupoCliente
        /// <summary>
        /// Client group code or codes, semicolon separated, matched against ParamIoc.GrpIocRd for
        /// the reduced rate.
        /// </summary>
        public string GrupoCliente;
        #endregion
        #region PorteEmpresa
        /// <summary>
        /// Company size sent to the rate lookup; Calcular passes a copy, so the lookup's decision
        /// ends up in IOFReduzido and not here.
        /// </summary>
        public PmEmpr PorteEmpresa;
        #endregion
        #region ConsideraIOCAnterior
        /// <summary>
        /// Read only when PrIsentoIocAdic is positive: the installment IOC already in the array is
        /// then summed into TotIoc.
        /// </summary>
        public bool ConsideraIOFAnterior = true;
        #endregion
        #region ValorOperAliqIOFRd
        /// <summary>
        /// Operation value tested against the reduced-rate limit; zero makes the parameterless
        /// Calcular fall back to the requested amount and then to the operated amount.
        /// </summary>
        public double ValorOperAliqIOFRd;
        #endregion
        #region IOFReduzido
        /// <summary>
        /// Set by Calcular to whether the rate lookup granted the reduced legal-entity rate.
        /// </summary>
        public bool IOFReduzido;
        #endregion

        public enum PmEmpr
        {
            MicroEmprPeqEmpr = 0,
            Normal = 1
        }

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }
        public ParamIoc ParamIoc
        {
            get { return paramioc; }
            set { paramioc = value; }
        }

        public double ValorCalculado { get { return Ci_VlrIoc; } }

        /// <summary>
        /// Rates in force, as fractions, set by Calcular; L_IocD2219B and ComputeIocFixed read it,
        /// so direct callers must assign it first.
        /// </summary>
        public AliqIoc aliqIoc;

        /// <summary>
        /// Each read builds a data access object for the default system and runs the stored
        /// procedure again; L_ObterAlicotaIOC reads it only when the static list is rebuilt.
        /// </summary>
        public static DataSet DsAliquota
        {
            get
            {
                IDALDados iDalDados = FactoryDados.CreateDALDados(Ambiente.SistemaPadrao);
                object[] parms = new object[] { /* nenhum parametro mandado explicitamente */ };
                return iDalDados.GetDataSet(INT_CONSULTA_ALIQUOTA_IOC, ref parms);
            }
        }
        #endregion

        #region CalcIOC()
        /// <summary>
        /// Starts with no original contract: base date DateTime.MinValue, zero original IOC,
        /// principal and residual balance, and the CDC system, so the standard day-count branch
        /// applies.
        /// </summary>
        public CalcIOC(IocKind pTpIoc)
            : this(pTpIoc, DateTime.MinValue, 0, 0, 0, ClSis.SisCDC)
        {
        }
        public CalcIOC(IocKind pTpIoc, DateTime pDtBaseOrig, double pIocOrig, double pPrincOrig, double pSldResid, ClSis pTpSist)
        {
            // ParamIoc starts as a new default instance and can be replaced through the ParamIoc
            // property before Calcular.
            paramioc = new ParamIoc();

            IocKind = pTpIoc;
            DtBaseOrig = pDtBaseOrig;
            IocOrig = pIocOrig;
            PrincOrig = pPrincOrig;
            SldResid = pSldResid;
            TpSist = pTpSist;
        }
        #endregion

        #region bool PermitirAliquotaReduzidaIOC(double pVlrOper, double pLmtVlrOper, string pGrpCli, string pGrpsCliRed, PmEmpr pPorteEmpr)
        /// <summary>
        /// Grants the reduced legal-entity rate when the operation value does not exceed the limit
        /// and then either the client group is among the allowed groups or the company is micro or
        /// small.
        /// </summary>
        static bool PermitirAliquotaReduzidaIOC(double pVlrOper, double pLmtVlrOper, string pGrpCli, string pGrpsCliRed, PmEmpr pPorteEmpr)
        {
            #region formatação das strings de comparação
            // Both strings are wrapped in semicolons so a group matches only as a whole token:
            // group 12 becomes ;12;, which is found in ;5;12;30; but not in ;112;.
            if (!string.IsNullOrEmpty(pGrpCli))
            {
                if (pGrpCli[0] != ';') { pGrpCli = ";" + pGrpCli; }
                if (pGrpCli[pGrpCli.Length - 1] != ';') { pGrpCli += ";"; }
            }
            if (!string.IsNullOrEmpty(pGrpsCliRed))
            {
                if (pGrpsCliRed[0] != ';') { pGrpsCliRed = ";" + pGrpsCliRed; }
                if (pGrpsCliRed[pGrpsCliRed.Length - 1] != ';') { pGrpsCliRed += ";"; }
            }
            #endregion
            #region teste da operação calculada contra o limite de operação reduzida
            // A value equal to the limit still qualifies; with a limit of zero any positive value
            // is refused, even for a micro or small company.
            if (pVlrOper > pLmtVlrOper)
            {
                //só haverá redução se a operação for inferior ao limite configurado
                return false;
            }
            #endregion
            #region teste no grupo do cliente da operação contra os grupos que permitem redução de aliquota
            // The && operator binds tighter than ||, so once the limit test passes, the company
            // size alone grants the reduction, even with an empty group.
            return !string.IsNullOrEmpty(pGrpCli) && !string.IsNullOrEmpty(pGrpsCliRed) && pGrpsCliRed.IndexOf(pGrpCli) >= 0 || pPorteEmpr == PmEmpr.MicroEmprPeqEmpr;
            #endregion
        }
        #endregion

        /// <summary>
        /// Returns the manual limit unless it is exactly zero, in which case the table or constant
        /// limit is used; for example, manual 0 and table 50000 give 50000.
        /// </summary>
        static double ObterValorLimiteOperacaoReduzida(double pVlrLimManual, double pVlrLimAliq)
        {
            //é usado o valor do limite de operação inserido manualmente. Caso esse
            //não tenha sido informado manualmente, é capturado o limite da aliquota calculada
            double valorLimite = pVlrLimManual;
            if (valorLimite == 0)
                valorLimite = pVlrLimAliq;

            return valorLimite;
        }

        /// <summary>
        /// Overload for common operations, for which the flat, daily and annual table columns are
        /// loaded.
        /// </summary>
        public static AliqIoc L_ObterAlicotaIOC(IocKind TpIoc, PersonKind TpFJ, DateTime Ai_DtRef, double Ai_VlrOper, string Ai_GrpCli, ref PmEmpr Ai_PmEmpr, ParamIoc Ai_RegAliq)
        {
            return L_ObterAlicotaIOC(TpIoc, TpFJ, Ai_DtRef, Ai_VlrOper, Ai_GrpCli, ref Ai_PmEmpr, Ai_RegAliq, ClTpOper.Comum);
        }
        /// <summary>
        /// Obtem a aliquota a ser usada no cálculo para a data-base informada.
        /// </summary>
        /// <param name="TpIoc">tipo do iof</param>
        /// <param name="TpFJ">0=aliquota para Pessoa Juridica, 1=Aliquota para Pessoa Fisica</param>
        /// <param name="Ai_DtRef">Data-Base usada</param>
        /// <param name="Ai_VlrOper">Valor a base para o IOF podendo ser o Valor Principal, Valor Operado</param>
        /// <param name="Ai_GrpCli">Código do Grupo de Cliente que deve ser atribuído com separação por ponto e vírgula para mais de um</param>
        /// <param name="Ai_PmEmpr">Porte de Empresa calculada</param>
        /// <param name="TipoOperCalcIOC">Tipo de Operação</param>
        /// <returns>Estrutura tipificada com dados da aliquota da aplicação do IOF</returns>
        public static AliqIoc L_ObterAlicotaIOC(IocKind TpIoc, PersonKind TpFJ, DateTime Ai_DtRef, double Ai_VlrOper, string Ai_GrpCli, ref PmEmpr Ai_PmEmpr, ParamIoc Ai_RegAliq, ClTpOper TipoOperCalcIOC)
        {
            // All rates start at zero, so any field that no matching source sets stays zero.
            AliqIoc Ao_AliqIoc = new AliqIoc();

            Ao_AliqIoc.Flat = 0;
            Ao_AliqIoc.Dia = 0;
            Ao_AliqIoc.Ano = 0;

            int I;
            PersonKind Ap_TpFJ = TpFJ;

            #region Carregamento das Aliquotas de IOC das Tabelas relacionadas
            // The rate table is read from the database and cached in a static list, again
            // whenever TipoOperCalcIOC differs from the cached one: it decides whether flat, daily
            // and annual rates are loaded at all (BNDES sees zero rates). Table rows take priority
            // over the fixed dates below.
            if (AliquotasIOC == null || TpOperAliquotasIOC != TipoOperCalcIOC)
            {
                AliquotasIOC = new List<AliquotaIOC>();
                TpOperAliquotasIOC = TipoOperCalcIOC;
                // The row's date columns are copied to both person types, so both share the same
                // validity ranges.
                DataSetTipificadosBase Ds_AliqIOF = new DataSetTipificadosBase(DsAliquota);
                Ds_AliqIOF.indice = 0;
                while (Ds_AliqIOF.indice < Ds_AliqIOF.Count)
                {
                    AliquotaIOC Ds_TBR = new AliquotaIOC();
                    Ds_TBR.Fisica.DtIni = Ds_AliqIOF.GetConteudoDateTime("IOCDTINI");
                    Ds_TBR.Fisica.DtFim = Ds_AliqIOF.GetConteudoDateTime("IOCDTFIM");
                    if (TipoOperCalcIOC == ClTpOper.Comum)
                    {
                        Ds_TBR.Fisica.Flat = Ds_AliqIOF.GetConteudoDouble("IOCFISFLAT");
                        Ds_TBR.Fisica.Dia = Ds_AliqIOF.GetConteudoDouble("IOCFISDIA");
                        Ds_TBR.Fisica.Ano = Ds_AliqIOF.GetConteudoDouble("IOCFISANO");
                    }
                    Ds_TBR.Fisica.AliqSC = AliqIoc.TpLiq.Simples;
                    
                    Ds_TBR.Juridica.DtIni = Ds_AliqIOF.GetConteudoDateTime("IOCDTINI");
                    Ds_TBR.Juridica.DtFim = Ds_AliqIOF.GetConteudoDateTime("IOCDTFIM");
                    // The reduced rate and its limit are read for both operation types, so a BNDES
                    // legal entity can still receive a non-zero reduced daily rate.
                    Ds_TBR.Juridica.Reduzida = Ds_AliqIOF.GetConteudoDouble("IOCALQIOCRD");
                    Ds_TBR.Juridica.LimiteOperacaoReduzida = Ds_AliqIOF.GetConteudoDouble("IOCLMTRED");
                    Ds_TBR.Juridica.AliqSC = AliqIoc.TpLiq.Simples;
                    if (TipoOperCalcIOC == ClTpOper.Comum)
                    {
                        Ds_TBR.Juridica.Flat = Ds_AliqIOF.GetConteudoDouble("IOCJURFLAT");
                        Ds_TBR.Juridica.Dia = Ds_AliqIOF.GetConteudoDouble("IOCJURDIA");
                        Ds_TBR.Juridica.Ano = Ds_AliqIOF.GetConteudoDouble("IOCJURANO");
                    }

                    AliquotasIOC.Add(Ds_TBR);
                    Ds_AliqIOF.indice++;
                }
            }
            #endregion

            // Rows are scanned in list order and the first whose start and end dates include the
            // reference date wins; a match returns at once and so skips the annual-rate fallback
            // at the end of the method.
            int numElementos = AliquotasIOC.Count;
            //Aqui está sendo usada a data-base do sistema como parte do motor para pegar a aliquota em questão, mas em tese pode
            //mudar a data de início de aplicação do iof entre a base e o desembolso, e neste caso o cálculo acaba errado...
            if (numElementos > 0)
            {
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    #region Ajustes nas aliquotas para Pessoa Física
                    for (I = 0; I <= numElementos - 1; I++)
                    {
                        if (AliquotasIOC[I].Fisica.DtIni <= Ai_DtRef && AliquotasIOC[I].Fisica.DtFim >= Ai_DtRef)
                        {
                            Ao_AliqIoc.DtIni = AliquotasIOC[I].Fisica.DtIni;
                            Ao_AliqIoc.DtFim = AliquotasIOC[I].Fisica.DtFim;
                            Ao_AliqIoc.AliqSC = AliquotasIOC[I].Fisica.AliqSC;
                            // Table values are percentages, hence the division by 100.
                            Ao_AliqIoc.Flat = AliquotasIOC[I].Fisica.Flat / 100;
                            Ao_AliqIoc.Dia = AliquotasIOC[I].Fisica.Dia / 100;
                            Ao_AliqIoc.Ano = AliquotasIOC[I].Fisica.Ano / 100;
                            return Ao_AliqIoc;
                        }
                    }
                    #endregion
                }
                else if (Ap_TpFJ == PersonKind.Juridica)
                {
                    #region Ajustes nas aliquotas para Pessoa Jurídica
                    for (I = 0; I <= numElementos - 1; I++)
                    {
                        if (AliquotasIOC[I].Juridica.DtIni <= Ai_DtRef && AliquotasIOC[I].Juridica.DtFim >= Ai_DtRef)
                        {
                            Ao_AliqIoc.DtIni = AliquotasIOC[I].Juridica.DtIni;
                            Ao_AliqIoc.DtFim = AliquotasIOC[I].Juridica.DtFim;
                            Ao_AliqIoc.AliqSC = AliquotasIOC[I].Juridica.AliqSC;
                            Ao_AliqIoc.Flat = AliquotasIOC[I].Juridica.Flat / 100;
                            // The limit comes from the table row, but a non-zero manual
                            // ParamIoc.LmtIocRd overrides it.
                            Ao_AliqIoc.LimiteOperacaoReduzida = AliquotasIOC[I].Juridica.LimiteOperacaoReduzida;
                            //é usado o valor do limite de operação inserido manualmente. Caso esse
                            //não tenha sido informado manualmente, é capturado o limite da aliquota calculada
                            double valorLimite = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, Ao_AliqIoc.LimiteOperacaoReduzida);
                            if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, valorLimite, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
                            {
                                // Only a daily reduced rate is stored and the annual one is that
                                // rate times 365: a reduced 0.01 percent gives Dia 0.0001 and Ano
                                // 0.0365.
                                Ao_AliqIoc.Dia = AliquotasIOC[I].Juridica.Reduzida / 100;
                                Ao_AliqIoc.Ano = AliquotasIOC[I].Juridica.Reduzida * 365 / 100;
                                // The ref parameter reports the decision back: micro or small when
                                // reduced, Normal otherwise.
                                Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
                            }
                            else
                            {
                                Ao_AliqIoc.Dia = AliquotasIOC[I].Juridica.Dia / 100;
                                Ao_AliqIoc.Ano = AliquotasIOC[I].Juridica.Ano / 100;
                                Ai_PmEmpr = PmEmpr.Normal;
                            }
                            return Ao_AliqIoc;
                        }
                    }
                    #endregion
                }
            }
            // Reached when no table row covers the date or the table is empty: fixed ranges from
            // ConstIoc are tried in ascending order, each ending one day before the next cut-over,
            // with rates already as fractions.
            if (Ai_DtRef < ConstIoc.C_10071998) //10/07/98
            {
                Ao_AliqIoc.DtIni = DateTime.MinValue;
                Ao_AliqIoc.DtFim = ConstIoc.C_10071998.AddDays(-1);
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000411;
                    Ao_AliqIoc.Ano = 0.150015;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_24011999) //24/01/99
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_10071998; //10/07/98
                Ao_AliqIoc.DtFim = ConstIoc.C_24011999.AddDays(-1); //24/01/99
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000164;
                    Ao_AliqIoc.Ano = 0.05986;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_15031999) //15/03/99
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_24011999; //24/01/99
                Ao_AliqIoc.DtFim = ConstIoc.C_15031999.AddDays(-1); //15/03/99
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.000000;
                    Ao_AliqIoc.Dia = 0.000175;
                    Ao_AliqIoc.Ano = 0.063875;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000052;
                    Ao_AliqIoc.Ano = 0.018980;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_17061999) //17/06/99
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_15031999; //15/03/99
                Ao_AliqIoc.DtFim = ConstIoc.C_17061999.AddDays(-1); //17/06/99
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000164;
                    Ao_AliqIoc.Ano = 0.05986;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_18101999) //18/10/99
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_17061999; //17/06/99
                Ao_AliqIoc.DtFim = ConstIoc.C_18101999.AddDays(-1); //18/10/99
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000164;
                    Ao_AliqIoc.Ano = 0.05986;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_03012008) //03/01/2008
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_18101999; //18/10/99
                Ao_AliqIoc.DtFim = ConstIoc.C_03012008.AddDays(-1); //31/12/2007
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_11122008) //11/12/2008
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_03012008; //03/01/2008
                Ao_AliqIoc.DtFim = ConstIoc.C_11122008.AddDays(-1); //10/12/2008
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000082;
                    Ao_AliqIoc.Ano = 0.029930;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_09042011) //09/04/2011
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_11122008; //11/12/2008
                Ao_AliqIoc.DtFim = ConstIoc.C_09042011.AddDays(-1); //08/04/2011
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038; //11/12/2008
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000041;
                    Ao_AliqIoc.Ano = 0.014965;
                }
            }
            else if (Ai_DtRef < ConstIoc.C_02122011) //02/12/2011
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_09042011;    //09/04/2011
                Ao_AliqIoc.DtFim = ConstIoc.C_02122011.AddDays(-1); //01/12/2011
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000082;
                    Ao_AliqIoc.Ano = 0.029930;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    // From this range on, legal entities can get the reduced rate, with the
                    // constant limit overridable by a non-zero manual limit.
                    Ao_AliqIoc.LimiteOperacaoReduzida = ConstIoc.C_IocJurLmtOperRed_Apos08042011;
                    double valorLimite = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, Ao_AliqIoc.LimiteOperacaoReduzida);
                    if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, valorLimite, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
                    {
                        Ao_AliqIoc.Dia = 0.0000137;
                        Ao_AliqIoc.Ano = 0.0050005;
                        Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
                    }
                    else
                    {
                        Ao_AliqIoc.Dia = 0.000041;
                        Ao_AliqIoc.Ano = 0.014965;
                        Ai_PmEmpr = PmEmpr.Normal;
                    }
                }
            }
            else if (Ai_DtRef < ConstIoc.C_23052012) //23/05/2012 - Alterações feitas por conta da REDAÇÃO DADA PELO DECRETO Nº 7.419, DE 2011:
            {
                Ao_AliqIoc.DtIni = ConstIoc.C_02122011; //02/12/2011
                Ao_AliqIoc.DtFim = ConstIoc.C_23052012.AddDays(-1); //22/05/2012
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000068;
                    Ao_AliqIoc.Ano = 0.024820;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.LimiteOperacaoReduzida = ConstIoc.C_IocJurLmtOperRed_Apos02122011;
                    double valorLimite = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, Ao_AliqIoc.LimiteOperacaoReduzida);
                    if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, valorLimite, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
                    {
                        Ao_AliqIoc.Dia = 0.0000137;
                        Ao_AliqIoc.Ano = 0.0050005;
                        Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
                    }
                    else
                    {
                        Ao_AliqIoc.Dia = 0.000041;
                        Ao_AliqIoc.Ano = 0.014965;
                        Ai_PmEmpr = PmEmpr.Normal;
                    }
                }
            }
            else if (Ai_DtRef < Ai_RegAliq.DtValIoc || Ai_RegAliq.DtValIoc == DateTime.MinValue)
            {
                // This last fixed range runs until ParamIoc.DtValIoc; when that date is
                // DateTime.MinValue the range is open-ended and the configured rates of the final
                // branch are never reached.
                Ao_AliqIoc.DtIni = ConstIoc.C_23052012; //23/05/2012
                Ao_AliqIoc.DtFim = Ai_RegAliq.DtValIoc == DateTime.MinValue ? DateTime.MaxValue : Ai_RegAliq.DtValIoc.AddDays(-1); //Data Passada + Data Início da Próxima Aliquota - Data Base
                Ao_AliqIoc.AliqSC = AliqIoc.TpLiq.Simples;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.Dia = 0.000082;
                    Ao_AliqIoc.Ano = 0.029930;
                }
                else
                {
                    Ao_AliqIoc.Flat = 0.0038;
                    Ao_AliqIoc.LimiteOperacaoReduzida = ConstIoc.C_IocJurLmtOperRed_Apos23052012;
                    double valorLimite = ObterValorLimiteOperacaoReduzida(Ai_RegAliq.LmtIocRd, Ao_AliqIoc.LimiteOperacaoReduzida);
                    if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, valorLimite, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
                    {
                        Ao_AliqIoc.Dia = 0.0000137;
                        Ao_AliqIoc.Ano = 0.0050005;
                        Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
                    }
                    else
                    {
                        Ao_AliqIoc.Dia = 0.000041;
                        Ao_AliqIoc.Ano = 0.014965;
                        Ai_PmEmpr = PmEmpr.Normal;
                    }
                }
                // A false TemFlat removes the flat charge; this check exists only in the last two
                // ranges.
                if (!Ai_RegAliq.TemFlat)
                {
                    Ao_AliqIoc.Flat = 0;
                }
            }
            else
            {
                // From DtValIoc onward the configured ParamIoc rates apply as percentages;
                // LmtIocRd is used as is, without the table fallback, so a zero limit refuses any
                // positive operation value.
                Ao_AliqIoc.DtIni = Ai_RegAliq.DtValIoc;
                Ao_AliqIoc.DtFim = DateTime.MaxValue;
                if (Ap_TpFJ == PersonKind.Fisica)
                {
                    Ao_AliqIoc.AliqSC = Ai_RegAliq.AliqF.AliqSC;
                    Ao_AliqIoc.Flat = Ai_RegAliq.AliqF.Flat / 100;
                    Ao_AliqIoc.Dia = Ai_RegAliq.AliqF.Dia / 100;
                    Ao_AliqIoc.Ano = Ai_RegAliq.AliqF.Ano / 100;
                }
                else
                {
                    Ao_AliqIoc.AliqSC = Ai_RegAliq.AliqJ.AliqSC;
                    Ao_AliqIoc.Flat = Ai_RegAliq.AliqJ.Flat / 100;
                    Ao_AliqIoc.LimiteOperacaoReduzida = Ai_RegAliq.LmtIocRd;
                    if (PermitirAliquotaReduzidaIOC(Ai_VlrOper, Ai_RegAliq.LmtIocRd, Ai_GrpCli, Ai_RegAliq.GrpIocRd, Ai_PmEmpr))
                    {
                        Ao_AliqIoc.Dia = Ai_RegAliq.AlqIocRd / 100;
                        // The annual reduced rate is again the daily rate times 365.
                        Ao_AliqIoc.Ano = Ai_RegAliq.AlqIocRd * 365 / 100;
                        Ai_PmEmpr = PmEmpr.MicroEmprPeqEmpr;
                    }
                    else
                    {
                        Ao_AliqIoc.Dia = Ai_RegAliq.AliqJ.Dia / 100;
                        Ao_AliqIoc.Ano = Ai_RegAliq.AliqJ.Ano / 100;
                        Ai_PmEmpr = PmEmpr.Normal;
                    }
                }
                if (!Ai_RegAliq.TemFlat)
                {
                    Ao_AliqIoc.Flat = 0;
                }
            }

            // Any fixed range or configured rate that left the annual rate at zero gets the daily
            // rate times 365, for example Dia 0.0001 gives Ano 0.0365.
            if (Ao_AliqIoc.Ano == 0)
            {
                Ao_AliqIoc.Ano = Ao_AliqIoc.Dia * 365;
            }

            return Ao_AliqIoc;
        }

        /// <summary>
        /// Sets the stored total directly; a later Calcular replaces it, except for IOC kinds
        /// without a case in its switch, where it is only rounded and clamped.
        /// </summary>
        public void AtribuirValorIOC(double pValor)
        {
            Ci_VlrIoc = pValor;
        }

        #region D2219B / L_IocD2219B
        /// <summary>
        /// Calculo do IOC
        /// </summary>
        public double L_IocD2219B(double Io_VlrOper, int Io_QtddParc, DateTime Io_DtRef, DateTime[] Io_VtVcto, double[] Io_VtPrinc, Juros Io_Juros, double Io_TxJurosCL, double[] Io_VtParc, ClPrincParc Io_ClPrinc, ref double[] Io_VtIoc)
        {
            // The per-installment flat amounts go into this local array and are discarded.
            double[] Bi_VtIocFlat = new double[Io_QtddParc];
            return L_IocD2219B(Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtVcto, Io_VtPrinc, Io_Juros, Io_TxJurosCL, Io_VtParc, Io_ClPrinc, ref Io_VtIoc, ref Bi_VtIocFlat);
        }
        /// <summary>
        /// Returns the flat charge on the operation value plus, per installment, the daily rate
        /// times the days to the due date on that installment's principal, or the annual rate
        /// beyond 365 days; Io_VtIoc and Io_VtIocFlat receive the per-installment amounts and must
        /// hold at least Io_QtddParc elements.
        /// </summary>
        public double L_IocD2219B(double Io_VlrOper, int Io_QtddParc, DateTime Io_DtRef, DateTime[] Io_VtVcto, double[] Io_VtPrinc, Juros Io_Juros, double Io_TxJurosCL, double[] Io_VtParc, ClPrincParc Io_ClPrinc, ref double[] Io_VtIoc, ref double[] Io_VtIocFlat)
        {
            int Bi_Ind = 0;
            double Bi_Ioc = 0, Bi_ResIoc = 0;
            double TotIoc = 0;
            double[] L_VtPrinc_Iof;
            // With an additional exemption, the flat charge falls on the operation value minus it,
            // and the IOC already left in Io_VtIoc is summed for use in the exempt-principal
            // branch.
            if (Matemati.L_Round(PrIsentoIocAdic, 2) > 0)
            {
                Bi_Ioc = (Io_VlrOper - PrIsentoIocAdic) * aliqIoc.Flat;
                if (ConsideraIOFAnterior)
                {
                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        TotIoc += Io_VtIoc[i];
                    }
                }
            }
            else
            {
                Bi_Ioc = Io_VlrOper * aliqIoc.Flat;
            }
            // The principal taxed per installment is derived first: with grace-period interest, it
            // is recomputed from the installment values at the operation's internal rate converted
            // to the interest period; for VRG it comes from the contract rate; otherwise the given
            // principals are copied.
            if (Io_ClPrinc == ClPrincParc.SldDevInclJrCar)
            {
                CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtParc, Io_Juros,
                    Matemati.L_Fin(
                        CalcIRR.ComputeIrr(InterestSystemKind.Composto, ClFmJuros.C_PorDentro, Io_VlrOper, Io_DtRef, Io_VtParc, Io_VtVcto, 0, 360d, CalcIRR.DayCountConvention.CalendarDays, string.Empty),
                        Matemati.FinancialReturnType.Periodico, Io_Juros.TpSC, Matemati.FinancialReturnType.Periodico, CalcUtil.InterestPeriodDays(Io_Juros.TpPer) / 360d),
                    Io_VtVcto, out L_VtPrinc_Iof);
            }
            else if (Io_ClPrinc == ClPrincParc.VRG_Jr_Igual)
            {
                CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ParcelaVRGFinal, Io_VlrOper, Io_QtddParc, Io_DtRef, Io_VtParc,
                    Io_Juros, Io_TxJurosCL, Io_VtVcto, out L_VtPrinc_Iof);
            }
            else
            {
                L_VtPrinc_Iof = new double[Io_QtddParc];
                // Io_VtPrinc must not be longer than Io_QtddParc; a shorter array leaves the
                // remaining principals at zero.
                Io_VtPrinc.CopyTo(L_VtPrinc_Iof, 0);
            }
            // A zero operation value returns zero before any per-installment amount is written, so
            // the arrays and IocVector keep their previous contents.
            if (Io_VlrOper == 0)
            {
                return 0;
            }
            if (Io_ClPrinc == ClPrincParc.VRG_Jr_Igual)
            {
                double Bi_TotIoc = 0;
                // VRG day count: days beyond 30 before the first due date, floored at zero, shift
                // every installment; installment i gets 30 × (i+1) plus that shift, capped at 365,
                // so a first due date 45 days away gives counts 45, 75, 105.
                double Bi_DiasPrim = (Io_VtVcto[0] - Io_DtRef).TotalDays - 30;
                if (Bi_DiasPrim < 0)
                {
                    Bi_DiasPrim = 0;
                }
                for (int i_ind = 0; i_ind < Io_QtddParc; i_ind++)
                {
                    Bi_Ind = (i_ind * 30) + 30 + Convert.ToInt32(Bi_DiasPrim);
                    if (Bi_Ind > 365)
                    {
                        Bi_Ind = 365;
                    }
                    Io_VtIoc[i_ind] = Math.Round(L_VtPrinc_Iof[i_ind] * aliqIoc.Dia * Bi_Ind, 2);
                    Io_VtIocFlat[i_ind] = Math.Round(L_VtPrinc_Iof[i_ind] * aliqIoc.Flat, 2);
                    Bi_TotIoc += Math.Round(Io_VtIoc[i_ind], 2);
                }
                // The daily total is grossed up to sit inside the operated value: a daily total of
                // 30 on 1000 gives ratio 0.03, then 1/(1-0.03)-1 = 0.030928, which adds 30.93 to
                // the flat part.
                double Bi_Ratio = Bi_TotIoc / Io_VlrOper;
                Bi_Ratio = Math.Round((1 / (1 - Bi_Ratio)) - 1, 6);    // Ajustar a # Operada para que após AMB e o IOF, o CLIENTE receba o valor VLTSOL da OP.
                Bi_Ioc += Math.Round((Io_VlrOper * Bi_Ratio), 2);
                // The sum is then multiplied by a factor that L_Pot builds from the contract rate,
                // converted by L_Fin, raised to the extra days over 30.
                Bi_Ioc = Math.Round(Bi_Ioc * Matemati.L_Pot(Matemati.L_Fin(Io_TxJurosCL, Matemati.FinancialReturnType.Periodico, Io_Juros.TpSC, Matemati.FinancialReturnType.Diario, 1), Bi_DiasPrim / 30), 2);
            }
            else
            {
                // Exempt principal: the first installment is scaled down, every installment takes
                // that value, and the principal is re-split for the operation value minus the
                // exemption; installment 100, value 1000, no prior IOC and exemption 200 give 100
                // × 800 / 1000 = 80.
                if (PrIsentoIoc > 0)
                {
                    #region calculo via VTparc
                    double[] Bi_VtPrincSdoZero = new double[Io_QtddParc];
                    // The flat part of the additional exemption is removed only when a prior IOC
                    // total exists; otherwise this term is zero.
                    double Bi_IofPrinPrim = TotIoc > 0 ? (Io_VlrOper - TotIoc - PrIsentoIocAdic) * aliqIoc.Flat : 0;
                    Bi_VtPrincSdoZero[0] = Matemati.L_Round(Io_VtParc[0] * (Io_VlrOper - TotIoc - Bi_IofPrinPrim - PrIsentoIoc) / (Io_VlrOper - TotIoc - Bi_IofPrinPrim), 2);
                    for (int wI = 0; wI < Io_QtddParc; wI++)
                    {
                        Bi_VtPrincSdoZero[wI] = Bi_VtPrincSdoZero[0];
                    }
                    double Bi_VlrOperSemPrim = Io_VlrOper - PrIsentoIoc;
                    CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, Bi_VlrOperSemPrim, Io_QtddParc, Io_DtRef, Bi_VtPrincSdoZero,
                        Io_Juros, Matemati.L_Fin(CalcIRR.ComputeIrr(InterestSystemKind.Composto, ClFmJuros.C_PorDentro, Bi_VlrOperSemPrim, Io_DtRef, Bi_VtPrincSdoZero, Io_VtVcto, 0,
                            360d, CalcIRR.DayCountConvention.CalendarDays, string.Empty),
                            Matemati.FinancialReturnType.Periodico, Io_Juros.TpSC, Matemati.FinancialReturnType.Periodico,
                            CalcUtil.InterestPeriodDays(Io_Juros.TpPer) / 360d), Io_VtVcto, out L_VtPrinc_Iof);

                    double Bi_AjRoundIof = 0;
                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        // Convert.ToInt32 rounds fractional days to the nearest whole number, with
                        // halves going to even.
                        int Bi_Dias = Convert.ToInt32(Io_VtVcto[i].Subtract(Io_DtRef).TotalDays);
                        // A principal of 1000 at daily rate 0.000082 over 30 days gives 2.46;
                        // beyond 365 days the annual rate applies, whatever the exact count.
                        Io_VtIoc[i] = Bi_Dias <= 365 ? L_VtPrinc_Iof[i] * aliqIoc.Dia * Bi_Dias : L_VtPrinc_Iof[i] * aliqIoc.Ano;
                        // Each installment carries the rounding remainder of the previous one, so
                        // the rounded amounts add up to the unrounded total: 10.004 rounds to
                        // 10.00 and carries 0.004, so a next 5.003 becomes 5.007 and rounds to
                        // 5.01.
                        Io_VtIoc[i] = Io_VtIoc[i] + Bi_AjRoundIof;
                        Bi_AjRoundIof = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
                        Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
                        Bi_Ioc += Io_VtIoc[i];

                        // The flat part per installment stays unrounded and is not added to the
                        // total, which already holds the flat charge on the whole operation.
                        Io_VtIocFlat[i] = L_VtPrinc_Iof[i] * aliqIoc.Flat;
                    }
                    #endregion
                }
                else if (DtBaseOrig == DateTime.MinValue)
                {
                    // No original contract: days run from the current base date, with the same
                    // rounding carry.
                    double Bi_AjRoundIof = 0;
                    #region Cálculo do IOF cobrado no Desembolso, Vencimento de Parcela ou Descontado do Principal
                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        int Bi_Dias = Convert.ToInt32(Io_VtVcto[i].Subtract(Io_DtRef).TotalDays);
                        Io_VtIoc[i] = Bi_Dias <= 365 ? L_VtPrinc_Iof[i] * aliqIoc.Dia * Bi_Dias : L_VtPrinc_Iof[i] * aliqIoc.Ano;
                        Io_VtIoc[i] = Io_VtIoc[i] + Bi_AjRoundIof;
                        Bi_AjRoundIof = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
                        Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
                        Bi_Ioc += Io_VtIoc[i];

                        Io_VtIocFlat[i] = L_VtPrinc_Iof[i] * aliqIoc.Flat;
                    }
                    #endregion
                }
                else if (PrincOrig == 0)
                {
                    #region Contratos Originais sem Diferença na Data Desembolso
                    // Original contract with no change of principal: IOC is recomputed from the
                    // original base date and then reduced by what was already charged.
                    DateTime Bi_DtBase = DtBaseOrig;

                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        int Bi_Dias = Convert.ToInt32(Io_VtVcto[i].Subtract(Bi_DtBase).TotalDays);
                        Io_VtIoc[i] = Bi_Dias <= 365 ? L_VtPrinc_Iof[i] * aliqIoc.Dia * Bi_Dias : L_VtPrinc_Iof[i] * aliqIoc.Ano;
                        // These amounts stay unrounded; only their sum is rounded before the
                        // ratio.
                        Bi_Ioc += Io_VtIoc[i];
                        Io_VtIocFlat[i] = L_VtPrinc_Iof[i] * aliqIoc.Flat;
                    }

                    double Bi_BaseIof = Matemati.L_Round(Bi_Ioc, 2);
                    // The ratio keeps only the excess over IocOrig: a total of 50 with IocOrig 20
                    // gives 0.6, so the installments scale to a sum of 30; when IocOrig exceeds
                    // the total the ratio is 0, and a zero total gives ratio 1.
                    double Bi_Ratio = (Bi_BaseIof) != 0
                                          ? ((Bi_BaseIof - IocOrig) >= 0 ? (Bi_BaseIof - IocOrig) / Bi_BaseIof : 0)
                                          : 1;

                    double Bi_AjRoundIof = 0;
                    Bi_Ioc = 0;
                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        Io_VtIoc[i] = (Io_VtIoc[i] * Bi_Ratio) + Bi_AjRoundIof;
                        Bi_AjRoundIof = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
                        Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
                        Bi_Ioc += Io_VtIoc[i];
                    }
                    #endregion
                }
                else
                {
                    #region Contratos Originados como Leilão TAC
                    // Original contract with a changed principal: the IOC on the original
                    // principal, counted from the original base date, is reduced by IocOrig, then
                    // IOC on the principal added since is charged from the current base date.
                    DateTime Bi_DtBase = DtBaseOrig;
                    double[] L_VtPrinc_IofOrig;

                    CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, PrincOrig, Io_QtddParc, Io_DtRef, Io_VtParc,
                        Io_Juros, Matemati.L_Fin(CalcIRR.ComputeIrr(InterestSystemKind.Composto, ClFmJuros.C_PorDentro, PrincOrig, Io_DtRef, Io_VtParc, Io_VtVcto, 0, 360d, CalcIRR.DayCountConvention.CalendarDays, string.Empty),
                        Matemati.FinancialReturnType.Periodico, Io_Juros.TpSC, Matemati.FinancialReturnType.Periodico, CalcUtil.InterestPeriodDays(Io_Juros.TpPer) / 360d), Io_VtVcto, out L_VtPrinc_IofOrig);

                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        // TimeSpan.Days drops partial days here, unlike the rounding by
                        // Convert.ToInt32 in the other branches.
                        int Bi_Dias = (Io_VtVcto[i] - Bi_DtBase).Days;
                        Io_VtIoc[i] = Bi_Dias <= 365 ? L_VtPrinc_IofOrig[i] * aliqIoc.Dia * Bi_Dias : L_VtPrinc_IofOrig[i] * aliqIoc.Ano;
                        Bi_Ioc += Io_VtIoc[i];
                    }

                    double Bi_Ratio = 0;
                    // A difference of half a cent or less counts as nothing left to charge, and
                    // the original-principal IOC becomes zero.
                    if ((Bi_Ioc - IocOrig) > 0.005)
                    {
                        Bi_Ratio = (Bi_Ioc - IocOrig) / Bi_Ioc;
                    }

                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        Io_VtIoc[i] = Io_VtIoc[i] * Bi_Ratio;
                    }

                    double[] L_VtPrinc_IofSdoDones = new double[Io_QtddParc];
                    Bi_Ioc = 0;
                    // Without a residual balance the residual split stays all zero, so the whole
                    // new principal per installment is taxed from the current base date.
                    if (SldResid > 0)
                    {
                        CalcUtil.L_PrinsParc(Io_ClPrinc, ClParcela.ProprioVtParc, SldResid, Io_QtddParc, Io_DtRef,
                            Io_VtParc, Io_Juros, Matemati.L_Fin(CalcIRR.ComputeIrr(InterestSystemKind.Composto, ClFmJuros.C_PorDentro, SldResid, Io_DtRef, Io_VtParc, Io_VtVcto, 0, 360d, CalcIRR.DayCountConvention.CalendarDays, string.Empty),
                            Matemati.FinancialReturnType.Periodico, Io_Juros.TpSC, Matemati.FinancialReturnType.Periodico, CalcUtil.InterestPeriodDays(Io_Juros.TpPer) / 360d), Io_VtVcto, out L_VtPrinc_IofSdoDones);
                    }
                    // Walking back from the last installment, each gets the new principal minus
                    // the residual principal; a negative difference is zeroed and carried into the
                    // previous installment, so differences 50 and -20 for the last two become 30
                    // and 0.
                    for (int i = Io_QtddParc - 1; i >= 0; i--)
                    {
                        L_VtPrinc_IofSdoDones[i] = L_VtPrinc_Iof[i] - L_VtPrinc_IofSdoDones[i] + Bi_ResIoc;
                        Bi_ResIoc = 0;
                        if (L_VtPrinc_IofSdoDones[i] < 0)
                        {
                            Bi_ResIoc = L_VtPrinc_IofSdoDones[i];
                            L_VtPrinc_IofSdoDones[i] = 0;
                        }
                    }

                    double Bi_AjRoundIocD = 0;
                    for (int i = 0; i < Io_QtddParc; i++)
                    {
                        int Bi_Dias = (Io_VtVcto[i] - Io_DtRef).Days;
                        // Original-principal IOC plus IOC on the added principal, with the same
                        // rounding carry as the other branches.
                        Io_VtIoc[i] = (Bi_Dias <= 365 ? Io_VtIoc[i] + (L_VtPrinc_IofSdoDones[i] * aliqIoc.Dia * Bi_Dias) : Io_VtIoc[i] + (L_VtPrinc_IofSdoDones[i] * aliqIoc.Ano));
                        Io_VtIoc[i] = Io_VtIoc[i] + Bi_AjRoundIocD;
                        Bi_AjRoundIocD = Io_VtIoc[i] - Matemati.L_Round(Io_VtIoc[i], 2);
                        Io_VtIoc[i] = Matemati.L_Round(Io_VtIoc[i], 2);
                        Bi_Ioc += Io_VtIoc[i];
                    }
                    #endregion
                }
            }

            // The result is mirrored into IocVector, which must be at least as long as Io_VtIoc;
            // from Calcular both are the same array.
            Io_VtIoc.CopyTo(IocVector, 0);

            return Bi_Ioc;
        }
        #endregion

        #region D6655B / ComputeIocFixed
        /// <summary>
        /// Flat charge only, on the given value, at the rate in aliqIoc.
        /// </summary>
        public double ComputeIocFixed(double Io_VlrOper)
        {
            return Io_VlrOper * aliqIoc.Flat;
        }
        #endregion

        #region public void Calcular()
        public void Calcular()
        {
            // Dedicated IOC due dates are used when present, otherwise the installment due dates.
            DateTime[] pVtDtVcto = Despesa.DadosCalc.IocDueDates.Length == 0 ? Despesa.DadosCalc.DueDates : Despesa.DadosCalc.IocDueDates;
            //O valor da operação para concessão de desconto de IOC será o valor calculado a partir do valor solicitado. Se não houver valor solicitado, utiliza-se o valor operado.
            //Adição feita em 17/07/2013
            double vlrOperLmtApurIOFRed = ValorOperAliqIOFRd;
            if (vlrOperLmtApurIOFRed == 0)
                vlrOperLmtApurIOFRed = Despesa.DadosCalc.RequestedAmount;
            if (vlrOperLmtApurIOFRed == 0)
                vlrOperLmtApurIOFRed = Despesa.DadosCalc.OptionAmount;
            // The requested amount goes in as pValorSol; the full overload uses the operated
            // amount instead when it is zero.
            Calcular(Despesa.DadosCalc.DtBase, Despesa.DadosCalc.InstallmentCount, Despesa.DadosCalc.RequestedAmount, Despesa.DadosCalc.OptionAmount, Despesa.DadosCalc.TxJurosCL, Despesa.DadosCalc.InterestType, pVtDtVcto, Despesa.DadosCalc.InstallmentAmounts, Despesa.DadosCalc.VtVlrPrincParc, vlrOperLmtApurIOFRed);
        }
        public void Calcular(DateTime pDatabase, int pQtdParcela, Double pValorOpcz, Double pTxJurosCL, Juros pTpJr, DateTime[] pVtDtVctoIoc, double[] pVtVlrParc, double[] pVtVlrPrincParc)
        {
            // With no requested value, the IOC falls on the operated value, and a threshold value
            // of zero passes the reduced-rate limit test whenever the limit is zero or more.
            Calcular(pDatabase, pQtdParcela, 0, pValorOpcz, pTxJurosCL, pTpJr, pVtDtVctoIoc, pVtVlrParc, pVtVlrPrincParc, 0);
        }
        public void Calcular(DateTime pDatabase, int pQtdParcela, Double pValorSol, Double pValorOpcz, Double pTxJurosCL, Juros pTpJr, DateTime[] pVtDtVctoIoc, double[] pVtVlrParc, double[] pVtVlrPrincParc, double pVlrOperLmtApurIOFRed)
        {
            if (pValorSol == 0)
                pValorSol = pValorOpcz;

            // A local copy goes by ref, so PorteEmpresa itself is not changed by the lookup.
            PmEmpr porteEmpresa = PorteEmpresa;
            // A DtRefAliqIoc at DateTime.MinValue means the rate is looked up for the operation
            // base date.
            if (DtRefAliqIoc <= DateTime.MinValue)
                aliqIoc = L_ObterAlicotaIOC(IocKind, PersonType, pDatabase, pVlrOperLmtApurIOFRed, GrupoCliente, ref porteEmpresa, ParamIoc);
            else
                aliqIoc = L_ObterAlicotaIOC(IocKind, PersonType, DtRefAliqIoc.Date, pVlrOperLmtApurIOFRed, GrupoCliente, ref porteEmpresa, ParamIoc);
            IOFReduzido = porteEmpresa == PmEmpr.MicroEmprPeqEmpr;

            // The arrays are resized and zeroed before each run unless an additional exemption is
            // set and they already exist; then the earlier values stay for L_IocD2219B to sum, and
            // their length must still cover pQtdParcela.
            if (PrIsentoIocAdic <= 0 || (iocPerInstallment.Length == 0))
            {
                Array.Resize(ref iocPerInstallment, pQtdParcela);
                Array.Clear(iocPerInstallment, 0, iocPerInstallment.Length);
            }
            if (PrIsentoIocAdic <= 0 || (Ci_VtIOCFlat.Length == 0))
            {
                Array.Resize(ref Ci_VtIOCFlat, pQtdParcela);
                Array.Clear(Ci_VtIOCFlat, 0, Ci_VtIOCFlat.Length);
            }

            // Leasing returns zero after the arrays are sized, before any formula runs.
            if (TpSist == ClSis.SisLeasing)
            {
                Ci_VlrIoc = 0;
                return;
            }

            switch (IocKind)
            {
                case IocKind.IocIsento:
                    {
                        Ci_VlrIoc = 0;
                        break;
                    }
                case IocKind.Ioc2219SaldoDevedor:
                case IocKind.Ioc2219:
                case IocKind.Ioc2219PeriodosRegul:
                case IocKind.Ioc2219SaldoDevedorIncluindoJurosCarencia:
                    {
                        // All these kinds tax the requested value by outstanding balance; only the
                        // grace-interest kind recomputes principals that include grace interest.
                        ClPrincParc Bi_ClPrinc = IocKind == IocKind.Ioc2219SaldoDevedorIncluindoJurosCarencia ? ClPrincParc.SldDevInclJrCar : ClPrincParc.SaldoDevedor;
                        Ci_VlrIoc = L_IocD2219B(pValorSol, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL,
                            pVtVlrParc, Bi_ClPrinc, ref iocPerInstallment, ref Ci_VtIOCFlat);
                        break;
                    }
                case IocKind.Ioc2219SaldoDevedorOpPrice:
                    {
                        // Same formula, applied to the operated value instead of the requested
                        // one.
                        Ci_VlrIoc = L_IocD2219B(pValorOpcz, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL,
                            pVtVlrParc, ClPrincParc.SaldoDevedor, ref iocPerInstallment, ref Ci_VtIOCFlat);
                        break;
                    }
                case IocKind.Ioc6655:
                    {
                        // Flat charge only, on the operated value; the installment arrays stay as
                        // sized above.
                        Ci_VlrIoc = ComputeIocFixed(pValorOpcz);
                        break;
                    }
                case IocKind.IocMeuCashCard:
                    {
                        // VRG split, with the day count and gross-up of the VRG branch, applied to
                        // the requested value.
                        Ci_VlrIoc = L_IocD2219B(pValorSol, pQtdParcela, pDatabase, pVtDtVctoIoc, pVtVlrPrincParc, pTpJr, pTxJurosCL,
                            pVtVlrParc, ClPrincParc.VRG_Jr_Igual, ref iocPerInstallment, ref Ci_VtIOCFlat);
                        break;
                    }
            }
            // The final total is rounded to cents, and a negative result is clamped to zero.
            Ci_VlrIoc = Matemati.L_Round(Ci_VlrIoc, 2);
            if (Ci_VlrIoc < 0)
            {
                Ci_VlrIoc = 0;
            }
        }
        #endregion
    }
}
