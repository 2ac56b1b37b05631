using System;
using TELVOVIO.Util;
using static TELVOVIO.Calc.CalcIOC;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// Classe de manipular despesas de IOC
    /// </summary>
    public class DespesaIOC : Despesa, IDespesaIOC
    {
        #region "Propriedades"

        /// <summary>
        /// Parametos Ioc para recupear informações.
        /// </summary>
        public ParamIoc ParamIoc { get { return ((CalcIOC)this[0]).ParamIoc; } set { ((CalcIOC)this[0]).ParamIoc = value; } }

        /// <summary>
        /// Like every property here, this assumes this[0] is a CalcIOC; any other component type
        /// throws an InvalidCastException.
        /// </summary>
        public double[] IocValues
        {
            get { return ((CalcIOC)this[0]).IocVector; }
        }

        /// <summary>
        /// retorna valores do Iof Flat
        /// </summary>
        public double[] VtIocFlat
        {
            get { return ((CalcIOC)this[0]).VtIocFlat; }
        }

        /// <summary>
        /// Data base orginal para calcular com o Saldo Residual
        /// </summary>
        public DateTime DtBaseOrig { get { return ((CalcIOC)this[0]).DtBaseOrig; } set { ((CalcIOC)this[0]).DtBaseOrig = value; } }

        /// <summary>
        /// Tipo de pessoa
        /// </summary>
        public PersonKind LegalEntityType { get { return ((CalcIOC)this[0]).PersonType; } set { ((CalcIOC)this[0]).PersonType = value; } }


        /// <summary>
        /// Tipo de IOC
        /// </summary>
        public IocKind IocType { get { return ((CalcIOC)this[0]).IocKind; } set { ((CalcIOC)this[0]).IocKind = value; } }

        /// <summary>
        /// Valor Isento do IOC Normal / Rd: caso fique Zerado irá usar o valor do Ioc Adicional, seja no normal ou Reducido
        /// </summary>
        public double PrIsentoIoc { get { return ((CalcIOC)this[0]).PrIsentoIoc; } set { ((CalcIOC)this[0]).PrIsentoIoc = value; } }

        /// <summary>
        /// Valor Isento do IOC Adicional; caso fique Zerado irá usar o valor do Ioc Normal, seja no normal ou Reducido
        /// </summary>
        public double PrIsentoIocAdic { get { return ((CalcIOC)this[0]).PrIsentoIocAdic; } set { ((CalcIOC)this[0]).PrIsentoIocAdic = value; } }

        /// <summary>
        /// Desconta o IOF da Operação Anterior do cálculo do IOF Adic.
        /// </summary>
        public bool ConsideraIOFAnterior { get { return ((CalcIOC)this[0]).ConsideraIOFAnterior; } set { ((CalcIOC)this[0]).ConsideraIOFAnterior = value; } }

        /// <summary>
        /// valor iof da operação anterior
        /// </summary>
        public double IocOrig { get { return ((CalcIOC)this[0]).IocOrig; } set { ((CalcIOC)this[0]).IocOrig = value; } }

        /// <summary>
        /// Principal da operação anterior
        /// </summary>
        public double PrincOrig { get { return ((CalcIOC)this[0]).PrincOrig; } set { ((CalcIOC)this[0]).PrincOrig = value; } }

        public double SldResid { get { return ((CalcIOC)this[0]).SldResid; } set { ((CalcIOC)this[0]).SldResid = value; } }

        /// <summary>
        /// Data referência para aplicar a alíquota do padrão de movimento da alíquota do IOF
        /// </summary>
        public DateTime DtRefAliqIoc { get { return ((CalcIOC)this[0]).DtRefAliqIoc; } set { ((CalcIOC)this[0]).DtRefAliqIoc = value; } }

        /// <summary>
        /// Grupo que define o IOC reduzido, comparar com o enum IOF grupo ClCl
        /// </summary>
        public string GrupoCliente { get { return ((CalcIOC)this[0]).GrupoCliente; } set { ((CalcIOC)this[0]).GrupoCliente = value; } }


        /// <summary>
        ///  Porte da empresa: Peq = 0, Med = 1, Gde = 2
        /// </summary>
        public PmEmpr PorteEmpresa { get { return ((CalcIOC)this[0]).PorteEmpresa; } set { ((CalcIOC)this[0]).PorteEmpresa = value; } }


        /// <summary>
        /// Valor de Operações em conta garantida ou cheque especial e saldo disponível em contas 21 de pessoa física e jurídica - IOF RD Mensal.
        /// </summary>
        public double ValorOperAliqIOFRd { get { return ((CalcIOC)this[0]).ValorOperAliqIOFRd; } set { ((CalcIOC)this[0]).ValorOperAliqIOFRd = value; } }


        /// <summary>
        /// Informa se o IOC aplicado é reduzido
        /// </summary>
        public bool IOFReduzido { get { return ((CalcIOC)this[0]).IOFReduzido; } }

        #endregion "Propriedades"

        /// <summary>
        /// Cria um despesa de IOC Normal da Tr
        /// </summary>
        /// <param name="pDebita">Débita do Cliente</param>
        /// <param name="pFinancia">Financia</param>
        /// <param name="pTpIoc">Tipo de IOC</param>
        public DespesaIOC(IDadosCalc pCalc, Debita pDebita, Financia pFinancia, IocKind pTpIoc) : base(pCalc, pDebita, pFinancia)
        {
            // Every IOC property depends on this being component 0.
            this.addCalcDesp(new CalcIOC(pTpIoc));
        }

        /// <summary>
        /// Cria um despesa de IOC Normal, Adicional, Isento e Ioc Valor Fixo da Tr 
        /// </summary>
        /// <param name="pDebita">Débita do Cliente</param>
        /// <param name="pFinancia">Financia</param>
        /// <param name="pTpIoc">Tipo de IOC</param>
        /// <param name="pDtBaseOrig">Data base original da Operação para o cálculo do IOF Adic sobre o Saldo Residual</param>
        /// <param name="pIocOrig">Total de IOC da Operação Original</param>
        /// <param name="pPrincOrig">Total do Principal da Operação Original</param>
        /// <param name="pSldResid">Saldo Residual</param>
        /// <param name="pTpSist">Tipo de Sistema da Op</param>
        public DespesaIOC(IDadosCalc pCalc, Debita pDebita, Financia pFinancia, IocKind pTpIoc, DateTime pDtBaseOrig, double pIocOrig,
                                           double pPrincOrig, double pSldResid, ClSis pTpSist) : base(pCalc, pDebita, pFinancia)
        {
            this.addCalcDesp(new CalcIOC(pTpIoc, pDtBaseOrig, pIocOrig, pPrincOrig, pSldResid, pTpSist));
        }


        /// <summary>
        /// Atribui Valor na despesa de ioc quando vem de fora do componente AtribuirValorIOC
        /// </summary>
        public void AtribuirValorIOC(double pValor)
        {

            if (this[0] is CalcIOC)
            {
                ((CalcIOC)this[0]).AtribuirValorIOC(pValor);
                return;
            }

            if (this[0] is CalcValorFixo)
            {
                ((CalcValorFixo)this[0]).ValorCalculado = pValor;
                return;
            }

            throw new Exception("Não é possível atribuir IOC");
        }


    }
}
