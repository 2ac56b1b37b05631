using TELVOVIO.Util;
using static TELVOVIO.Calc.CalcUtil;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Representa as regras que vem da tabela de despesa da politica de despesa
    /// </summary>
    public class RegraPoliticaDespesa : IRegraPoliticaDespesa
    {
        #region "Campos privados"

        private int codigo;
        private int tipo;
        private string descricao;
        private int item;
        private int controle;
        private int grupo;
        /// <summary>
        /// Compared as a plain floor after calculation.
        /// </summary>
        private double valorMinimo;
        /// <summary>
        /// Zero means no maximum applies.
        /// </summary>
        private double valorMaximo;
        /// <summary>
        /// When this is Percentual, ValorMinimo and ValorMaximo are percentages over the chosen
        /// base, not amounts.
        /// </summary>
        private TipoIntervaloDespesa tipoIntervaloMinMax;
        private TipoIntervaloDespesa tipoEdicaoVlrTela;
        private ComponentesCalc limitadoA;
        /// <summary>
        /// Written by Despesa when the screen edits a percentage and the min/max clamp applies.
        /// </summary>
        private double percentualAplicado;
        private double valorLimitadoInicial;
        /// <summary>
        /// A positive value switches on the inclusive range test on LimitadoA; zero disables it.
        /// </summary>
        private double valorLimitadoFinal;
        private int sequencia;
        private int tipoCalculo;
        /// <summary>
        /// Kept apart from TipoCalculo because the min/max base lookup in Despesa switches on this
        /// field, not on TipoCalculo.
        /// </summary>
        private int tipoCalculoOriginal;
        private int exibe;
        private char alteraDespesa;
        private bool permiteIsentar;
        private int tipoIntervaloCobranca;

        #endregion "Campos privados"

        /// <summary>
        /// Código da despesa
        /// </summary>
        public int Codigo
        {
            get => codigo;

            set => codigo = value;
        }

        /// <summary>
        /// Tipo de despesa
        /// </summary>
        public int Tipo
        {
            get => tipo;

            set => tipo = value;
        }

        /// <summary>
        /// Descrição da despesa
        /// </summary>
        public string Descricao
        {
            get => descricao;

            set => descricao = value;
        }

        /// <summary>
        /// Item que representa a despesa
        /// </summary>
        public int Item
        {
            get => item;

            set => item = value;
        }

        /// <summary>
        /// Item Controle da despesa
        /// </summary>
        public int ItemControle
        {
            get => controle;

            set => controle = value;
        }

        /// <summary>
        /// Código do grupo da despesa
        /// </summary>
        public int Grupo
        {
            get => grupo;

            set => grupo = value;
        }

        /// <summary>
        /// Valor Mínimo da despesa
        /// </summary>
        public double ValorMinimo
        {
            get => valorMinimo;

            set => valorMinimo = value;
        }

        /// <summary>
        /// Valor Máximo da despesa
        /// </summary>
        public double ValorMaximo
        {
            get => valorMaximo;

            set => valorMaximo = value;
        }

        /// <summary>
        /// Tipo intervalo do valor máximo/mínimo
        /// </summary>
        public TipoIntervaloDespesa TipoIntervaloMinMax
        {
            get => tipoIntervaloMinMax;

            set => tipoIntervaloMinMax = value;
        }

        /// <summary>
        /// Tipo como é o valor digitado na tela
        /// </summary>
        public TipoIntervaloDespesa TipoEdicaoVlrTela
        {
            get => tipoEdicaoVlrTela;

            set => tipoEdicaoVlrTela = value;
        }

        /// <summary>
        /// Em relação a qual valor será calculado a despesa Existente nesta opção: VlrSol, VlrBruto, Opcz, Pv, ou Pv com IOC
        /// </summary>
        public ComponentesCalc LimitadoA
        {
            get => limitadoA;

            set => limitadoA = value;
        }

        /// <summary>
        /// Valor inicial do limitador
        /// </summary>
        public double ValorLimitadoInicial
        {
            get => valorLimitadoInicial;

            set => valorLimitadoInicial = value;
        }

        /// <summary>
        /// Valor final do limitador
        /// </summary>
        public double ValorLimitadoFinal
        {
            get => valorLimitadoFinal;

            set => valorLimitadoFinal = value;
        }

        /// <summary>
        /// Sequência de como a despesa é listada no calculo
        /// </summary>
        public int Sequencia
        {
            get => sequencia;

            set => sequencia = value;
        }

        /// <summary>
        /// Forma de como a despesa será calculado: <see cref="TELVOVIO.Modulos.DML.JDEnum.TipoCalculoDespesa"/>
        /// </summary>
        public int TipoCalculo
        {
            get => tipoCalculo;

            set => tipoCalculo = value;
        }

        /// <summary>
        /// Tipo de cálculo original que não muta totalmente para calcular o IOC da despesa: <see cref="TELVOVIO.Modulos.DML.JDEnum.TipoCalculoDespesa"/>
        /// </summary>
        public int TipoCalculoOriginal
        {
            get => tipoCalculoOriginal;

            set => tipoCalculoOriginal = value;
        }

        public int Exibe
        {
            get => exibe;

            set => exibe = value;
        }

        public char AlteraDespesa
        {
            get => alteraDespesa;

            set => alteraDespesa = value;
        }

        /// <summary>
        /// Guarda se a despesa pode ser isenta, caso caia no limitador não é permitido
        /// </summary>
        public bool PermiteIsentar { get => permiteIsentar; set => permiteIsentar = value; }

        /// <summary>
        /// Guarda o tipo de intervalo de cobrança da despesa
        /// </summary>
        public int TipoIntervaloCobranca { get => tipoIntervaloCobranca; set => tipoIntervaloCobranca = value; }

        /// <summary>
        /// Percentual Aplicado na despesa caso ela tenha sido calcula pelo Percentual mínimo ou máximo
        /// </summary>
        public double PercentualAplicado { get => percentualAplicado; set => percentualAplicado = value; }
    }
}
