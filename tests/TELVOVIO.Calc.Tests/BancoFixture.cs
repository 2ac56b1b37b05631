/*
 * An xUnit collection fixture whose constructor runs once for the "Banco" collection, before its
 * first test. It uses the same connection lookup as FactoryDados: the environment variable first,
 * then the default. It empties the holiday, IOC rate and quotation tables and refills them with
 * the rows the tests rely on.
 */
using System;
using Npgsql;
using TELVOVIO.Dados;
using Xunit;

namespace TELVOVIO.Calc.Tests
{
    /// <summary>
    /// Grava no banco, antes do primeiro teste, as linhas que os testes usam: DiaUtil guarda os
    /// feriados e CalcIOC as alíquotas na primeira leitura.
    /// </summary>
    public class BancoFixture
    {
        public const string PracaLocal = "35";
        public static readonly DateTime FeriadoNacional = new DateTime(2025, 4, 18);
        public static readonly DateTime FeriadoLocal = new DateTime(2025, 4, 21);
        public static readonly DateTime FeriadoNoSabado = new DateTime(2025, 11, 15);
        public const string Mercado = "SELIC";

        public BancoFixture()
        {
            using (NpgsqlConnection vm_Con = new NpgsqlConnection(Environment.GetEnvironmentVariable(FactoryDados.VariavelConexao) ?? FactoryDados.ConexaoPadrao))
            {
                vm_Con.Open();
                // Deleting first lets repeated runs start from the same rows.
                Executar(vm_Con, "DELETE FROM FERIADO; DELETE FROM ALIQUOTAIOC; DELETE FROM COTACAO");
                // The national holidays use praça code 0, and the local holiday carries PracaLocal
                // parsed as an int. One of the holidays falls on a Saturday.
                Executar(vm_Con, "INSERT INTO FERIADO (FEDTFER, FECODPRC) VALUES ($1, 0), ($2, $3), ($4, 0)", FeriadoNacional, FeriadoLocal, int.Parse(PracaLocal), FeriadoNoSabado);
                // Linha de 2020 com taxas distintas das fixas do período (0,38% e 0,0082% ao dia).
                Executar(vm_Con, "INSERT INTO ALIQUOTAIOC (IOCDTINI, IOCDTFIM, IOCFISFLAT, IOCFISDIA, IOCFISANO, IOCJURFLAT, IOCJURDIA, IOCJURANO) VALUES ($1, $2, $3, $4, $5, $6, $7, $8)",
                    new DateTime(2020, 1, 1), new DateTime(2020, 12, 31), 0.5, 0.01, 3.65, 0.25, 0.005, 1.5);
                // $1 is bound once and reused as the market in both quotation rows.
                Executar(vm_Con, "INSERT INTO COTACAO (COTMERCADO, COTDATA, COTTAXA) VALUES ($1, $2, $3), ($1, $4, $5)",
                    Mercado, new DateTime(2025, 1, 2), 8.0, new DateTime(2025, 7, 1), 9.0);
            }
        }

        /// <summary>
        /// Each value is bound positionally, in order, to $1, $2 and so on in pSql.
        /// </summary>
        private static void Executar(NpgsqlConnection pCon, string pSql, params object[] pValores)
        {
            using (NpgsqlCommand vm_Cmd = new NpgsqlCommand(pSql, pCon))
            {
                foreach (object vm_Valor in pValores)
                    vm_Cmd.Parameters.Add(new NpgsqlParameter { Value = vm_Valor });
                vm_Cmd.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Test classes marked [Collection("Banco")] share one BancoFixture instance, and xUnit runs
    /// them one after another rather than in parallel.
    /// </summary>
    [CollectionDefinition("Banco")]
    public class BancoCollection : ICollectionFixture<BancoFixture>
    {
    }
}
