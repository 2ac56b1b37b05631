namespace TELVOVIO.Clientes
{
    /// <summary>
    /// Instalação em que o motor roda; Padrao salvo quando o chamador indica outra.
    /// </summary>
    public class Sigla
    {
        public enum Clientes
        {
            Padrao,
            SolvoVio
        }

        public static Clientes Cliente = Clientes.Padrao;
    }
}
