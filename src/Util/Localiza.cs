using System.Data;

namespace TELVOVIO.Util
{
    /// <summary>
    /// Busca em DataView ordenado pelo campo comparado.
    /// </summary>
    public class Localiza
    {
        public enum TpAcha
        {
            C_Maior_igual
        }

        /// <summary>
        /// Posição da primeira linha cujo campo é maior ou igual a pValor, em um DataView em ordem
        /// crescente desse campo; false quando não há nenhuma.
        /// </summary>
        public static bool L_AcharReg(DataView pDv, object pValor, TpAcha pTipo, out int pPosicao, CompareField pComparador)
        {
            int vm_Ini = 0, vm_Fim = pDv.Count;
            while (vm_Ini < vm_Fim)
            {
                int vm_Meio = (vm_Ini + vm_Fim) / 2;
                if (pComparador.Compare(pDv[vm_Meio], pValor) < 0)
                    vm_Ini = vm_Meio + 1;
                else
                    vm_Fim = vm_Meio;
            }
            pPosicao = vm_Ini;
            return vm_Ini < pDv.Count;
        }
    }
}
