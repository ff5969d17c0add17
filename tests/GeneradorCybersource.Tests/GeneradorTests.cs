/*
 * Checks the SOAP charge that Generador.GeneraCargo builds and the brand that getCardType detects
 * from a card number. NuevoCargo fills in a complete Generador that GatewayTests also uses, so the
 * reference REF-42 and the amount 150.50 set there are what the gateway tests expect back. The
 * envelope test parses the generated text with LINQ to XML and looks up request elements in the
 * namespace given by configuracion.Version.
 */
using System.Linq;
using System.Xml.Linq;
using GeneradorCybersource;
using Xunit;

namespace GeneradorCybersource.Tests
{
    public class GeneradorTests
    {
        /// <summary>
        /// GeneraCargo puts the request elements in the namespace given by configuracion.Version,
        /// so the envelope test uses this same string to find them.
        /// </summary>
        internal const string Version = "urn:schemas-cybersource-com:transaction-data-1.164";

        internal static Generador NuevoCargo(string numero)
        {
            var generador = new Generador();
            generador.configuracion.Username = "comercio_prueba";
            generador.configuracion.Password = "clave";
            generador.configuracion.ReferenceCode = "REF-42";
            generador.configuracion.Currency = "MXN";
            generador.configuracion.Amount = "150.50";
            generador.configuracion.Version = Version;
            generador.billTo.FirstName = "Ana";
            generador.billTo.Email = "ana@example.com";
            generador.card.AccountNumber = numero;
            generador.card.ExpirationMonth = 12;
            generador.card.ExpirationYear = 2030;
            generador.card.CCVNumber = "012";
            // Derived from the number so that the brand matches it; the envelope test overrides it
            // afterwards.
            generador.card.CardType = Generador.getCardType(numero);
            generador.item.Id = 1;
            generador.item.Quantity = 1;
            generador.item.Price = 150.50m;
            return generador;
        }

        [Theory]
        [InlineData(Generador.CreditCardType.Visa, "001")]
        [InlineData(Generador.CreditCardType.MasterCard, "002")]
        [InlineData(Generador.CreditCardType.AmericanExpress, "000")]
        public void GeneraCargo_ArmaElSobreQueElGatewayEspera(Generador.CreditCardType tipo, string cardType)
        {
            XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
            XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
            XNamespace c = Version;

            var generador = NuevoCargo("4111111111111111");
            // Overriding the detected brand tests only the mapping to the gateway code (Visa 001,
            // MasterCard 002, American Express 000), whatever the number is.
            generador.card.CardType = tipo;
            var raiz = XDocument.Parse(generador.GeneraCargo()).Root;

            Assert.Equal(soap + "Envelope", raiz.Name);
            // Single throws unless exactly one Username element is in the header.
            Assert.Equal("comercio_prueba", (string)raiz.Element(soap + "Header").Descendants(wsse + "Username").Single());
            var pedido = raiz.Element(soap + "Body").Element(c + "requestMessage");
            // The merchant ID sent is the same value as the Username.
            Assert.Equal("comercio_prueba", (string)pedido.Element(c + "merchantID"));
            // The amount text is sent as configured, so "150.50" stays "150.50".
            Assert.Equal("150.50", (string)pedido.Element(c + "purchaseTotals").Element(c + "grandTotalAmount"));
            Assert.Equal(cardType, (string)pedido.Element(c + "card").Element(c + "cardType"));
            Assert.Equal("012", (string)pedido.Element(c + "card").Element(c + "cvNumber"));
            // Authorization and capture are both requested in the same message.
            Assert.Equal("true", (string)pedido.Element(c + "ccAuthService").Attribute("run"));
            Assert.Equal("true", (string)pedido.Element(c + "ccCaptureService").Attribute("run"));
        }

        /// <summary>
        /// Empty or non-digit input gives NotFormatted, while digits with no known prefix, such as
        /// 1234, give Unknown; 2221000000000009 checks a MasterCard number that starts with 2.
        /// </summary>
        [Theory]
        [InlineData("378282246310005", Generador.CreditCardType.AmericanExpress)]
        [InlineData("36259600000004", Generador.CreditCardType.DinersClub)]
        [InlineData("6759649826438453", Generador.CreditCardType.Maestro)]
        [InlineData("4111111111111111", Generador.CreditCardType.Visa)]
        [InlineData("2221000000000009", Generador.CreditCardType.MasterCard)]
        [InlineData("6011111111111117", Generador.CreditCardType.Discover)]
        [InlineData("", Generador.CreditCardType.NotFormatted)]
        [InlineData("abcd", Generador.CreditCardType.NotFormatted)]
        [InlineData("1234", Generador.CreditCardType.Unknown)]
        public void getCardType_ReconoceLaMarcaDelNumeroCompleto(string numero, Generador.CreditCardType esperado)
        {
            Assert.Equal(esperado, Generador.getCardType(numero));
        }
    }
}
