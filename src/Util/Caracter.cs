using System.Linq;

namespace TELVOVIO.Util
{
    public class Caracter
    {
        /// <summary>
        /// Somente os dígitos do texto: "C_252" dá "252".
        /// </summary>
        public static string OnlyNr(string pTexto)
        {
            return new string(pTexto.Where(char.IsDigit).ToArray());
        }
    }
}
