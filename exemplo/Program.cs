/*
 * Builds one CalcOper from its inputs, runs Calcular once, then prints a schedule and a summary
 * from the arrays and totals read afterwards. The inputs are all assigned before Calcular and
 * every printed value is read after it. The loop reads positions 0 to InstallmentCount − 1 of
 * DueDates, InstallmentAmounts, VtVlrPrincParc, InterestInstallmentAmounts and Ioc.IocValues, so
 * each array must hold at least that many entries.
 */
using System;
using TELVOVIO.Calc;
using TELVOVIO.Util;

namespace TELVOVIO.Exemplo
{
    /// <summary>
    /// Empréstimo de 10.000,00 em 12 parcelas mensais a 2% a.m. com IOF e TAC de 150,00 financiados.
    /// </summary>
    public class Program
    {
        public static void Main()
        {
            CalcOper vm_Oper = new CalcOper();
            vm_Oper.DtBase = new DateTime(2025, 3, 10);
            vm_Oper.InstallmentCount = 12;
            vm_Oper.RequestedAmount = 10000;
            vm_Oper.TxJurosCL = 2;
            vm_Oper.InterestType.TpSC = InterestSystemKind.C_Composto;
            vm_Oper.InterestType.FmJuros = ClFmJuros.C_PorDentro;
            vm_Oper.TpCalculo.TpMeta = ClVlrMeta.C_MtPrincipalOP;
            vm_Oper.TpCalculo.TpClcOpCz = ClPrincipal.C_LiberadoMaisDespesasEmbutir;
            vm_Oper.TpCalculo.TpClcParc = ClParcela.TxFixa_ClcIRR;
            vm_Oper.TpCalculo.TpVlrPr = ClTpValor.C_PrincipalOp;
            // The TAC is registered as a fixed amount of 150 with a default policy rule. Its
            // computed value is read later through TacFee.ValorCalculado.
            vm_Oper.TacFee.addCalcDesp(new CalcValorFixo(150, new RegraPoliticaDespesa()));

            vm_Oper.Calcular();

            Console.WriteLine("Nº  Vencimento   Parcela  Principal    Juros     IOF");
            // One row per installment. The column widths in the format string match the header
            // printed just above.
            for (int vm_I = 0; vm_I < vm_Oper.InstallmentCount; vm_I++)
                Console.WriteLine("{0,2}  {1:dd/MM/yyyy} {2,9:N2} {3,10:N2} {4,8:N2} {5,7:N2}", vm_I + 1, vm_Oper.DueDates[vm_I],
                    vm_Oper.InstallmentAmounts[vm_I], vm_Oper.VtVlrPrincParc[vm_I], vm_Oper.InterestInstallmentAmounts[vm_I], vm_Oper.Ioc.IocValues[vm_I]);
            Console.WriteLine("Valor da operação: {0:N2}", vm_Oper.OptionAmount);
            // This prints the RequestedAmount that was set as input, next to the values Calcular
            // derived.
            Console.WriteLine("Valor liberado:    {0:N2}", vm_Oper.RequestedAmount);
            Console.WriteLine("IOF:               {0:N2}", vm_Oper.Ioc.ValorCalculado);
            Console.WriteLine("TAC:               {0:N2}", vm_Oper.TacFee.ValorCalculado);
            Console.WriteLine("Valor líquido:     {0:N2}", vm_Oper.NetAmount);
            // The rates are printed with four decimals and a literal percent sign, so they are
            // expected to be in percent already.
            Console.WriteLine("Taxa (TIR) a.m.:   {0:N4}%", vm_Oper.TxJurosAP);
            Console.WriteLine("CET a.m.:          {0:N4}%", vm_Oper.TxJurosCET);
            Console.WriteLine("Taxa nominal a.m.: {0:N4}%", vm_Oper.TxJurosNominal);
        }
    }
}
