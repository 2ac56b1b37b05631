using System;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe contendo os parametros de calculo do Ioc 
    /// </summary>
    public class ParamIoc
    {
        /// <summary>
        /// Valor limite dos grupos definida pela receita
        /// </summary>
        public double LmtIocRd;

        /// <summary>
        /// Aliquota do valor limite dos grupos definida pela receita
        /// </summary>
        public double AlqIocRd;

        /// <summary>
        /// Aliquota do IOF normal
        /// </summary>
        public AliqIoc AliqF;

        /// <summary>
        /// Aliquota do IOF adicional
        /// </summary>
        public AliqIoc AliqJ;

        /// <summary>
        /// Data de validade da aliquota calculada
        /// </summary>
        public DateTime DtValIoc = DateTime.MinValue;

        /// <summary>
        /// grupo de ioc rd
        /// </summary>
        public string GrpIocRd = string.Empty;

        /// <summary>
        /// Calcula o Flat 
        /// </summary>
        public bool TemFlat = true;
    }
}
