/*
 * Computes a CPMF amount as a percentage, via Matemati.L_TaxaSobreValor in PorFora mode, of either
 * an explicit base or the loan's net amount.
 */
using Excel.FinancialFunctions;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class CpmfValueExpense : ICalcDespesa
    {
        protected double basecpmf;
        protected double valor;
        private double valorpercent;

        public IDespesa despesa;

        public IDespesa Despesa
        {
            get { return despesa; }
            set { despesa = value; }
        }

        public double BaseCPMF
        {
            get { return this.basecpmf; }
            set { this.basecpmf = value; }
        }


        public double ValorPercent
        {
            get { return valorpercent; }
            set { valorpercent = value; }
        }


        public double ValorCalculado
        {
            get { return valor; }
        }


        public CpmfValueExpense(double pBaseCPMF,  double pValorPercent)
        {

            this.valorpercent = pValorPercent;
            this.basecpmf = pBaseCPMF;

        }

        public void Calcular()
        {
            // A positive BaseCPMF wins; zero or a negative value falls back to the net amount,
            // which needs Despesa assigned.
            if (basecpmf > 0)
                //Valor da despesa pega da base
                valor = Matemati.L_TaxaSobreValor(basecpmf, valorpercent, Financia.PorFora);
            else
            {
                double vlrliq = this.Despesa.DadosCalc.NetAmount;
                // When the owning expense is debited and financed PorFora, its calculated value
                // joins the net amount before the percentage is taken.
                if (this.Despesa.Debitar != Debita.Nao && this.Despesa.Financiar == Financia.PorFora)
                {
                    vlrliq = vlrliq + this.Despesa.ValorCalculado;
                }
                valor = Matemati.L_TaxaSobreValor(vlrliq, this.valorpercent, Financia.PorFora);
            }
        }

    }
}
