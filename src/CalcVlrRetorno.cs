/*
 * Computes a return amount from the requested amount, the installment count and two rates, with
 * the formula chosen by a code string given at construction. It reads the IDadosCalc passed to the
 * constructor, not the one on Despesa, and Calcular stores the result for ValorCalculado.
 */
using TELVOVIO.Util;
using Excel.FinancialFunctions;

namespace TELVOVIO.Calc
{
    public class CalcVlrRetorno : ICalcDespesaPolitica
    {
        private IRegraPoliticaDespesa regraPoliticaDespesa;

        public IDespesa despesa;

        #region properties
        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }


        public IRegraPoliticaDespesa RegraPoliticaDespesa
        {
            get { return regraPoliticaDespesa; }
            set { regraPoliticaDespesa = value; }
        }


        public double ValorCalculado
        {
            get { return valor; }
        }

        #endregion


        /// <summary>
        /// Compared by exact string equality; an empty, unknown or "0" code gives zero.
        /// </summary>
        private string tpClcRt = string.Empty;


        private double txRetorno1;
        private double txRetorno2;
        private double vlrMaxComTac;
        private double valorRetencao;
        private double difTac;
        private double vlrTac;

        protected double valor;
        protected IDadosCalc DadosCalc;

        public CalcVlrRetorno(IDadosCalc pDadosCalc, string pTpClcRt, double pTxRetorno1, double pTxRetorno2,
            double pVlrMaxComTac, double pValorRetencao, double pVlrTac,
            IRegraPoliticaDespesa pRegraPoliticaDespesa)
        {
            this.tpClcRt = pTpClcRt;
            this.txRetorno1 = pTxRetorno1;
            this.txRetorno2 = pTxRetorno2;
            this.vlrMaxComTac = pVlrMaxComTac;
            this.valorRetencao = pValorRetencao;
            this.vlrTac = pVlrTac;
            this.DadosCalc = pDadosCalc;
            this.regraPoliticaDespesa = pRegraPoliticaDespesa;
        }

        public void Calcular()
        {
                double Pm_VlrRetFor2 = 0;
                double Pm_QtdParc = 0;

                // Codes "F" and "D" take a percentage of the requested amount using txRetorno1 and
                // txRetorno2 respectively. Code "6" uses txRetorno1 itself as the amount, rounded
                // to cents.
                if (tpClcRt == "0")
                {
                    Pm_VlrRetFor2 = 0;
                }
                else if (tpClcRt == "1")
                {
                    // Codes "1", "7" and "9" cap the count at 12. Requested 1000, 18 installments
                    // and a rate of 0.5 give 1000 × 12 × 0.5 / 100 = 60.00.
                    Pm_QtdParc = DadosCalc.InstallmentCount;
                    if (DadosCalc.InstallmentCount > 12) Pm_QtdParc = 12;

                    //Qtd parcelas x vlr solic. x %@m
                    Pm_VlrRetFor2 = Matemati.L_Round((DadosCalc.RequestedAmount * Pm_QtdParc) * txRetorno1 / 100, 2);
                }
                else if (tpClcRt == "2")
                {
                    // Code "2" caps the count at 10 installments; code "4" applies no cap.
                    Pm_QtdParc = DadosCalc.InstallmentCount;
                    if (DadosCalc.InstallmentCount > 10) Pm_QtdParc = 10;

                    //Qtd parcelas x vlr solic. x %@m
                    Pm_VlrRetFor2 = Matemati.L_Round((DadosCalc.RequestedAmount * Pm_QtdParc) * txRetorno1 / 100, 2);
                }
                else if (tpClcRt == "4")
                {
                    //Qtd parcelas x vlr solicitado x %@m
                    Pm_VlrRetFor2 = Matemati.L_Round((DadosCalc.RequestedAmount * DadosCalc.InstallmentCount) * txRetorno1 / 100, 2);
                }
                else if (tpClcRt == "F")
                {
                    //valor solicitado x %
                    Pm_VlrRetFor2 = Matemati.L_Round(DadosCalc.RequestedAmount * txRetorno1 / 100, 2);
                }

                else if (tpClcRt == "D")
                {
                    //valor solicitado x %
                    Pm_VlrRetFor2 = Matemati.L_Round(DadosCalc.RequestedAmount * txRetorno2 / 100, 2);
                }
                else if (tpClcRt == "6")
                {
                    //Valor fixo
                    Pm_VlrRetFor2 = Matemati.L_Round(txRetorno1, 2);
                }
                else if (tpClcRt == "7")
                {
                    Pm_QtdParc = DadosCalc.InstallmentCount;
                    if (DadosCalc.InstallmentCount > 12) Pm_QtdParc = 12;

                    //Qtd parcelas x vlr solic. x %@m
                    Pm_VlrRetFor2 = Matemati.L_Round((DadosCalc.RequestedAmount * Pm_QtdParc) * txRetorno1 / 100, 2);

                    double Pm_VlrFixo = Matemati.L_Round(txRetorno2, 2);
                }
                else if (tpClcRt == "9")
                {
                    Pm_QtdParc = DadosCalc.InstallmentCount;
                    if (DadosCalc.InstallmentCount > 12) Pm_QtdParc = 12;

                    //Qtd parcelas x vlr solic. x %@m
                    Pm_VlrRetFor2 = Matemati.L_Round((DadosCalc.RequestedAmount * Pm_QtdParc) * txRetorno1 / 100, 2);

                    // Code "9" also sets difTac to the TAC net of retention, clamped between zero
                    // and vlrMaxComTac: TAC 50, retention 20 and maximum 25 give 25.
                    difTac = 0;
                    if ((vlrTac - valorRetencao) > vlrMaxComTac)
                    {
                        difTac = vlrMaxComTac;
                    }
                    else if ((vlrTac - valorRetencao) > 0)
                    {
                        difTac = (vlrTac - valorRetencao);
                    }
                }

            this.valor = Pm_VlrRetFor2;
        }

        /// <summary>
        /// Overwrites the stored result; a later Calcular recomputes it.
        /// </summary>
        public void AlterarValorCalculado(double valorDespesa)
        {
            this.valor = valorDespesa;
        }
    }
}
