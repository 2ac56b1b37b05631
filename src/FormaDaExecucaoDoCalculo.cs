namespace TELVOVIO.Calc
{
    /// <summary>
    /// Forma de como o calculo será executado.
    /// </summary>
    public class FormaDaExecucaoDoCalculo
    {

        /// <summary>
        /// Componetes de cálculo do operação principal.
        /// </summary>
        public ClPrincipal TpClcOpCz;

            /// <summary>
            /// Componetes de cálculo do liberado.
            /// </summary>
            public ClLiberado TpClcLib;

                /// <summary>
                /// Componetes de cálculo da Parcela, 
                /// Usado quando setado o parâmetro ParamVcto para informar os vcto das parcelas
                /// </summary>
                public ClParcela TpClcParc;

                    /// <summary>
                    /// Componetes de cálculo do VlrLiberado
                    /// </summary>
                    public ClTpValor TpVlrPr;

                        /// <summary>
                        /// Componetes de cálculo do Taxa JR
                        /// </summary>
                        public ClTaxa TpClcTaxa;

                            /// <summary>
                            /// Selects which value is treated as the target; see ClVlrMeta.
                            /// </summary>
                            public ClVlrMeta TpMeta;

                                public ClPrincParc PrincParc;

                                    /// <summary>
                                    /// Componentes de calculo das parcelas na coleção de vcto
                                    /// </summary>
                                    public ClTpParc[] TpParc;

                                    /// <summary>
                                    /// Parametros de para calcular os vcto pelos periodos
                                    /// </summary>
                                    public RegParamVcto ParamVcto { get; set; }


                                        /// <summary>
                                        /// Nullable, so an unset value can be told apart from
                                        /// C_360, which is 0.
                                        /// </summary>
                                        public ClBaseClcJr? BaseClcJr;


        /// <summary>
        /// Ordem que será calculada.
        /// <para>C - Principal: calcula principal
        /// <para>O - Operação carenciada e dados financeiros do carenciado</para>
        /// <para>P - PrazoX: valida prazo</para>
        /// <para>  J - Juros: tipo de juros de mora e multa e Vencido antecipado e custo. </para>
        /// <para>      I - IRR: Calcula taxa de juros de financiamento  </para>
        /// <para>        T - TaxaJuros: Calcula TR passada na propriedade taxaJuros.Tr.Valor </para>
        /// <para>          R - Retornar: retorna tr para os componentes de despesas  </para>
        /// <para>1 - Itens de calculos</para>
        /// <para>2 - Parcelas</para>
        /// <para>3 - Forma de liberação</para> 
        /// <para>4 - Formas de Devolução</para>
        /// <para>  D - Despesas: Valor despesa  </para>
        /// <para>    Q - Despesas que pussui flat as despesas financiadas: Calculo das despesas Q, pois tem despesa com flat que depende da Q já calculada </para>
        /// <para>      C - CET: calcula o CET por último por ter impacta no custocet e outras coisas </para>
        /// <para>        L - Liberado: valor liberado no final </para>
        /// <para>          B - BaseVariavelAntecFlat: execulta o antec Flat pra achar as parcelas variaveis o antes do valor do IOF ser calculado e desta forma calcular o IOF com o valor da principal cerrto. </para>
        /// <para>            Y - Variacao: calcula as variações do movimento </para>
        /// <para>              X - Retornar: retorna variação para os componentes de despesas </para>
        /// <para>                Z - RetornarMeta: retorna valores metas para o finaciamento</para>
        /// </para>
        /// </summary>
        public string OrdemClc = "TOPRJI1234DQCLBXYZ";
    }
}
