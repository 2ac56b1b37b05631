namespace TELVOVIO.Calc
{
    /// <summary>
    /// Tipo de calculo atraves do item 31 da ParametroContrato
    /// </summary>
    public enum ClSis
    {
        /// <summary>
        /// Sistema CDC (31 = 1,2)
        /// </summary>
        SisCDC,

        /// <summary>
        /// sistema Leasing (31 = 3,8)
        /// </summary>
        SisLeasing,

        /// <summary>
        /// sistema ATP (31 = 6)
        /// </summary>
        SisAtivo
    }
}
