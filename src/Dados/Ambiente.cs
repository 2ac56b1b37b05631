namespace TELVOVIO.Dados
{
    /// <summary>
    /// Ambiente cujo banco de dados é lido.
    /// </summary>
    public enum Ambiente
    {
        SistemaPadrao
    }
}
