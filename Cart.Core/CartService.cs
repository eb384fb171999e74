using System.Collections.Generic;

namespace Cart.Core
{
    /// <summary>
    /// Indirizzo e credenziali di un servizio regionale
    /// </summary>
    public class CartAccount
    {
        public string EndPoint { get; set; }
        public string Utente { get; set; }
        public string Password { get; set; }
        public string SenderId { get; set; }
        public string SenderName { get; set; }
    }

    /// <summary>
    /// Richiesta a un servizio regionale: account, metodo e parametri
    /// </summary>
    public class CartService
    {
        public CartAccount CartAccount { get; set; }
        public string Metodo { get; set; }
        public Dictionary<string, string> Parametri { get; set; }
    }
}
