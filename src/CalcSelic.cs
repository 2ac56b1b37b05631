/*
 * Derives an operation rate in two stages and leaves the result in Taxa, with a code in RateType.
 * DefineTaxa first picks the base rate into TxCalculo: the CET rate when TpTxCalc is "C",
 * otherwise the net rate converted by Matemati.L_Fin when it is positive and below TxJRapOper,
 * otherwise TxJRapOper. CalculaTaxaDesagSelic then checks the remaining and elapsed terms; when
 * both exceed the given limits, it reads two quotes through the data layer and rescales the rate
 * by their compound factors. Every path finally applies the TxRedutor percentage.
 */
using System;
using TELVOVIO.Util;
using TELVOVIO.Dados;

namespace TELVOVIO.Calc
{
	/// <summary>
	/// Resumo da descrio de CalcSelic.
	/// </summary>
	public class CalcSelic
	{
		private	double	FTaxa;
		private	string	FTpTx;
		private DateTime FDtVctoOper = new DateTime(2079, 2, 2);
		private DateTime FDtBaseOper = new DateTime(2079, 2, 2);
		private double FTxJRapOper;
		private double FTxCetOper;
		private double FTxNet;
		private string FTpTxCalc = String.Empty;
		private double FTxCalculo;
		private DateTime FDtAmortizacao = new DateTime(2079, 2, 2);
		private double FTxRedutor;
		private bool FTaxaNet;
		private double FTxSelicDtRef;
		private double FTxSelicDtBas;
		/// <summary>
		/// Command name passed to ExecuteCmd for both quote lookups.
		/// </summary>
		string PROC_COTACAO_CONSULTAR		= "JD_SP_COTACAO_CONSULTAR";

		#region Propriedades
		public	double Taxa
		{
			get { return FTaxa; }
			set { FTaxa = value; }
		}

		public	string RateType
		{
			get { return FTpTx; }
			set { FTpTx = value; }
		}

		public DateTime DtVctoOper
		{
			get { return FDtVctoOper; }
			set { FDtVctoOper = value; }
		}

		public DateTime DtBaseOper
		{
			get { return FDtBaseOper; }
			set { FDtBaseOper = value; }
		}

		public string TpTxCalc
		{
			get { return FTpTxCalc; }
			set { FTpTxCalc = value; }
		}

		public double TxCalculo
		{
			get { return FTxCalculo; }
			set { FTxCalculo = value; }
		}

		public double TxJRapOper
		{
			get { return FTxJRapOper; }
			set { FTxJRapOper = value; }
		}

		public double TxCetOper
		{
			get { return FTxCetOper; }
			set { FTxCetOper = value; }
		}

		public double TxNet
		{
			get { return FTxNet; }
			set { FTxNet = value; }
		}

		public DateTime DtAmortizacao
		{
			get { return FDtAmortizacao; }
			set { FDtAmortizacao = value; }
		}

		public double TxRedutor
		{
			get { return FTxRedutor; }
			set { FTxRedutor = value; }
		}

		public bool TaxaNet
		{
			get { return FTaxaNet; }
			set { FTaxaNet = value; }
		}

		public double TxSelicDtRef
		{
			get { return FTxSelicDtRef; }
			set { FTxSelicDtRef = value; }
		}

		public double TxSelicDtBas
		{
			get { return FTxSelicDtBas; }
			set { FTxSelicDtBas = value; }
		}

		#endregion Fim Propriedades

		#region CONSTRUTORES
		public CalcSelic(DateTime pDtVctoOper, 
			             DateTime pDtBaseOper, 
			             string   pTpTxCalc,
			             double   pTxCalculo,
			             double   pTxJRapOper, 
						 double   pTxCetOper,
						 double   pTxNet,
						 DateTime pDtAmortizacao,
						 double   pTxRedutor,
						 bool     pTaxaNet
			             )
		{
			DtVctoOper    = pDtVctoOper;
			DtBaseOper	  = pDtBaseOper;
			TpTxCalc      = pTpTxCalc;
			TxCalculo     = pTxCalculo;
			TxJRapOper    = pTxJRapOper;
			TxCetOper	  = pTxCetOper;
			TxNet		  = pTxNet;
			DtAmortizacao = pDtAmortizacao;
			TxRedutor     = pTxRedutor;
			TaxaNet       = pTaxaNet;
		}

		#endregion Fim Construtores

		#region MTODOS
/// <summary>
/// Mtodo que calcula taxas de operaes desgadas por selic
/// </summary>
/// <param name="PrzADecMes">Prazo a decorrer em meses</param>
/// <param name="PrzDecorDia">Prazo decorrido em dias</param>
/// <param name="CodMdSelic">Cdigo do mercado selic</param>
	public void CalculaTaxaDesagSelic(int PrzADecMes, int PrzDecorDia, string CodMdSelic)
		{
			DefineTaxa();  
          
			// Both comparisons are strict: with PrzADecMes 6, a span of 7 months between
			// amortization and maturity qualifies, but exactly 6 falls to the plain rate branch;
			// the day test against PrzDecorDia works the same way.
			if ((Datas.L_ClcMeses(FDtAmortizacao, FDtVctoOper)>PrzADecMes) && ((this.FDtAmortizacao.Subtract(this.DtBaseOper).TotalDays) > PrzDecorDia))
			{
				IDALDados ADODados = FactoryDados.CreateDALDados(TELVOVIO.Dados.Ambiente.SistemaPadrao);
				// Index 3 is an output slot sent as 0.0 and read back through the ref array after
				// the call; the two lookups differ in their first element (1 or 2) and in the
				// date.
				object[] parms = new object[]{1,CodMdSelic,DtBaseOper, 0.0};
				ADODados.ExecuteCmd(this.PROC_COTACAO_CONSULTAR, ref parms);
			
				TxSelicDtBas = Convert.ToDouble(parms[3]);

				parms = new object[]{2, CodMdSelic, FDtAmortizacao, 0.0};
				ADODados.ExecuteCmd(this.PROC_COTACAO_CONSULTAR, ref parms);

				TxSelicDtRef = Convert.ToDouble(parms[3]);

				// A zero quote from either lookup means the rescaling cannot be done, so the plain
				// rate is used and RateType reports net or calculated.
				if (TxSelicDtBas == 0.0 || TxSelicDtRef == 0.0)
				{
					Taxa = Matemati.L_Fin(TxCalculo, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.taxa, 1.0);
					RateType = TaxaNet ? "TN" : "TC";
				}
				else
				{
					// Divides the compound factor of TxCalculo by that of the base-date quote,
					// multiplies by that of the amortization-date quote, then converts the
					// combined factor back to a rate.
					Taxa = Matemati.L_Fin(Matemati.L_Fin(TxCalculo, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.FV, 1.0)/
						Matemati.L_Fin(TxSelicDtBas, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.FV, 1.0)*
						Matemati.L_Fin(TxSelicDtRef, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.FV, 1.0), Matemati.FinancialReturnType.FV, InterestSystemKind.Composto, Matemati.FinancialReturnType.taxa, 1.0);
					RateType = "TS";
				}
			}
			else
			{
				Taxa = Matemati.L_Fin(TxCalculo, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.taxa, 1.0);
				RateType = TaxaNet ? "TN" : "TC";
			}
			// TxRedutor is a percentage cut: 10 turns a Taxa of 2.0 into 2.0 × 0.9 = 1.8.
			Taxa = Taxa*(1.0 - (TxRedutor/100));
		}

	
/// <summary>
/// Mtodo que define taxas
/// </summary>
		private void DefineTaxa()
		{
			// Cleared first so TaxaNet reflects only the choice made in this call.
			TaxaNet = false;

			// Exact, case-sensitive match; "c" follows the other branch.
			if (TpTxCalc == "C")
			{
				TxCalculo = TxCetOper;
			}
			else
			{
				// The converted net rate is taken only when TxNet is positive and the result is
				// below TxJRapOper: 1.5 against 2.0 selects 1.5 and sets TaxaNet, while 2.0
				// against 2.0 keeps TxJRapOper.
				if (TxNet > 0.0 && Matemati.L_Fin(TxNet, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.taxa, 12) < TxJRapOper)
				{
					TxCalculo = Matemati.L_Fin(TxNet, Matemati.FinancialReturnType.taxa, InterestSystemKind.Composto, Matemati.FinancialReturnType.taxa, 12);
					TaxaNet = true;
				}
				else
				{
					TxCalculo = TxJRapOper;
				}
			}
		}

		#endregion Fim Mtodos	
	}
}
