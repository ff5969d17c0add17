// Example: builds one sample charge, sends it to the gateway URL given as the first argument and
// prints what came back. An optional second argument replaces the sample card number.
using System;
using GeneradorCybersource;

namespace Ejemplo
{
    public class Program
    {
        public static int Main(string[] args)
        {
            // Exit codes: 2 when the gateway URL is missing, 1 when no reply message could be
            // read, 0 once a reply is printed.
            if (args.Length < 1)
            {
                Console.WriteLine("usage: dotnet run --project example -- GATEWAY_URL [CARD_NUMBER]");
                return 2;
            }

            var generador = new Generador();
            generador.configuracion.Username = "comercio_demo";
            generador.configuracion.Password = "clave_demo";
            generador.configuracion.ReferenceCode = "PEDIDO-0001";
            generador.configuracion.Currency = "MXN";
            generador.configuracion.Amount = "250.00";
            generador.configuracion.Version = "urn:schemas-cybersource-com:transaction-data-1.164";
            generador.billTo.FirstName = "Juan";
            generador.billTo.LastName = "Perez";
            generador.billTo.Street = "Av. Reforma 100";
            generador.billTo.City = "Ciudad de Mexico";
            generador.billTo.State = "CDMX";
            generador.billTo.PostalCode = "06600";
            generador.billTo.Country = "MX";
            generador.billTo.Email = "juan@example.com";
            generador.card.AccountNumber = args.Length > 1 ? args[1] : "4111111111111111";
            generador.card.ExpirationMonth = 12;
            generador.card.ExpirationYear = 2030;
            generador.card.CCVNumber = "123";
            // The brand is worked out from the number set just above, so it must come after
            // AccountNumber; the default sample number gives Visa.
            generador.card.CardType = Generador.getCardType(generador.card.AccountNumber);
            generador.item.Id = 1;
            generador.item.Quantity = 1;
            generador.item.Price = 250.00m;

            // GeneraCargo builds the SOAP charge from every field filled in above. SendAsXML
            // returns null when the URL can't be reached. It returns an Envelope with a null
            // ReplyMessage when the gateway answers with a SOAP fault, as the tests show.
            var respuesta = Generador.SendAsXML<Envelope>(args[0], generador.GeneraCargo(), null);

            // This is printed before the reply check, so the detected brand shows even when the
            // charge got no reply.
            Console.WriteLine("Card brand: " + generador.card.CardType);
            var reply = respuesta?.Body?.ReplyMessage;
            if (reply == null)
            {
                Console.WriteLine("No reply came back from " + args[0]);
                return 1;
            }

            Console.WriteLine("requestID: " + reply.RequestID);
            Console.WriteLine("decision: " + reply.Decision);
            Console.WriteLine("reasonCode: " + reply.ReasonCode);
            // A reply without ccAuthReply counts as not approved.
            Console.WriteLine("Aprobada: " + (reply.CcAuthReply?.Aprobada ?? false));
            return 0;
        }
    }
}
