/*
 * Integration tests that call the running JSON and XML service endpoints over HTTP and check the
 * records returned for known stub data. Helpers build the URL, download the reply as UTF-8 and
 * parse it. JSON results are read from the "d" property, XML replies are split into their child
 * record elements, and fields are read in the record's own namespace. The service has to be
 * running before the tests start.
 */
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;
using Newtonsoft.Json.Linq;
using Xunit;

namespace Cart.Wcf.Tests
{
    /// <summary>
    /// WCFAjax (JSON) e WCFXml (XML) chiamati su http://127.0.0.1:8080, come li avvia "./start.sh test", sui dati di stubs/
    /// </summary>
    public class ServizioTest
    {
        private static string Chiama(string url)
        {
            using (var client = new WebClient() { Encoding = Encoding.UTF8 })
                return client.DownloadString("http://127.0.0.1:8080/" + url);
        }

        private static JToken Json(string operazione)
        {
            // The JSON endpoint puts its result under "d"; the tests call Single() on it to
            // require exactly one record.
            return JObject.Parse(Chiama("WCFAjax.svc/" + operazione))["d"];
        }

        private static XElement[] Xml(string operazione)
        {
            // Each child of the root is one record; a root with no children gives an empty array,
            // which the unknown-code test relies on.
            return XElement.Parse(Chiama("WCFXml.svc/" + operazione)).Elements().ToArray();
        }

        private static string Campo(XElement record, string nome)
        {
            // Child elements carry the record's namespace, so a bare name would not match; a
            // missing element casts to null.
            return (string)record.Element(record.Name.Namespace + nome);
        }

        #region Anagrafica Storico

        [Fact]
        public void StoricoByCodiceFiscale_TuttaLaStoria()
        {
            // The history lookup returns the whole history: two tax codes and three addresses in
            // the stub.
            var storico = Json("AnagraficaStoricoByCodiceFiscale?codicefiscale=RSSMRA70A02D612K").Single();
            Assert.Equal("1001", (string)storico["id_regionale"]);
            Assert.Equal(2, storico["codicifiscali"].Count());
            Assert.Equal(3, storico["indirizzi"].Count());
        }

        [Fact]
        public void StoricoByNominativo_Omonimi()
        {
            // Same name, sex and birth date match two people, and the expected order is 1003 then
            // 1004.
            var storici = Xml("AnagraficaStoricoByNominativo?cognome=VERDI&nome=LUCA&sesso=M&datanascita=1980-05-06");
            Assert.Equal(new[] { "1003", "1004" }, storici.Select(s => Campo(s, "id_regionale")));
        }

        #endregion

        #region Anagrafica

        [Fact]
        public void ByCodiceFiscale_Oggi_DatiCorrenti()
        {
            // With no date the lookup uses current data: residence street, domicile comune, both
            // phones and the residence ASL.
            var anagrafica = Json("AnagraficaByCodiceFiscale?codicefiscale=RSSMRA70A02D61MK").Single();
            Assert.Equal("RSSMRA70A02D61MK", (string)anagrafica["codicefiscale"]);
            Assert.Equal("100", (string)anagrafica["cittadinanza"]);
            Assert.Equal("VIA DANTE 2", (string)anagrafica["via_res"]);
            Assert.Equal("100005", (string)anagrafica["comune_dom"]);
            Assert.Equal("055123456", (string)anagrafica["telefono"]);
            Assert.Equal("3331234567", (string)anagrafica["cellulare"]);
            Assert.Equal("201", (string)anagrafica["asl_residenza"]);
        }

        [Fact]
        public void ByCodiceFiscale_DataPassata_DalloStorico()
        {
            // With a past date the values valid then come from the history: a citizenship and
            // residence street that differ from the current-data test, while the domicile comune
            // is the same.
            var anagrafica = Xml("AnagraficaByCodiceFiscale?codicefiscale=RSSMRA70A02D612K&data=2005-06-01").Single();
            Assert.Equal("RSSMRA70A02D612K", Campo(anagrafica, "codicefiscale"));
            Assert.Equal("201", Campo(anagrafica, "cittadinanza"));
            Assert.Equal("VIA ROMA 1", Campo(anagrafica, "via_res"));
            Assert.Equal("100005", Campo(anagrafica, "comune_dom"));
        }

        [Fact]
        public void ByNominativo_Oggi_AssenteInGiano_DalloStoricoSenzaResidenza()
        {
            // A person missing from the current registry is taken from the history; with no
            // residence, comune_res comes back as "000000".
            var anagrafica = Json("AnagraficaByNominativo?cognome=BIANCHI&nome=ANNA&sesso=F&luogonascita=050026&datanascita=1950-03-04").Single();
            Assert.Equal("BNCNNA50C44G702Z", (string)anagrafica["codicefiscale"]);
            Assert.Equal("000000", (string)anagrafica["comune_res"]);
        }

        [Fact]
        public void ByCodiceFiscale_Sconosciuto_Vuoto()
        {
            // No match gives a JSON null under "d" and an XML root with no records.
            Assert.Equal(JTokenType.Null, Json("AnagraficaByCodiceFiscale?codicefiscale=XXXXXX00X00X000X").Type);
            Assert.Empty(Xml("AnagraficaByCodiceFiscale?codicefiscale=XXXXXX00X00X000X"));
        }

        #endregion
    }
}
