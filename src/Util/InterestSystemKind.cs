namespace TELVOVIO.Util
{
    /// <summary>
    /// Sistema de juros. Simples e Composto são outros nomes de C_Simples e C_Composto;
    /// Exponencial capitaliza como o composto.
    /// </summary>
    public enum InterestSystemKind
    {
        C_Simples,
        C_Composto,
        Exponencial,
        Simples = C_Simples,
        Composto = C_Composto
    }
}
