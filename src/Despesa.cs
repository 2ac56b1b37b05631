using System.Collections.Generic;
using TELVOVIO.Util;
using TELVOVIO.Modulos.DML;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe de compartilhar método entre todos as DespesasDaPolitica e suas devidas implementações.
    /// </summary>
    public class Despesa : IDespesa
    {

        /// <summary>
        /// Considerar na liberação pega o valor debitado ou não
        /// </summary>
        private Debita debita;
        /// <summary>
        /// Defaults to the value passed to the constructor; callers may reassign it later through
        /// Financiar.
        /// </summary>
        private Financia financia;
        private bool isentar;
        private IRegraPoliticaDespesa regraPolitica;
        private double valorFixo;

        /// <summary>
        /// Interface de calculo, que contem os dados utilizados.
        /// </summary>
        internal readonly IDadosCalc calc;

        /// <summary>
        /// Classe com dados do calculo.
        /// </summary>
        public IDadosCalc DadosCalc { get { return calc; } }

        /// <summary>
        /// Holds the calculation components for this expense, in insertion order; Calcular runs
        /// them in that order and ValorCalculado sums them.
        /// </summary>
        protected List<ICalcDespesa> ListCalc = new List<ICalcDespesa>();

        /// <summary>
        /// qtd de itens no List de calc.
        /// </summary>
        public int CountCalcDesp { get { return ListCalc.Count; } }

        /// <summary>
        /// Recupera funcão de calculo pelo indice.
        /// </summary>
        public ICalcDespesa this[int indice] { get { return ListCalc[indice]; } }

        public Debita Debitar { get { return debita; } set { debita = value; } }
        public Financia Financiar { get { return financia; } set { financia = value; } }
        public bool Isentar { get { return isentar; } set { isentar = value; } }
        /// <summary>
        /// Valor Calculado final das despesas iguais
        /// </summary>
        public double ValorCalculado
        {
            get
            {
                double _valor = 0;
                foreach
                    (ICalcDespesa ValorDesp in ListCalc)
                {
                    _valor += ValorDesp.ValorCalculado;
                }
                return _valor;
            }
        }

        public IRegraPoliticaDespesa RegraPolitica { get { return regraPolitica; } set { regraPolitica = value; } }

        public double ValorFixo { get { return valorFixo; } set { valorFixo = value; } }

        /// <summary>
        /// Cria uma Desepesa de um tipo.
        /// </summary>
        /// <param name="pCalc">dados principais</param>
        public Despesa(IDadosCalc pCalc, Debita pDebita, Financia pFinancia)
        {
            calc = pCalc;
            debita = pDebita;
            financia = pFinancia;

        }

        /// <summary>
        /// Adicionar um calculo especifico para a despesa.
        /// </summary>
        /// <param name="Calc">Tipo específico de cálculo da despesa.</param>
        public void addCalcDesp(ICalcDespesa Calc)
        {
            Calc.Despesa = this;
            ListCalc.Add(Calc);
        }

        /// <summary>
        /// Adding a policy component also replaces this expense's RegraPolitica, so the last policy
        /// component added wins.
        /// </summary>
        public void addCalcDesp(ICalcDespesaPolitica Calc)
        {
            Calc.Despesa = this;
            regraPolitica = Calc.RegraPoliticaDespesa;
            ListCalc.Add(Calc);
        }

        /// <summary>
        /// Limpar todos os calculos das despesas.
        /// </summary>
        public void Clear()
        {
            ListCalc.Clear();
        }

        /// <summary>
        /// Chama todos os metodos de calculos
        /// </summary>
        public void Calcular()
        {

            for (int indice = 0; indice < ListCalc.Count; indice++)
            {
                if (ListCalc[indice] is ICalcDespesaPolitica)
                {
                    var desp = (ICalcDespesaPolitica)ListCalc[indice];

                    if (desp != null)
                    {
                        // Se o valor fixo foi preenchido, aplica o valor independente de qualquer coisa
                        if (desp.Despesa.ValorFixo > 0)

                        {
                            desp.AlterarValorCalculado(ValorFixo);
                        }

                        // Without a policy rule the component is neither calculated nor clamped;
                        // when ValorFixo is positive, only the fixed value stands.
                        if (desp.RegraPoliticaDespesa is object)
                        {
                            // Se tiver valor limite inicio e fim preenchido, aplica a regra do limite inicio e fim
                            if (desp.RegraPoliticaDespesa.ValorLimitadoFinal > 0)
                            {
                                double _valorlimitado = CalcUtil.RecuperaValorCalc(desp.RegraPoliticaDespesa.LimitadoA, desp.Despesa.DadosCalc);

                                // Se o valor a ser calculado está entre o valor inicial e o valor final, Executa Cálculo
                                if (_valorlimitado >= desp.RegraPoliticaDespesa.ValorLimitadoInicial && _valorlimitado <= desp.RegraPoliticaDespesa.ValorLimitadoFinal)
                                {
                                    ExecutarCalculoComValidacaoMinimoMaximo(ListCalc[indice]);

                                }
                                else
                                {
                                    desp.AlterarValorCalculado(0);
                                }


                            }
                            else
                            {
                                ExecutarCalculoComValidacaoMinimoMaximo(ListCalc[indice]);
                            }
                        }
                    }
                    else
                    {
                        // The cast is never null after the type check, so this branch does not
                        // run.
                        ListCalc[indice].Calcular();
                    }
                }
                else
                {
                    ListCalc[indice].Calcular();
                }
            }
        }

        /// <summary>
        /// Realiza o cálculo da despesa, e caso o valor calculado seja menor que o valor mínimo, altera o valor para o valor mínimo, 
        /// ou caso o valor seja maior que o valor máximo, altera o valor para o valor máximo
        /// </summary>
        /// <param name="pDespesa">Despesa de todo o cálculo que esta sendo executado</param>
        private void ExecutarCalculoComValidacaoMinimoMaximo(ICalcDespesa pDespesa)
        {

            var despesa = (ICalcDespesaPolitica)pDespesa;

            //Calcula o valor da despesa somente quando não há valor fixo
            if (despesa.Despesa.ValorFixo <= 0)
            {
                pDespesa.Calcular();
            }

            var _vlrMaximo = despesa.RegraPoliticaDespesa.ValorMaximo;
            var _vlrMinimo = despesa.RegraPoliticaDespesa.ValorMinimo;


            // For percentage components, or CalcValorFixoLimitadoA, with a percentage interval
            // type, the min and max are percentages. They are turned into amounts over the base
            // before comparing.
            var _calcPercentual = ((pDespesa is ICalcDespesaPoliticaPercentual || pDespesa is CalcValorFixoLimitadoA) && despesa.RegraPoliticaDespesa.TipoIntervaloMinMax == CalcUtil.TipoIntervaloDespesa.Percentual);

            // Calcula o minimo/máximo em cima do percentual
            if (_calcPercentual == true)
            {
                _vlrMinimo = CalcularLimitador(_vlrMinimo, pDespesa);
                _vlrMaximo = CalcularLimitador(_vlrMaximo, pDespesa);
            }

            // When the screen value is edited as a percentage, the rule's PercentualAplicado is
            // rewritten to match the clamped amount.
            var _tpIntervaloPercentual = despesa.RegraPoliticaDespesa.TipoEdicaoVlrTela == CalcUtil.TipoIntervaloDespesa.Percentual;

            // Valida se o movimento precisa ser calculado novamente por ter sido maior que o máximo
            if (_vlrMaximo != 0 && pDespesa.ValorCalculado > _vlrMaximo)
            {
                if (_tpIntervaloPercentual == true)
                {
                    despesa.RegraPoliticaDespesa.PercentualAplicado = RetornarPercentualAplicado(_calcPercentual, _tpIntervaloPercentual, _vlrMaximo, pDespesa);
                }

                despesa.AlterarValorCalculado(_vlrMaximo);

                return;
            }

            // Valida se o movimento precisa ser calculado novamente por ter sido menor que o mínimo
            if (pDespesa.ValorCalculado < _vlrMinimo)
            {
                if (_tpIntervaloPercentual == true)
                {
                    despesa.RegraPoliticaDespesa.PercentualAplicado = RetornarPercentualAplicado(_calcPercentual, _tpIntervaloPercentual, _vlrMinimo, pDespesa);
                }

                despesa.AlterarValorCalculado(_vlrMinimo);
            }
        }

        /// <summary>
        /// Muta o valor caso ele tenha que calcular o limitador
        /// </summary>
        /// <param name="pvlrCalc">Valor a ser calculado o limitador</param>
        /// <param name="pDespesa">Todos os dados para calculo</param>
        private double CalcularLimitador(double pvlrCalc, ICalcDespesa pDespesa)
        {
            var _limitadoA = CalcUtil.ComponentesCalc.RequestedValue;

            if (pDespesa is ICalcDespesaPoliticaPercentual)
            {
                _limitadoA = ((ICalcDespesaPoliticaPercentual)pDespesa).EmQualValor;

            }
            else if (pDespesa is ICalcDespesaPolitica)
            {
                switch (JDEnum.ConverterTipoCalculo(((ICalcDespesaPolitica)pDespesa).RegraPoliticaDespesa.TipoCalculoOriginal))
                {
                    case JDEnum.TipoCalculoDespesa.DespRetornoContrato:
                        {
                            _limitadoA = CalcUtil.ComponentesCalc.VlrBruto;
                            break;
                        }

                    case JDEnum.TipoCalculoDespesa.ValorDespesa:
                        {
                            _limitadoA = CalcUtil.ComponentesCalc.Option;
                            break;
                        }

                    case JDEnum.TipoCalculoDespesa.FolhaPagamento:
                    case JDEnum.TipoCalculoDespesa.CompraDespesas:
                        {
                            _limitadoA = CalcUtil.ComponentesCalc.RequestedValue;
                            break;
                        }

                    case JDEnum.TipoCalculoDespesa.SeguroAuto:
                        {
                            _limitadoA = CalcUtil.ComponentesCalc.VlrBruto;
                            break;
                        }

                    default:
                        {
                            break;
                        }
                }
            }

            // The cast assumes pDespesa is a policy component, which holds for every caller above.
            var _valorPercentual = new CalcValorPercentualSobre(pvlrCalc, _limitadoA, ((ICalcDespesaPolitica)pDespesa).RegraPoliticaDespesa) { Despesa = pDespesa.Despesa };

            _valorPercentual.Calcular();

            return _valorPercentual.ValorCalculado;
        }

        /// <summary>
        /// Calcula o percentual aplicado na despesa através do valor mínimo ou máximo
        /// Pode ser aplicado o percentual caso seja menor que o valor mínimo ou maior que o valor máximo
        /// </summary>
        /// <param name="pCalculaPercentual">Calcula o percentual caso seja Porcentagem na opção Em Relação</param>
        /// <param name="pTpIntervaloPercentual">Calcula o percentual caso seja Porcentagem no Tipo de edição do valor na tela</param>
        /// <param name="pValor">Valor que será verificado</param>
        /// <param name="pDespesa">Despesa da representante da despesa</param>
        /// <returns>Percentual aplicado na despesa</returns>
        private double RetornarPercentualAplicado(bool pCalculaPercentual, bool pTpIntervaloPercentual, double pValor, ICalcDespesa pDespesa)
        {
            double _percent = 1; // Default deverá ser 1, quando não for o percentual da despesa 
            if (pDespesa is ICalcDespesaPoliticaPercentual)
            {

                _percent = ((ICalcDespesaPoliticaPercentual)pDespesa).ValorPercent;
            }

            var _percentualReturn = 0d;

            // When only the min/max is a percentage, the limit itself becomes the applied value.
            // The first caller already requires pTpIntervaloPercentual, so this branch cannot run
            // from there. A zero calculated value gives no proportion, and the result stays 0.
            if (pCalculaPercentual == true && pTpIntervaloPercentual == false)
            {
                _percentualReturn = pValor;
            }
            else if (pTpIntervaloPercentual == true && pDespesa.ValorCalculado != 0)
            {
                _percentualReturn = Matemati.L_Round(pValor * (_percent) / pDespesa.ValorCalculado, 2);
            }

            return _percentualReturn;
        }

    }
}
