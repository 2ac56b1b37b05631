using System;

namespace TELVOVIO.Dados
{
    /// <summary>
    /// Cria o acesso ao banco do ambiente.
    /// </summary>
    public class FactoryDados
    {
        /// <summary>
        /// Variável de ambiente com a conexão do banco (formato Npgsql).
        /// </summary>
        public const string VariavelConexao = "TELVOVIO_CONEXAO";

        /// <summary>
        /// Banco local preparado por db/preparar.sh.
        /// </summary>
        public const string ConexaoPadrao = "Host=localhost;Port=5432;Database=telvovio;Username=telvovio;Password=telvovio";

        public static IDALDados CreateDALDados(Ambiente pAmbiente)
        {
            return new DALDados(Environment.GetEnvironmentVariable(VariavelConexao) ?? ConexaoPadrao);
        }
    }
}
