using System.Data;

namespace TELVOVIO.Dados
{
    /// <summary>
    /// Acesso aos procedimentos do banco: os valores seguem, em ordem, como parâmetros.
    /// </summary>
    public interface IDALDados
    {
        /// <summary>
        /// Linhas devolvidas pelo procedimento.
        /// </summary>
        DataSet GetDataSet(string pProcedimento, params object[] pParametros);

        DataSet GetDataSet(string pProcedimento, ref object[] pParametros);

        /// <summary>
        /// Executa o procedimento e grava os valores de saída nas posições que os carregam.
        /// </summary>
        void ExecuteCmd(string pProcedimento, ref object[] pParametros);
    }
}
