/*
 * Adds IOC data to the expense contract: a read-only value array, person kind, IOC kind,
 * parameters, exemption rates and a method that assigns a value.
 */
using System;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public interface IDespesaIOC : IDespesa
    {        
        double[] IocValues { get; }
        DateTime DtBaseOrig { get; set; }
        CalcIOC.PersonKind LegalEntityType { get; set; }
        IocKind IocType { get; set; }
        ParamIoc ParamIoc { get; set; }
        double PrIsentoIoc { get; set; }
        double PrIsentoIocAdic { get; set; }
        void AtribuirValorIOC(double pValor);
    }
}
