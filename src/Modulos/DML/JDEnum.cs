namespace TELVOVIO.Modulos.DML
{
    /// <summary>
    /// Enumeradores dos módulos.
    /// </summary>
    public class JDEnum
    {
        /// <summary>
        /// Forma de cálculo da despesa da política, guardada como int na regra. Começa em 1: o 0 de
        /// uma regra sem tipo não é nenhum deles.
        /// </summary>
        public enum TipoCalculoDespesa
        {
            DespRetornoContrato = 1,
            ValorDespesa,
            FolhaPagamento,
            CompraDespesas,
            SeguroAuto
        }

        /// <summary>
        /// Converte o int guardado na regra no tipo de cálculo.
        /// </summary>
        public static TipoCalculoDespesa ConverterTipoCalculo(int pTipoCalculo)
        {
            return (TipoCalculoDespesa)pTipoCalculo;
        }
    }
}
