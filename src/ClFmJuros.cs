namespace TELVOVIO.Calc
{
    /// <summary>
    /// Forma como  o juros será calculado se por dentro ou por fora. Utilizado para base 360, onde será 
    /// necessário levar em consideração a efetividade do juros e a forma cotada do cliente.
    /// </summary>
    public enum ClFmJuros
    {
        /// <summary>
        /// Por Dentro, forma mais utilizada pelo mercado, como financiamento de veículos.
        /// </summary>
        C_PorDentro,

        /// <summary>
        /// Por fora, forma com juros que o cliente paga, comum o mercado Bancário.
        /// </summary>
        C_PorFora
    }
}
