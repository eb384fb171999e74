/*
 * Looks up a person's registry records through two remote lookups in Core.CallServices: an RFC86
 * historical lookup and a Giano lookup, each configured from its own group of appSettings keys.
 * The two Storico methods pass a search straight to the RFC86 lookup. Anagrafica picks Giano or
 * the historical lookup from the reference date and the search keys present, then flattens each
 * historical record into one Core.Anagrafica valid on that date. The ByCodiceFiscale and
 * ByNominativo wrappers only build the parameter dictionary that Anagrafica reads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Web;
using System.Configuration;
using System.Globalization;

namespace Cart.Wcf
{
    public class ServiceRepository
    {
        #region Anagrafica Storico

        /// <summary>
        /// Consultazione Anagrafica Storico tramite codice fiscale
        /// </summary>
        public static IEnumerable<Core.AnagraficaStorico> AnagraficaStoricoByCodiceFiscale(string codicefiscale)
        {
            // Credentials come from the RFC86-prefixed appSettings keys; a missing key leaves the
            // matching property null, because AppSettings returns null for absent keys.
            var service = new Core.CartService()
            {
                CartAccount = new Core.CartAccount()
                {
                    EndPoint = ConfigurationManager.AppSettings["RFC86EndPoint"],
                    Utente = ConfigurationManager.AppSettings["RFC86Utente"],
                    Password = ConfigurationManager.AppSettings["RFC86Password"],
                    SenderId = ConfigurationManager.AppSettings["RFC86SenderId"],
                    SenderName = ConfigurationManager.AppSettings["RFC86SenderName"]
                },
                Metodo = "CodiceFiscale",
                Parametri = new Dictionary<string, string>()
                        {
                            {"codicefiscale", codicefiscale}
                        }
            };
            return Core.CallServices.GetAnagraficaRFC86(service);
        }

        /// <summary>
        /// Consultazione Anagrafica Storico tramite cognome, nome, sesso e data di nascita
        /// </summary>
        public static IEnumerable<Core.AnagraficaStorico> AnagraficaStoricoByNominativo(string cognome, string nome, string sesso, DateTime datanascita)
        {
            // Same account as the fiscal-code search; the birth date is sent as yyyyMMdd text, so
            // 5 March 1980 becomes "19800305" and any time of day is dropped.
            var service = new Core.CartService()
            {
                CartAccount = new Core.CartAccount()
                {
                    EndPoint = ConfigurationManager.AppSettings["RFC86EndPoint"],
                    Utente = ConfigurationManager.AppSettings["RFC86Utente"],
                    Password = ConfigurationManager.AppSettings["RFC86Password"],
                    SenderId = ConfigurationManager.AppSettings["RFC86SenderId"],
                    SenderName = ConfigurationManager.AppSettings["RFC86SenderName"]
                },
                Metodo = "CodiceFiscale",
                Parametri = new Dictionary<string, string>()
                        {
                            {"cognome", cognome},
                            {"nome", nome},
                            {"datanascita", String.Format("{0:yyyyMMdd}", datanascita)},
                            {"sesso", sesso}
                        }
            };
            return Core.CallServices.GetAnagraficaRFC86(service);
        }

        #endregion

        #region Anagrafica Giano

        /// <summary>
        /// Ricerca anagrafica dell'assistito tramite codice fiscale
        /// </summary>
        public static IEnumerable<Core.Anagrafica> AnagraficaByCodiceFiscale(string codicefiscale, DateTime? data = null)
        {
            // Only the codicefiscale key is set, so the nominative fallback in Anagrafica, which
            // needs a cognome key, is never taken for this search.
            Dictionary<string, string> parametri = new Dictionary<string, string>()
                {
                    {"codicefiscale", codicefiscale}
                };
            return Anagrafica(parametri, data);
        }

        /// <summary>
        /// Ricerca anagrafica dell'assistito tramite nome, cognome, sesso, luogo e data di nascita
        /// </summary>
        public static IEnumerable<Core.Anagrafica> AnagraficaByNominativo(string cognome, string nome, string sesso, string luogonascita, DateTime datanascita, DateTime? data = null)
        {
            // Anagrafica's historical fallback reads cognome, nome, sesso and datanascita and
            // parses the date back with ParseExact, so these key names and the yyyyMMdd format
            // must stay in step with it.
            Dictionary<string, string> parametri = new Dictionary<string, string>()
                {
                    {"cognome", cognome},
                    {"nome", nome},
                    {"luogonascita", luogonascita},
                    {"datanascita", String.Format("{0:yyyyMMdd}", datanascita)},
                    {"sesso", sesso}
                };
            return Anagrafica(parametri, data);
        }

        /// <summary>
        /// Ricerca anagrafica dell'assistito tramite parametri nel dizionario e data di riferimento
        /// </summary>
        public static IEnumerable<Core.Anagrafica> Anagrafica(Dictionary<string, string> parametri, DateTime? data = null)
        {
            // Stays null when no lookup returns records, so callers get null rather than an empty
            // sequence.
            IEnumerable<Core.Anagrafica> anagrafiche = null;
            // Uses the unprefixed appSettings keys, not the RFC86 ones; this service object goes
            // only to the Giano lookup, while the historical lookups build their own.
            var service = new Core.CartService()
            {
                CartAccount = new Core.CartAccount()
                {
                    EndPoint = ConfigurationManager.AppSettings["EndPoint"],
                    Utente = ConfigurationManager.AppSettings["Utente"],
                    Password = ConfigurationManager.AppSettings["Password"],
                    SenderId = ConfigurationManager.AppSettings["SenderId"],
                    SenderName = ConfigurationManager.AppSettings["SenderName"]
                },
                Metodo = "CodiceFiscale",
                Parametri = parametri,
            };
            IEnumerable<Core.AnagraficaStorico> storici = null;
            // A missing date, or an unset DateTime whose Year is 1, is replaced by today's date at
            // midnight.
            if (data==null || data.Value.Year==1)
                data = DateTime.Today;
            // Only an exact match with today's midnight takes the Giano lookup; any other day, or
            // today with a time of day, goes to the historical branch.
            if (data==null || data==DateTime.Today)
            {
                storici = Core.CallServices.GetAnagraficaGiano(service);
            }
            else
            {
                // For other dates a fiscal code is tried against the RFC86 history first, falling
                // back to Giano only when that returns null; without a fiscal code nothing is
                // fetched here.
                if (service.Parametri.ContainsKey("codicefiscale"))
                {
                    storici = ServiceRepository.AnagraficaStoricoByCodiceFiscale(parametri["codicefiscale"]);
                    if (storici == null)
                        storici = Core.CallServices.GetAnagraficaGiano(service);
                }
            }
            // Runs whenever storici is still null and a cognome key exists, which covers a null
            // Giano result for today and a non-today date without a fiscal code. A missing nome,
            // sesso or datanascita key throws KeyNotFoundException, and a date not in yyyyMMdd
            // form throws FormatException.
            if (storici==null && service.Parametri.ContainsKey("cognome"))
                storici = ServiceRepository.AnagraficaStoricoByNominativo(
                    parametri["cognome"], 
                    parametri["nome"], 
                    parametri["sesso"], 
                    DateTime.ParseExact(parametri["datanascita"], "yyyyMMdd", CultureInfo.InvariantCulture, DateTimeStyles.None));
            // An empty sequence still maps to an empty result. In the mapping, a fiscal code
            // counts when data falls within its inizio..fine range, both ends inclusive, and the
            // earliest start wins; citizenship uses the same range test but keeps source order.
            if (storici != null) 
            {
                // Select is deferred, so the mapping runs and reads data only when the result is
                // enumerated, for example when the WCF endpoints serialize it.
                anagrafiche = storici.Select(a =>
                {
                    // Addresses of type "R" fill the _res fields and "D" the _dom fields, each
                    // taking the entry with the soonest scadenza strictly after data. Every field
                    // of a group uses the same filter and stable OrderBy, so all of them come from
                    // the same entry. comune_res becomes "000000" when indirizzi holds no match
                    // but stays null when indirizzi is null, since ?? binds tighter than ?:.
                    Core.Anagrafica anagrafica = new Core.Anagrafica()
                    {
                        id_regionale = a.id_regionale,
                        codicefiscale = (a.codicifiscali == null ? null : a.codicifiscali
                            .Where(c => c.inizio<=data && c.fine>=data)
                            .OrderBy(c => c.inizio)
                            .Select(c => c.codice).FirstOrDefault()),
                        nome = a.nome,
                        cognome = a.cognome,
                        sesso = a.sesso,
                        datanascita = a.datanascita,
                        comunenascita = a.comunenascita,
                        comune_res = (a.indirizzi==null?null:a.indirizzi
                            .Where(i => i.tipo=="R" && i.scadenza>data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.comune).FirstOrDefault() ?? "000000"),
                        nazione_res = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "R" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.nazione).FirstOrDefault()),
                        cap_res = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "R" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.cap).FirstOrDefault()),
                        via_res = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "R" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.via).FirstOrDefault()),
                        comune_dom = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "D" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.comune).FirstOrDefault()),
                        nazione_dom = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "D" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.nazione).FirstOrDefault()),
                        cap_dom = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "D" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.cap).FirstOrDefault()),
                        via_dom = (a.indirizzi == null ? null : a.indirizzi
                            .Where(i => i.tipo == "D" && i.scadenza > data)
                            .OrderBy(i => i.scadenza)
                            .Select(i => i.via).FirstOrDefault()),
                        telefono = (a.telefoni == null ? null : a.telefoni
                            .Where(t => !t.telefono.StartsWith("3"))
                            .Select(t => t.telefono).FirstOrDefault()),
                        cellulare = (a.telefoni == null ? null : a.telefoni
                            .Where(t => t.telefono.StartsWith("3"))
                            .Select(t => t.telefono).FirstOrDefault()),
                        cittadinanza = (a.cittadinanze == null ? null : a.cittadinanze
                            .Where(c => c.inizio<=data && c.fine>=data)
                            .Select(c => c.codice).FirstOrDefault()),
                        regione_residenza = a.regione_assistenza,
                        asl_residenza = a.asl_assistenza,
                        regione_assistenza = a.regione_assistenza,
                        asl_assistenza = a.asl_assistenza,
                        inizio_assistenza = a.inizio_assistenza,
                        fine_assistenza = a.fine_assistenza,
                        tipologia_medico = a.tipologia_medico,
                        medico_codfisc = a.medico_codfisc,
                        medico_codreg = a.medico_codreg,
                    };
                    // Numbers starting with "3" fill cellulare and all others telefono, each
                    // taking the first match in list order; a list with a landline followed by two
                    // mobiles yields the landline and the first mobile.
                    return anagrafica;
                });
            }
            
            return anagrafiche;
        }
        #endregion
    }
}
