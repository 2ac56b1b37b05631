/*
 * Enum of three target kinds; with no explicit values they number 0, 1 and 2.
 */
namespace TELVOVIO.Calc
{
    public enum ClVlrMeta
    {
        C_MtPrincipalOP,

        C_MtLibereadoOP,

        C_MtParcela
    }
    }
