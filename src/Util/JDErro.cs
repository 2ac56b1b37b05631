using System;

namespace TELVOVIO.Util
{
    /// <summary>
    /// Erro do motor de cálculo, identificado pelo código (103: principal negativo, 105: cálculo
    /// sem convergência).
    /// </summary>
    public class JDErro : Exception
    {
        /// <summary>
        /// Código do erro.
        /// </summary>
        public int Codigo { get; }

        public JDErro(int pCodigo) : base("Erro de cálculo " + pCodigo)
        {
            Codigo = pCodigo;
        }

        /// <summary>
        /// Lança o erro com o código informado.
        /// </summary>
        public static void GerarErro(int pCodigo)
        {
            throw new JDErro(pCodigo);
        }
    }
}
