/*
 * Exposes the ServiceRepository lookups as HTTP GET operations that return JSON. Each operation
 * only forwards its arguments, so the date defaulting, lookup choice and record flattening all
 * happen in ServiceRepository.
 */
using System;
using System.Collections.Generic;
using System.ServiceModel;
using System.ServiceModel.Activation;
using System.ServiceModel.Web;
using System.Xml.XPath;
using System.Xml.Xsl;

namespace Cart.Wcf
{
    [ServiceContract(Namespace = "")]
    [AspNetCompatibilityRequirements(RequirementsMode = AspNetCompatibilityRequirementsMode.Allowed)]
    public class WCFAjax
    {
        /// <summary>
        /// WebGet without a UriTemplate binds each parameter from the query-string value of the
        /// same name.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public IEnumerable<Core.AnagraficaStorico> AnagraficaStoricoByCodiceFiscale(string codicefiscale)
        {
            return ServiceRepository.AnagraficaStoricoByCodiceFiscale(codicefiscale);
        }

        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public IEnumerable<Core.AnagraficaStorico> AnagraficaStoricoByNominativo(string cognome, string nome, string sesso, DateTime datanascita)
        {
            return ServiceRepository.AnagraficaStoricoByNominativo(cognome, nome, sesso, datanascita);
        }

        /// <summary>
        /// When the data query value is omitted, data arrives null, and ServiceRepository then
        /// searches as of today.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public IEnumerable<Core.Anagrafica> AnagraficaByCodiceFiscale(string codicefiscale, DateTime? data)
        {
            return ServiceRepository.AnagraficaByCodiceFiscale(codicefiscale, data);
        }

        /// <summary>
        /// luogonascita, datanascita and data are forwarded unchanged; ServiceRepository reformats
        /// datanascita as yyyyMMdd text.
        /// </summary>
        [OperationContract]
        [WebGet(ResponseFormat = WebMessageFormat.Json, BodyStyle = WebMessageBodyStyle.WrappedRequest)]
        public IEnumerable<Core.Anagrafica> AnagraficaByNominativo(string cognome, string nome, string sesso, string luogonascita, DateTime datanascita, DateTime? data)
        {
            return ServiceRepository.AnagraficaByNominativo(cognome, nome, sesso, luogonascita, datanascita, data);
        }
    }
}
