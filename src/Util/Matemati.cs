using System;

namespace TELVOVIO.Util
{
    /// <summary>
    /// Rotinas matemáticas e financeiras usadas pelo motor de cálculo.
    /// </summary>
    public class Matemati
    {
        /// <summary>
        /// Forma do valor recebido e do valor devolvido por L_Fin: FV diz que a entrada é um fator;
        /// taxa, Mensal e Periodico devolvem uma taxa em percentual; os demais devolvem um fator.
        /// </summary>
        public enum FinancialReturnType
        {
            Fator,
            DecPartePreta,
            taxa,
            FV,
            Periodico,
            Diario,
            Mensal,
            Periodo,
            C_Fator,
            C_Prc
        }

        #region L_Round
        /// <summary>
        /// Arredonda para pCasas casas decimais, com a metade para longe do zero (valores monetários):
        /// 0,125 com 2 casas dá 0,13 e 2,5 dá 3.
        /// </summary>
        public static double L_Round(double pValor, int pCasas = 0)
        {
            // O decimal guarda o valor como escrito (1,005 e não 1,00499...); fora do seu alcance
            // arredonda o próprio double.
            if (double.IsNaN(pValor) || Math.Abs(pValor) >= 1e15)
                return Math.Round(pValor, pCasas, MidpointRounding.AwayFromZero);
            return (double)Math.Round((decimal)pValor, pCasas, MidpointRounding.AwayFromZero);
        }
        #endregion

        #region L_Pot
        /// <summary>
        /// pBase elevado a pExpoente.
        /// </summary>
        public static double L_Pot(double pBase, double pExpoente)
        {
            return Math.Pow(pBase, pExpoente);
        }
        #endregion

        #region L_Fin
        /// <summary>
        /// Converte uma taxa em percentual por período (ou um fator, quando pDe é FV) no fator de
        /// acumulação de pPeriodos períodos, ou na taxa desses períodos quando pPara é taxa, Mensal ou
        /// Periodico. Juros simples somam a taxa período a período; os demais sistemas a capitalizam.
        /// </summary>
        public static double L_Fin(double pValor, FinancialReturnType pDe, InterestSystemKind pSistema, FinancialReturnType pPara, double pPeriodos)
        {
            double vm_Taxa = pDe == FinancialReturnType.FV ? pValor - 1 : pValor / 100;
            double vm_Fator = pSistema == InterestSystemKind.C_Simples
                ? 1 + vm_Taxa * pPeriodos
                : Math.Pow(1 + vm_Taxa, pPeriodos);

            if (pPara == FinancialReturnType.taxa || pPara == FinancialReturnType.Mensal || pPara == FinancialReturnType.Periodico)
                return (vm_Fator - 1) * 100;
            return vm_Fator;
        }
        #endregion

        #region L_FtrPrice
        /// <summary>
        /// Fator Price: parcela por unidade financiada a pTaxa % ao mês em pParcelas parcelas mensais,
        /// a primeira pDias dias após a data base (30 dias sem carência).
        /// </summary>
        public static double L_FtrPrice(double pTaxa, int pParcelas, int pDias)
        {
            double vm_Taxa = pTaxa / 100;
            return vm_Taxa / (1 - Math.Pow(1 + vm_Taxa, -pParcelas)) * Math.Pow(1 + vm_Taxa, (pDias - 30) / 30d);
        }
        #endregion

        #region L_TaxaSobreValor
        /// <summary>
        /// Percentual pPercentual cobrado sobre pValor, em centavos. À vista é pValor × p/100;
        /// financiada, a taxa incide sobre o valor que já a inclui (por dentro): pValor × p/(100 − p).
        /// </summary>
        public static double L_TaxaSobreValor(double pValor, double pPercentual, Financia pForma)
        {
            if (pForma == Financia.Sim)
                return L_Round(pValor * pPercentual / (100 - pPercentual), 2);
            return L_Round(pValor * pPercentual / 100, 2);
        }
        #endregion
    }
}
