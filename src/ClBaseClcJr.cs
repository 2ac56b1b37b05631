namespace TELVOVIO.Calc
{
    /// <summary>
    /// Values follow declaration order starting at 0, so C_360 is the default value.
    /// </summary>
    public enum ClBaseClcJr:int
    {
        /// <summary>
        /// 30 dias
        /// </summary>
        C_360,

        /// <summary>
        /// Dia corrido
        /// </summary>
        C_365,

        /// <summary>
        /// Dias uteis
        /// </summary>
        C_252

    }
}
