using System;
using System.Data;

namespace TELVOVIO.Util
{
    /// <summary>
    /// Cursor sobre a primeira tabela de um DataSet: indice aponta a linha lida.
    /// </summary>
    public class DataSetTipificadosBase
    {
        private readonly DataTable tabela;

        public int indice;

        public DataSetTipificadosBase(DataSet pDs)
        {
            tabela = pDs.Tables[0];
        }

        /// <summary>
        /// Quantidade de linhas.
        /// </summary>
        public int Count { get { return tabela.Rows.Count; } }

        public DateTime GetConteudoDateTime(string pColuna)
        {
            return Convert.ToDateTime(tabela.Rows[indice][pColuna]);
        }

        public double GetConteudoDouble(string pColuna)
        {
            return Convert.ToDouble(tabela.Rows[indice][pColuna]);
        }
    }
}
