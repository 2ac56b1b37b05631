namespace TELVOVIO.Util
{
    /// <summary>
    /// Faixas de números inteiros escritas como "1-2;7".
    /// </summary>
    public class VerificadorDeFaixas
    {
        public struct ValorMaxMin
        {
            public int Minimo;
            public int Maximo;
        }

        /// <summary>
        /// Lê as faixas separadas por ';', cada uma um número ou "min-max". Texto vazio dá nenhuma
        /// faixa; texto que não se lê dá null.
        /// </summary>
        public static ValorMaxMin[] ObterFaixa(string pFaixas)
        {
            if (string.IsNullOrWhiteSpace(pFaixas))
                return new ValorMaxMin[0];

            string[] vm_Itens = pFaixas.Split(';');
            ValorMaxMin[] vm_Faixa = new ValorMaxMin[vm_Itens.Length];
            for (int vm_I = 0; vm_I < vm_Itens.Length; vm_I++)
            {
                string[] vm_Limites = vm_Itens[vm_I].Split('-');
                if (vm_Limites.Length > 2 ||
                    !int.TryParse(vm_Limites[0], out vm_Faixa[vm_I].Minimo) ||
                    !int.TryParse(vm_Limites[vm_Limites.Length - 1], out vm_Faixa[vm_I].Maximo))
                    return null;
            }
            return vm_Faixa;
        }

        /// <summary>
        /// 0 quando pValor está em uma das faixas, 1 quando não está.
        /// </summary>
        public static int ValorEstaNaFaixa(ValorMaxMin[] pFaixa, int pValor)
        {
            foreach (ValorMaxMin vm_Faixa in pFaixa)
                if (pValor >= vm_Faixa.Minimo && pValor <= vm_Faixa.Maximo)
                    return 0;
            return 1;
        }
    }
}
