/*
 * Carries the parameters for building installment due dates by period: schedule kind, periodicity,
 * day-count basis, business-day adjustment, processing code, and day and period counts. Both
 * constructors fill the same fields, except that only the second sets DiaFechamentoDUCU. Neither
 * sets PerPeriodA or Dt1VctoA, so callers must assign those directly.
 */
using System;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Parametros para calcular os vencimentos pelos periodos
    /// </summary>
    public class RegParamVcto
    {
        public ClVcto TpVctos;
        public ClPeriodo TpPer;
        public ClDayCountBasis DayCountBasis;
        public ClDayCountBasis DiaFechamentoDUCU;
        public ClAjustDU AjustDU;
        public string CodPrc;
        public int Dias;
        public int DiaFF;
        public int DiaDF;
        public int QtddPer;
        public int PerPeriod;
        public string MesesPular;
        public int PerPeriodA;
        public DateTime Dt1VctoA;

        /// <summary>
        /// Leaves every field at its default: each enum at its zero member, numbers at 0, strings
        /// null and Dt1VctoA at DateTime.MinValue.
        /// </summary>
        public RegParamVcto()
        {
        }

        /// <summary>
        /// DiaFechamentoDUCU stays at its default C_DC because this overload takes no value for it.
        /// </summary>
        public RegParamVcto(ClVcto pTpVctos, ClPeriodo pTpPer, ClDayCountBasis pDUDC, ClAjustDU pAjustDU, string pCodPrc, int pDias, int pDiaFF, int pDiaDF, int pQtddPer, int pPerPeriod, string pMesesPular)
        {
            TpVctos = pTpVctos;
            TpPer = pTpPer;
            DayCountBasis = pDUDC;
            AjustDU = pAjustDU;
            CodPrc = pCodPrc;
            Dias = pDias;
            DiaFF = pDiaFF;
            DiaDF = pDiaDF;
            QtddPer = pQtddPer;
            PerPeriod = pPerPeriod;
            MesesPular = pMesesPular;
        }

        /// <summary>
        /// The arguments come in a different order from the other overload: pDiaFechamentoDUCU sits
        /// between pDiaFF and pDiaDF, and pDUDC, placed after pDiaDF, still feeds DayCountBasis.
        /// </summary>
        public RegParamVcto(ClVcto pTpVctos, ClPeriodo pTpPer, int pDias, int pDiaFF, ClDayCountBasis pDiaFechamentoDUCU, int pDiaDF, ClDayCountBasis pDUDC, ClAjustDU pAjustDU, string pCodPrc, int pQtddPer, int pPerPeriod, string pMesesPular)
        {
            TpVctos = pTpVctos;
            TpPer = pTpPer;
            DayCountBasis = pDUDC;
            AjustDU = pAjustDU;
            CodPrc = pCodPrc;
            Dias = pDias;
            DiaFF = pDiaFF;
            DiaDF = pDiaDF;
            QtddPer = pQtddPer;
            PerPeriod = pPerPeriod;
            MesesPular = pMesesPular;
            DiaFechamentoDUCU = pDiaFechamentoDUCU;
        }

        /// <summary>
        /// Ajuste do vencimento para dia útil
        /// </summary>
        public enum ClAjustDU : int
        {
            C_NaoAjusta = 0,
            C_AjustaPU = 1,
            C_AjustaAU = 2
        }

        /// <summary>
        /// Contagem em dias corridos ou dias úteis
        /// </summary>
        public enum ClDayCountBasis : int
        {
            C_DC = 0,
            C_DU = 1
        }

        /// <summary>
        /// Periodicidade dos vencimentos
        /// </summary>
        public enum ClPeriodo : int
        {
            /// <summary>
            /// Members carry explicit integers, so reordering them would not change the number each
            /// one converts to.
            /// </summary>
            C_Mensal = 0,
            C_30Dias = 1,
            C_Semanal = 2,
            C_Bimestral = 3,
            C_Trimestral = 4,
            C_Semestral = 5,
            C_Anual = 6,
            C_Mensal_DU = 7
        }

        /// <summary>
        /// Tipo de vencimentos
        /// </summary>
        public enum ClVcto : int
        {
            C_Vari1Vcto = 0,
            C_1VctoAto = 1,
            C_VctoVari = 2,
            C_VctoRepa = 3
        }
    }
}
