using System;
using System.Collections.Generic;

namespace Cart.Core
{
    /// <summary>
    /// Anagrafica dell'assistito con la storia di codici fiscali, cittadinanze e indirizzi
    /// </summary>
    public class AnagraficaStorico
    {
        public string id_regionale { get; set; }
        public string nome { get; set; }
        public string cognome { get; set; }
        public string sesso { get; set; }
        public DateTime datanascita { get; set; }
        public string comunenascita { get; set; }
        public List<Codice> codicifiscali { get; set; }
        public List<Codice> cittadinanze { get; set; }
        public List<Indirizzo> indirizzi { get; set; }
        public List<Telefono> telefoni { get; set; }
        public string regione_assistenza { get; set; }
        public string asl_assistenza { get; set; }
        public DateTime? inizio_assistenza { get; set; }
        public DateTime? fine_assistenza { get; set; }
        public string tipologia_medico { get; set; }
        public string medico_codfisc { get; set; }
        public string medico_codreg { get; set; }
    }

    /// <summary>
    /// Codice (fiscale o di cittadinanza) valido dalla data di inizio alla data di fine
    /// </summary>
    public class Codice
    {
        public string codice { get; set; }
        public DateTime inizio { get; set; }
        public DateTime fine { get; set; }
    }

    /// <summary>
    /// Indirizzo di residenza (tipo "R") o di domicilio (tipo "D") valido fino alla scadenza
    /// </summary>
    public class Indirizzo
    {
        public string tipo { get; set; }
        public DateTime scadenza { get; set; }
        public string comune { get; set; }
        public string nazione { get; set; }
        public string cap { get; set; }
        public string via { get; set; }
    }

    public class Telefono
    {
        public string telefono { get; set; }
    }
}
