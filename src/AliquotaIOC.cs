/*
 * Holds rate and date-range fields as plain data, with AliquotaIOC grouping two such sets under
 * Fisica and Juridica; nothing here calculates.
 */
namespace TELVOVIO.Calc
{
    /// <remarks/>
    public class AliqIoc
    {
        /// <remarks/>
        public enum TpLiq
        {
            /// <remarks/>
            Simples,
            /// <remarks/>
            Composta
        }

        /// <summary>
        /// These numeric fields default to 0 and have no range checks, while DtIni and DtFim
        /// default to DateTime.MinValue.
        /// </summary>
        public double Flat;

        /// <remarks/>
        public double Dia;

        /// <remarks/>
        public double Ano;

        /// <remarks/>
        public System.DateTime DtIni = System.DateTime.MinValue;

        /// <remarks/>
        public System.DateTime DtFim = System.DateTime.MinValue;

        /// <remarks/>
        public TpLiq AliqSC = TpLiq.Composta;

        /// <remarks/>
        public double Reduzida;

        /// <remarks/>
        public double LimiteOperacaoReduzida;
    }
    /// <remarks/>
    public class AliquotaIOC
    {
        private AliqIoc fisica;

        private AliqIoc juridica;

        public AliqIoc Fisica {
            get {
                return this.fisica;
            }
            set {
                this.fisica = value;
            }
        }

        public AliqIoc Juridica {
            get {
                return this.juridica;
            }
            set {
                this.juridica = value;
            }
        }

        /// <summary>
        /// Creating both sets here makes Fisica and Juridica start non-null with AliqSC set to
        /// Composta, though the setters still accept null.
        /// </summary>
        public AliquotaIOC() {
            this.Fisica = new AliqIoc();
            this.Juridica = new AliqIoc();
        }
    }
}
