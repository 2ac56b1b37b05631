using System;
using System.Data;

namespace TELVOVIO.Util
{
    /// <summary>
    /// Compara um campo da linha de um DataView com um valor.
    /// </summary>
    public class CompareField
    {
        private readonly string campo;

        public CompareField(string pCampo)
        {
            campo = pCampo;
        }

        /// <summary>
        /// Menor que zero quando o campo da linha é menor que pValor, zero quando igual.
        /// </summary>
        public int Compare(DataRowView pLinha, object pValor)
        {
            return ((IComparable)pLinha[campo]).CompareTo(pValor);
        }
    }
}
