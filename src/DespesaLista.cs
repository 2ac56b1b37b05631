/*
 * Holds expenses as a plain list and adds up their calculated values.
 */
using System.Collections.Generic;

namespace TELVOVIO.Calc
{
    public class DespesaLista : List<IDespesa>
    {
        #region "Properties"
      
        /// <summary>
        /// Valor total de despesas para esse tipo de cálculo
        /// </summary>
        public double ValorTotalDespesa
        {
            get
            {
                // The total is recomputed on every read with no caching; an empty list gives 0,
                // and entries of 10.5 and 4.5 give 15.
                double vlrTotalDespesa = 0;

                for (int i = 0; i < Count; i++)
                {
                    vlrTotalDespesa += this[i].ValorCalculado;
                }

                return vlrTotalDespesa;
            }
        }
        #endregion
    }
}
