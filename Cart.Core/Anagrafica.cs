/*
 * Carries one person's registry data as it stands at one date, flattened into single values:
 * identity, residence and domicile addresses, phones, citizenship, the region and ASL of residence
 * and of assistance, the assistance period and the doctor.
 */
using System;

namespace Cart.Core
{
    /// <summary>
    /// Anagrafica dell'assistito valida a una data
    /// </summary>
    public class Anagrafica
    {
        public string id_regionale { get; set; }
        public string codicefiscale { get; set; }
        public string nome { get; set; }
        public string cognome { get; set; }
        public string sesso { get; set; }
        /// <summary>
        /// Not nullable, so a birth date that is never set reads as DateTime.MinValue.
        /// </summary>
        public DateTime datanascita { get; set; }
        public string comunenascita { get; set; }
        /// <summary>
        /// The _res fields hold the residence address and the _dom fields the domicile, each as
        /// comune, nation, postal code and street.
        /// </summary>
        public string comune_res { get; set; }
        public string nazione_res { get; set; }
        public string cap_res { get; set; }
        public string via_res { get; set; }
        public string comune_dom { get; set; }
        public string nazione_dom { get; set; }
        public string cap_dom { get; set; }
        public string via_dom { get; set; }
        public string telefono { get; set; }
        public string cellulare { get; set; }
        public string cittadinanza { get; set; }
        public string regione_residenza { get; set; }
        public string asl_residenza { get; set; }
        public string regione_assistenza { get; set; }
        public string asl_assistenza { get; set; }
        /// <summary>
        /// Nullable, so a missing start or end of assistance stays null rather than a default date.
        /// </summary>
        public DateTime? inizio_assistenza { get; set; }
        public DateTime? fine_assistenza { get; set; }
        public string tipologia_medico { get; set; }
        public string medico_codfisc { get; set; }
        public string medico_codreg { get; set; }
    }
}
