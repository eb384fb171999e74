/*
 * Sends a lookup to a regional registry service and turns its JSON reply into history records.
 * Both public lookups hand the CartService to one private sender, so the account, method and
 * parameters the caller sets are the only difference between them. The sender form-posts the
 * sender identity, the method name and every parameter to the account's endpoint with Basic
 * credentials, then deserializes the body as a list.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace Cart.Core
{
    public class CallServices
    {
        #region Servizi regionali

        /// <summary>
        /// Ricerca nell'anagrafica regionale corrente (Giano)
        /// </summary>
        public static IEnumerable<AnagraficaStorico> GetAnagraficaGiano(CartService service)
        {
            // The target service is chosen only by service.CartAccount.
            return Chiama(service);
        }

        /// <summary>
        /// Ricerca nell'anagrafica regionale storica (RFC86)
        /// </summary>
        public static IEnumerable<AnagraficaStorico> GetAnagraficaRFC86(CartService service)
        {
            return Chiama(service);
        }

        /// <summary>
        /// Invia metodo e parametri all'EndPoint con le credenziali dell'account; null se il servizio non trova nessuno
        /// </summary>
        private static IEnumerable<AnagraficaStorico> Chiama(CartService service)
        {
            var account = service.CartAccount;
            var richiesta = new NameValueCollection()
                {
                    {"senderid", account.SenderId},
                    {"sendername", account.SenderName},
                    {"metodo", service.Metodo}
                };
            // Add appends, so a parameter named senderid, sendername or metodo is sent as a second
            // value under that key instead of replacing it.
            foreach (var parametro in service.Parametri)
                richiesta.Add(parametro.Key, parametro.Value);
            using (var client = new WebClient())
            {
                // Base64 of the UTF-8 bytes of "utente:password".
                client.Headers[HttpRequestHeader.Authorization] = "Basic " +
                    Convert.ToBase64String(Encoding.UTF8.GetBytes(account.Utente + ":" + account.Password));
                // UploadValues sends a form-encoded POST; the reply bytes are decoded as UTF-8.
                var risposta = Encoding.UTF8.GetString(client.UploadValues(account.EndPoint, richiesta));
                var anagrafiche = JsonConvert.DeserializeObject<List<AnagraficaStorico>>(risposta);
                // An empty JSON array becomes null, so callers get null, not an empty list, when
                // nobody matches.
                return anagrafiche.Count == 0 ? null : anagrafiche;
            }
        }

        #endregion
    }
}
