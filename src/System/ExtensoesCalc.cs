using System;
using TELVOVIO.Calc;

namespace System
{
    /// <summary>Extensões para DateTime (específicas de Calc)</summary>
    /// <remarks>Nós utilizamos o poder dos métodos de extensão para agregar funcionalidades a base do C# por pensarmos que ter o método direto na instância do objeto é intuitivo.</remarks>
    public static class ExtensoesCalc
    {
        /// <summary>Retorna se a data atual é um feriado</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <returns>Retorna se a data atual é um feriado</returns>
        public static bool EFeriado(this DateTime pData, string pPraca = "")
        {
            // Both bounds are the same date, so the holiday count covers that single day only.
            return DiaUtil.L_ContaFeri(pData.Date, pData.Date, pPraca) > 0;
        }
        /// <summary>Retorna se a data atual é um dia útil</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <remarks>Uma data de fim de semana, ou feriado, pode ser considerada dia útil desde que esteja cadastrada na PRACA_MOVEL como dia útil.</remarks>
        /// <returns>Retorna se a data atual é um dia útil</returns>
        public static bool EDiaUtil(this DateTime pData, string pPraca = "")
        {
            // A date counts as a business day only when L_PUC, applied to the date itself, returns
            // it unchanged; any other result means the calendar moved it forward.
            return DiaUtil.L_PUC(pData.Date, pPraca) == pData.Date;
        }
        /// <summary>Retorna o próximo dia útil</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <returns>Retorna o próximo dia útil</returns>
        public static DateTime ProximoDiaUtil(this DateTime pData, string pPraca = "")
        {
            // Searches from the next day, so a business day given as input is never returned
            // unchanged.
            return DiaUtil.L_PUC(pData.Date.AddDays(1), pPraca);
        }
        /// <summary>Retorna o dia útil anterior</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <returns>Retorna o dia útil anterior</returns>
        public static DateTime DiaUtilAnterior(this DateTime pData, string pPraca = "")
        {
            // Steps back one day before searching, so the result is always strictly earlier than
            // the input.
            return DiaUtil.L_AUC(pData.Date.AddDays(-1), pPraca);
        }
        /// <summary>Retorna a quantidade de dias úteis entre a data atual e uma data futura</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pDataFutura">Data futura</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <returns>Retorna a quantidade de dias úteis</returns>
        public static int QuantidadeDeDiasUteis(this DateTime pData, DateTime pDataFutura, string pPraca = "")
        {
            // Arguments are swapped so the earlier date always goes first; the count is therefore
            // never negative and the call order of the two dates does not matter.
            if (pData.Date > pDataFutura.Date)
            {
                return DiaUtil.L_DUC(pDataFutura.Date, pData.Date, pPraca);
            }

            return DiaUtil.L_DUC(pData.Date, pDataFutura.Date, pPraca);
        }
        /// <summary>Retorna a data somada a determinada quantidade de dias úteis</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pQuantidadeDias">Quantidade de dias úteis</param>
        /// <param name="pPraca">Praça de verificação</param>
        /// <returns>Retorna uma data válida</returns>
        /// <remarks>Quanto a quantidade é negativa, devemos ir voltando dias úteis no `_DataSomada`</remarks>
        public static DateTime SomaDiasUteis(this DateTime pData, int pQuantidadeDias, string pPraca = "")
        {
            // Zero is handled by L_SomaDUC along with positive amounts.
            if (pQuantidadeDias >= 0)
                return DiaUtil.L_SomaDUC(pData.Date, pQuantidadeDias, pPraca);

            // Negative amounts walk backwards one business day at a time until L_DUC between the
            // candidate and the start equals the absolute amount, e.g. -3 stops at the third
            // business day before the start.
            DateTime _DataSomada = pData.Date.DiaUtilAnterior(pPraca);

            // Só finaliza quando dia útil anterior esta dentro da quantidade de dias úteis.
            while (DiaUtil.L_DUC(_DataSomada, pData.Date, pPraca) != Math.Abs(pQuantidadeDias))
            {
                _DataSomada = _DataSomada.DiaUtilAnterior(pPraca);
            }

            return _DataSomada;
        }
        /// <summary>Retorna o último dia do mês relativo a data informada</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pNumeroMeses">Quantidade de meses a somar</param>
        /// <returns>O último dia do mês somado a quantidade de meses informada</returns>
        public static DateTime UltimoDiaDoMes(this DateTime pData, int pNumeroMeses = 0)
        {
            // A zero month count gives the last day of the month of the given date.
            return Datas.L_Mes(pData.Date, pNumeroMeses);
        }
        /// <summary>Retorna o primeiro dia do mês relativo a data informada</summary>
        /// <param name="pData">Data atual</param>
        /// <param name="pNumeroMeses">Quantidade de meses a somar</param>
        /// <returns>O primeiro dia do mês somado a quantidade de meses informada</returns>
        public static DateTime PrimeiroDiaDoMes(this DateTime pData, int pNumeroMeses = 0)
        {
            // AddMonths keeps a valid day, so adding months from the 31st never throws before the
            // day is reset to 1.
            var _novoDia = pData.Date.AddMonths(pNumeroMeses);
            return new DateTime(_novoDia.Year, _novoDia.Month, 1);
        }
    }
}
