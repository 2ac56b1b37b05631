/*
 * Declares fixed calendar dates and groups of double constants, each group named with a date after
 * Apos. Each group has Fis and Jur variants carrying Flat, Dia and Ano values, and the last three
 * groups add Jur DiaRed and LmtOperRed values. The class has no logic or state: every member is
 * static or const and is only read.
 */
using System;

namespace TELVOVIO.Calc
{
    /// <summary>
    /// The date fields, and the date suffixes of the const groups, are listed in ascending order.
    /// </summary>
    public class ConstIoc
    {
        /// <summary>
        /// These are static readonly rather than const because C# allows no DateTime constants.
        /// </summary>
        public static readonly DateTime C_05051997 = new DateTime(1997, 5, 5);
        public static readonly DateTime C_10071998 = new DateTime(1998, 7, 10);
        public static readonly DateTime C_24011999 = new DateTime(1999, 1, 24);
        public static readonly DateTime C_15031999 = new DateTime(1999, 3, 15);
        public static readonly DateTime C_17061999 = new DateTime(1999, 6, 17);
        public static readonly DateTime C_18101999 = new DateTime(1999, 10, 18);
        public static readonly DateTime C_03012008 = new DateTime(2008, 1, 3);
        public static readonly DateTime C_11122008 = new DateTime(2008, 12, 11);
        public static readonly DateTime C_09042011 = new DateTime(2011, 4, 9);
        public static readonly DateTime C_02122011 = new DateTime(2011, 12, 2);
        public static readonly DateTime C_23052012 = new DateTime(2012, 5, 23);

        public const double C_IocFisFlatApos05051997 = 0;
        public const double C_IocFisDia_Apos05051997 = 0.0411;
        /// <summary>
        /// In every group Ano equals Dia times 365, as here 0.0411 × 365 = 15.0015, so changing one
        /// needs the matching change to the other to keep that relation.
        /// </summary>
        public const double C_IocFisAno_Apos05051997 = 15.0015;

        /// <summary>
        /// These Jur values, 0.0041 and 1.4965, recur in every later group except 24011999, which
        /// uses 0.0052 and 1.8980.
        /// </summary>
        public const double C_IocJurFlatApos05051997 = 0;
        public const double C_IocJurDia_Apos05051997 = 0.0041;
        public const double C_IocJurAno_Apos05051997 = 1.4965;

        public const double C_IocFisFlatApos10071998 = 0;
        public const double C_IocFisDia_Apos10071998 = 0.0164;
        public const double C_IocFisAno_Apos10071998 = 5.986;

        public const double C_IocJurFlatApos10071998 = 0;
        public const double C_IocJurDia_Apos10071998 = 0.0041;
        public const double C_IocJurAno_Apos10071998 = 1.4965;

        public const double C_IocFisFlatApos24011999 = 0;
        public const double C_IocFisDia_Apos24011999 = 0.0175;
        public const double C_IocFisAno_Apos24011999 = 6.3875;

        public const double C_IocJurFlatApos24011999 = 0;
        public const double C_IocJurDia_Apos24011999 = 0.0052;
        public const double C_IocJurAno_Apos24011999 = 1.8980;

        /// <summary>
        /// This is the first group with a non-zero Flat, 0.38 for both Fis and Jur. The next two
        /// groups go back to 0, and every group from 03012008 on keeps 0.38.
        /// </summary>
        public const double C_IocFisFlatApos15031999 = 0.38;
        public const double C_IocFisDia_Apos15031999 = 0.0164;
        public const double C_IocFisAno_Apos15031999 = 5.986;

        public const double C_IocJurFlatApos15031999 = 0.38;
        public const double C_IocJurDia_Apos15031999 = 0.0041;
        public const double C_IocJurAno_Apos15031999 = 1.4965;

        public const double C_IocFisFlatApos17061999 = 0;
        public const double C_IocFisDia_Apos17061999 = 0.0164;
        public const double C_IocFisAno_Apos17061999 = 5.986;

        public const double C_IocJurFlatApos17061999 = 0;
        public const double C_IocJurDia_Apos17061999 = 0.0041;
        public const double C_IocJurAno_Apos17061999 = 1.4965;

        /// <summary>
        /// Here Fis and Jur share the same Dia and Ano values, as they do again in 11122008 and
        /// 23052012.
        /// </summary>
        public const double C_IocFisFlatApos18101999 = 0;
        public const double C_IocFisDia_Apos18101999 = 0.0041;
        public const double C_IocFisAno_Apos18101999 = 1.4965;

        public const double C_IocJurFlatApos18101999 = 0;
        public const double C_IocJurDia_Apos18101999 = 0.0041;
        public const double C_IocJurAno_Apos18101999 = 1.4965;

        /// <summary>
        /// Fis Dia here, 0.0082, is twice the Jur value 0.0041, and the same pair appears in the
        /// 08042011 group.
        /// </summary>
        public const double C_IocFisFlatApos03012008 = 0.38;
        public const double C_IocFisDia_Apos03012008 = 0.0082;
        public const double C_IocFisAno_Apos03012008 = 2.9930;

        public const double C_IocJurFlatApos03012008 = 0.38;
        public const double C_IocJurDia_Apos03012008 = 0.0041;
        public const double C_IocJurAno_Apos03012008 = 1.4965;

        public const double C_IocFisFlatApos11122008 = 0.38;
        public const double C_IocFisDia_Apos11122008 = 0.0041;
        public const double C_IocFisAno_Apos11122008 = 1.4965;

        public const double C_IocJurFlatApos11122008 = 0.38;
        public const double C_IocJurDia_Apos11122008 = 0.0041;
        public const double C_IocJurAno_Apos11122008 = 1.4965;

        public const double C_IocFisFlatApos08042011 = 0.38;
        public const double C_IocFisDia_Apos08042011 = 0.0082;
        public const double C_IocFisAno_Apos08042011 = 2.9930;

        public const double C_IocJurFlatApos08042011 = 0.38;
        public const double C_IocJurDia_Apos08042011 = 0.0041;
        public const double C_IocJurAno_Apos08042011 = 1.4965;
        /// <summary>
        /// DiaRed and LmtOperRed exist only for Jur, only in this group and the two after it, with
        /// 0.00137 and 30000 in all three.
        /// </summary>
        public const double C_IocJurDiaRed_Apos08042011 = 0.00137;
        public const double C_IocJurLmtOperRed_Apos08042011 = 30000;

        public const double C_IocFisFlatApos02122011 = 0.38;
        public const double C_IocFisDia_Apos02122011 = 0.0068;
        public const double C_IocFisAno_Apos02122011 = 2.4820;

        public const double C_IocJurFlatApos02122011 = 0.38;
        public const double C_IocJurDia_Apos02122011 = 0.0041;
        public const double C_IocJurAno_Apos02122011 = 1.4965;
        public const double C_IocJurDiaRed_Apos02122011 = 0.00137;
        public const double C_IocJurLmtOperRed_Apos02122011 = 30000;

        public const double C_IocFisFlatApos23052012 = 0.38;
        public const double C_IocFisDia_Apos23052012 = 0.0041;
        public const double C_IocFisAno_Apos23052012 = 1.4965;

        public const double C_IocJurFlatApos23052012 = 0.38;
        public const double C_IocJurDia_Apos23052012 = 0.0041;
        public const double C_IocJurAno_Apos23052012 = 1.4965;
        public const double C_IocJurDiaRed_Apos23052012 = 0.00137;
        public const double C_IocJurLmtOperRed_Apos23052012 = 30000;

    }
}
