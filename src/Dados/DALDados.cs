/*
 * PostgreSQL access behind IDALDados. GetDataSet runs "SELECT * FROM name($1,…,$n)", binding each
 * value to the placeholder at its position. ExecuteCmd calls a stored procedure whose parameter
 * list is read from the server, assigns the values by position and copies the non-input values
 * back into the caller's array. Every call opens and disposes its own connection.
 */
using System.Data;
using Npgsql;

namespace TELVOVIO.Dados
{
    /// <summary>
    /// IDALDados sobre PostgreSQL: GetDataSet lê uma função que devolve linhas; ExecuteCmd chama um
    /// procedimento e lê de volta os parâmetros de saída.
    /// </summary>
    public class DALDados : IDALDados
    {
        private readonly string conexao;

        public DALDados(string pConexao)
        {
            conexao = pConexao;
        }

        public DataSet GetDataSet(string pProcedimento, params object[] pParametros)
        {
            // Builds one positional placeholder per value. For example, three values give
            // "$1,$2,$3", and none gives "()".
            string[] vm_Posicoes = new string[pParametros.Length];
            for (int vm_I = 0; vm_I < pParametros.Length; vm_I++)
                vm_Posicoes[vm_I] = "$" + (vm_I + 1);

            using (NpgsqlConnection vm_Con = new NpgsqlConnection(conexao))
            using (NpgsqlCommand vm_Cmd = new NpgsqlCommand("SELECT * FROM " + pProcedimento + "(" + string.Join(",", vm_Posicoes) + ")", vm_Con))
            {
                foreach (object vm_Valor in pParametros)
                    vm_Cmd.Parameters.Add(new NpgsqlParameter { Value = vm_Valor });
                DataSet vm_Ds = new DataSet();
                // Fill opens and closes the connection itself, which is why this method has no
                // explicit Open.
                new NpgsqlDataAdapter(vm_Cmd).Fill(vm_Ds);
                return vm_Ds;
            }
        }

        public DataSet GetDataSet(string pProcedimento, ref object[] pParametros)
        {
            // Delegates to the params overload, so the array passed by ref is never written back.
            return GetDataSet(pProcedimento, pParametros);
        }

        public void ExecuteCmd(string pProcedimento, ref object[] pParametros)
        {
            using (NpgsqlConnection vm_Con = new NpgsqlConnection(conexao))
            using (NpgsqlCommand vm_Cmd = new NpgsqlCommand(pProcedimento, vm_Con))
            {
                vm_Con.Open();
                vm_Cmd.CommandType = CommandType.StoredProcedure;
                // DeriveParameters needs an open connection, which is why Open comes first. Values
                // are then matched to the derived parameters by index, and more values than
                // parameters raises an index error.
                NpgsqlCommandBuilder.DeriveParameters(vm_Cmd);
                for (int vm_I = 0; vm_I < pParametros.Length; vm_I++)
                    vm_Cmd.Parameters[vm_I].Value = pParametros[vm_I];
                vm_Cmd.ExecuteNonQuery();
                // Output, input-output and return-value parameters are copied back into the same
                // positions as the values that were passed.
                for (int vm_I = 0; vm_I < pParametros.Length; vm_I++)
                    if (vm_Cmd.Parameters[vm_I].Direction != ParameterDirection.Input)
                        pParametros[vm_I] = vm_Cmd.Parameters[vm_I].Value;
            }
        }
    }
}
