using System;
using System.Data;
using TELVOVIO.Util;

namespace TELVOVIO.Calc
{
    public class DiaUtil : MarshalByRefObject
    {
        /// <summary>
        /// Código do processamento
        /// </summary>
        public static string CodPrcDef = "000";
        /// <summary>
        /// The holiday DataSet is cached for the whole process and shared across calls. It is
        /// reloaded when empty or older than 15 minutes.
        /// </summary>
        static DataSet dadosferi = null;
        static DateTime AuxHoraIni;
        /// <summary>
        /// Carregar feriados
        /// </summary>
        public static DataSet DadosFeri
        {
            get
            {
                // The static check and assignment have no lock, so concurrent callers may each
                // reload the data.
                if (dadosferi == null || AuxHoraIni.AddMinutes(15) < DateTime.Now)
                {
                    dadosferi = TELVOVIO.Dados.FactoryDados.CreateDALDados(TELVOVIO.Dados.Ambiente.SistemaPadrao).GetDataSet("JD_SP_SELFERI");
                    AuxHoraIni = DateTime.Now;
                }
                return dadosferi;
            }
        }

        /// <summary>
        /// Contar os feriado procurando entre as datas e o para o código do prcesamento
        /// </summary>
        /// <param name="Du_DtIni">Data da inicial</param>
        /// <param name="Du_DtFim">data Final</param>
        /// <param name="Cf_CodPrc">código do prcesamento</param>
        /// <param name="Cf_SoDiasDeSemana">Conta só os feriados de segunda a sexta (os do sábado e do domingo já saem como fim de semana)</param>
        /// <returns>Quantidade de feriado</returns>
        /// <remarks>Feriados de um município e feriados de um estado. Quando o processamento nem municípil nem estadual, "00000".</remarks>
        public static int L_ContaFeri(DateTime Du_DtIni, DateTime Du_DtFim, string Cf_CodPrc, bool Cf_SoDiasDeSemana = false)
        {
            int _prod = 0;
            Int32.TryParse(Cf_CodPrc, out _prod);

            string ClPctCampo = "FEDTFER";

            DataSet ds = DadosFeri;

            CompareField Cp_comp = new CompareField(ClPctCampo);

            int Nu_pos;
            // The search assumes the default view is sorted by FEDTFER. If no date is on or after
            // Du_DtIni, it returns 0.
            if (!Localiza.L_AcharReg(ds.Tables[0].DefaultView, Du_DtIni, Localiza.TpAcha.C_Maior_igual, out Nu_pos, Cp_comp))
            {
                return 0;
            }

            int Nu_Qtd = 0;

            while (Cp_comp.Compare(ds.Tables[0].DefaultView[Nu_pos], Du_DtFim) <= 0)
            {
                Int32 prod = Convert.ToInt32(ds.Tables[0].DefaultView[Nu_pos]["FECODPRC"]);
                if ((prod == _prod || prod == 0) &&
                    !(Cf_SoDiasDeSemana && (Convert.ToInt16(Convert.ToDateTime(ds.Tables[0].DefaultView[Nu_pos][ClPctCampo]).DayOfWeek) + 1) % 7 < 2))
                {
                    Nu_Qtd++;
                }

                Nu_pos++;
                /*verifica se passou no ultimo*/
                if (Nu_pos > ds.Tables[0].DefaultView.Count - 1)
                {
                    break;
                }
            }

            return Nu_Qtd;
        }

        /// <summary>
        /// Busca na coleção de Feriados se existe a data passado no parâmetro 
        /// </summary>
        public static bool L_FeriExiste(DateTime Du_Data, string Cf_CodPrc)
        {

            return TELVOVIO.Dados.FactoryDados.CreateDALDados(TELVOVIO.Dados.Ambiente.SistemaPadrao).GetDataSet("JD_SP_SELFERIEXISTE", Du_Data, Cf_CodPrc).Tables[0].Rows.Count > 0;
        }

        /// <summary>
        /// calcula dias uteis entre 2 datas
        /// </summary>
        /// <param name="Du_DtIni">data inicial para calcular</param>
        /// <param name="Du_DtFim">data final para calcular</param>
        /// <param name="Du_CodPrc">código de processamento para validar localidades 'feriado local' (Cód para feriados válidos apenas para o estado)</param>
        /// <returns>Qtd de dias</returns>

        public static int L_DUC(DateTime Du_DtIni, DateTime Du_DtFim, string Du_CodPrc)
        {

            // Indexed by the start weekday (0 = Sunday) plus leftover days, up to 6 + 6 = 12.
            int[] Nu_TbDiasUteis = new int[]
            { 0, 0, 0, 0, 0, 0, 1, 2, 2, 2, 2, 2, 2, 3, 4 };

            // Rounding the span keeps time-of-day differences from dropping a day.
            int Nu_DiasTotais = Convert.ToInt32(TELVOVIO.Util.Matemati.L_Round((Du_DtFim - Du_DtIni).TotalDays));
            // Going back, the count is negative: the business days from the end date up to the
            // day before the start, as L_SomaDUC needs for a negative number of days.
            if (Nu_DiasTotais < 0)
                return -L_DUC(Du_DtFim.AddDays(-1), Du_DtIni.AddDays(-1), Du_CodPrc);
            int Nu_DiaIni = Convert.ToInt32(Du_DtIni.DayOfWeek);

            int Nu_rDu_DiasUte =
                Nu_DiasTotais - ((Nu_DiasTotais / 7) * 2 + Nu_TbDiasUteis[Nu_DiaIni + Nu_DiasTotais % 7] - Nu_TbDiasUteis[Nu_DiaIni]) -
                L_ContaFeri(Du_DtIni.AddDays(1), Du_DtFim, Du_CodPrc, true);


            return Nu_rDu_DiasUte;

        }


        /// <summary>
        /// calcula dias uteis entre 2 datas
        /// Usa código 000
        /// </summary>
        /// <param name="Du_DtIni">Data inicial</param>
        /// <param name="Du_DtFim">Data final</param>
        /// <returns>Qtd de dias</returns>
        public static int L_DUC(DateTime Du_DtIni, DateTime Du_DtFim)
        {
            return L_DUC(Du_DtIni, Du_DtFim, CodPrcDef);
        }


        /// <summary>
        /// transforma uma data em dia util, caso a data seja feriado ou final de semana irá  jogar para o próximo dia útil.
        /// </summary>
        /// <param name="Pu_DtIni">data inicial para validar dias uteis</param>
        /// <param name="Pu_CodPrc">O código de processamento para validar localidades 'feriado local' (Cód para feriados válidos apenas para o estado</param>
        /// <returns>Datatime</returns>
        public static DateTime L_PUC(DateTime Pu_DtIni, string Pu_CodPrc)
        {
            DateTime _Du_DiaCorrente = Pu_DtIni;

            // (day+1)%7 < 2 is true for Saturday (6) and Sunday (0). The loop moves forward until
            // neither a weekend nor a holiday.
            while ((Convert.ToInt16(_Du_DiaCorrente.DayOfWeek) + 1) % 7 < 2 ||
                L_ContaFeri(_Du_DiaCorrente, _Du_DiaCorrente, Pu_CodPrc) > 0)
            {
                _Du_DiaCorrente = _Du_DiaCorrente.AddDays(1);
            }

            return _Du_DiaCorrente; //Dia corrente agora é dia útil

        }

        /// <summary>
        /// transforma uma data em dia util, caso a data seja feriado ou final de semana irá  jogar para o próximo dia útil.
        /// </summary>
        /// <remarks>Usa codigo default "000"</remarks>
        public static DateTime L_PUC(DateTime Pu_DtIni)
        {
            return L_PUC(Pu_DtIni, CodPrcDef);
        }

        /// <summary>
        /// Transforma uma data em dia util, caso a data seja feriado ou final de semana irá  jogar para o dia anterior até ser dia útil
        /// </summary>
        /// <param name="Au_DtIni">data inicial para validar dias uteis</param>
        /// <param name="Au_CodPrc">O código de processamento para validar localidades 'feriado local' (Cód para feriados válidos apenas para o estado</param>
        /// <returns>Datatime</returns>

        public static DateTime L_AUC(DateTime Au_DtIni, string Au_CodPrc)
        {
            DateTime _Du_DiaCorrente = Au_DtIni;

            // Same weekend test, stepping backwards.
            while ((Convert.ToInt16(_Du_DiaCorrente.DayOfWeek) + 1) % 7 < 2 ||
                L_ContaFeri(_Du_DiaCorrente, _Du_DiaCorrente, Au_CodPrc) > 0)
            {
                _Du_DiaCorrente = _Du_DiaCorrente.AddDays(-1);
            }

            return _Du_DiaCorrente; //Dia corrente agora é dia útil


        }

        /// <summary>
        /// Transforma uma data em dia util, caso a data seja feriado ou final de semana irá  jogar para o dia anterior até ser dia útil.
        /// </summary>
        /// <remarks>Usa codigo default "000"</remarks>
        public static DateTime L_AUC(DateTime Au_DtIni)
        {
            return L_AUC(Au_DtIni, CodPrcDef);
        }

        /// <summary>
        /// Somar quantidade dias úteis para uma data inicial
        /// </summary>
        /// <param name="Sd_DtIni">Data inicio para iniciar calculo da soma</param>
        /// <param name="Sd_DiasU">Dia úteis para somar na data inicial</param>
        /// <param name="Sd_CodPrc">Código do processamento para validar localidades 'feriado local' (Cód para feriados válidos apenas para o estado</param>
        /// <returns>Retorna data normalizada</returns>

        public static DateTime L_SomaDUC(DateTime Sd_DtIni, int Sd_DiasU, string Sd_CodPrc)
        {
            int Nu_Qd = 0;
            DateTime Dt_Data = Sd_DtIni;
            // Jumps forward by the shortfall and recounts until the count matches exactly. The
            // result can land one day past a weekend or holiday. Sd_DiasU of 0 returns the start
            // date.
            while (Sd_DiasU != Nu_Qd)
            {

                Dt_Data = Dt_Data.AddDays((Sd_DiasU - Nu_Qd));
                Nu_Qd = L_DUC(Sd_DtIni, Dt_Data, Sd_CodPrc);
            }

            return Dt_Data;
        }

        /// <summary>
        /// Somar quantidade dias úteis para uma data inicial
        /// </summary>
        /// <remarks>Usa codigo default "000"</remarks>
        public static DateTime L_SomaDUC(DateTime Sd_DtIni, int Sd_DiasU)
        {
            return L_SomaDUC(Sd_DtIni, Sd_DiasU, CodPrcDef);
        }

        /// <summary>
        /// Subtrair quantidade de dias úteis de uma data
        /// </summary>
        /// <param name="Du_Diantes">Dia a ser subtraído</param>
        /// <param name="Du_DtSistema">Data a ser tomada como atual</param>
        /// <param name="Du_CodPrc">O código de processamento para validar localidades 'feriado local' (Cód para feriados válidos apenas para o estado. Igual a 000 = feriados comuns a todos os estados.</param>

        public static DateTime L_DUAnt(int Du_Diantes, DateTime Du_DtSistema, string Du_CodPrc)
        {
            DateTime Dt_Return = Du_DtSistema;
            int Uint_Cont = 0;
            // Steps back one day at a time and counts only weekdays that are not holidays; L_PUC
            // returns the same date only then. A non-positive Du_Diantes returns the date
            // unchanged.
            while (Uint_Cont < Du_Diantes)
            {
                Dt_Return = Dt_Return.AddDays(-1);
                if (Dt_Return.DayOfWeek != DayOfWeek.Sunday && Dt_Return.DayOfWeek != DayOfWeek.Saturday)
                {
                    if (L_PUC(Dt_Return, Du_CodPrc) == Dt_Return)
                    {
                        Uint_Cont++;
                    }
                }
            }

            return Dt_Return;
        }

        /// <summary>
        ///  Subtrair quantidade de dias úteis de uma data
        /// </summary>
        /// <param name="Du_Diantes">Dia a ser subtraído</param>
        /// <param name="Du_DtSistema">Data a ser tomada como atual</param>
        /// <remarks>Usa codigo default "000"</remarks>
        public static DateTime L_DUAnt(int Du_Diantes, DateTime Du_DtSistema)
        {
            return L_DUAnt(Du_Diantes, Du_DtSistema, CodPrcDef);
        }

    }
}
