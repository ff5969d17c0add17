/*
 * Builds a SOAP card-payment request, posts it over HTTP and reads the reply into XML-serializable
 * classes. A caller fills the Configuracion, BillTo, Card and Item held by a Generador and calls
 * GeneraCargo to get the envelope text. It then passes that text to the static SendAsXML, with the
 * endpoint URL and an optional bearer token, and names the reply type to read. getCardType picks a
 * card brand from the number by prefix and length, and cyberSourceCardType turns that brand into
 * the code sent in the request. The remaining classes mirror the reply tree, from the SOAP
 * Envelope down to each service's reply section.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using System.Linq;
using System.Xml.Linq;
using System.IO;

namespace GeneradorCybersource
{
    /// <summary>
    /// Billing contact copied into the billTo section by GeneraCargo. Each property becomes one
    /// child element, with Street sent as street1, and a null value still produces an element, left
    /// empty.
    /// </summary>
    public class BillTo
    {
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Street { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string PostalCode { get; set; }
        public string Country { get; set; }
        public string Email { get; set; }    
    }

    /// <summary>
    /// Card section of the request. CardType is not derived from AccountNumber anywhere in this
    /// class, so a caller who wants it set from the number calls getCardType and assigns the
    /// result.
    /// </summary>
    public class Card
    {
        public string AccountNumber { get; set; }
        /// <summary>
        /// Written as a plain integer, so March goes out as 3, not 03.
        /// </summary>
        public int ExpirationMonth { get; set; }
        public int ExpirationYear { get; set; }
        /// <summary>
        /// Kept as text, so leading zeros in the entered code are sent as given.
        /// </summary>
        public string CCVNumber { get; set; }
        /// <summary>
        /// Only Visa and MasterCard produce a specific code in the request; cyberSourceCardType
        /// sends every other value as 000.
        /// </summary>
        public Generador.CreditCardType CardType { get; set; }
    }

    /// <summary>
    /// Merchant settings plus per-request values. Username is used twice, as the security header
    /// user and as merchantID. Version is not used as a number: GeneraCargo makes it the namespace
    /// URI of requestMessage.
    /// </summary>
    public class Configuracion 
    {
        public string Username { get; set; }
        public string Password { get; set; }
        public string ReferenceCode { get; set; }
        public string RecurringSubscriptionInfo { get; set; }
        public string PaySubscriptionCreateService { get; set; }
        public string Currency { get; set; }
        /// <summary>
        /// Sent as given in grandTotalAmount. GeneraCargo does not compute it from the item's price
        /// and quantity, so the caller keeps the two consistent.
        /// </summary>
        public string Amount { get; set; }
        public string Version { get; set; }
        public string SubscriptionID { get; set; }
        /// <summary>
        /// Sent as deviceFingerprintID, the last element of requestMessage.
        /// </summary>
        public string FingerPrint { get; set; }       
    }

    /// <summary>
    /// Request builder: the four part objects are filled by the caller and read only when
    /// GeneraCargo runs, so the values present at that moment are the ones sent.
    /// </summary>
    public class Generador
    {
        public Configuracion configuracion { get; set; }
        public BillTo billTo { get; set; }
        public Card card { get; set; }
        /// <summary>
        /// Created by the constructor with Id, Quantity and Price all zero until the caller sets
        /// them.
        /// </summary>
        public Item item { get; set; }

        /// <summary>
        /// Brands getCardType can return. NotFormatted and Unknown come only from its fallback,
        /// when no pattern has matched.
        /// </summary>
        public enum CreditCardType
        {
            /// <summary>
            /// Returned for any string of at least seven digits that starts with 4, with no upper
            /// length bound: 4111111 already matches. Because this test runs first, a 16-digit
            /// number starting with 4903 is also returned as Visa.
            /// </summary>
            Visa,
            /// <summary>
            /// Returned for prefixes 51 to 55 or 2221 to 2720, with at least seven digits in all.
            /// For example, 2221000 matches the 222[1-9] branch, while 2721000 matches no branch.
            /// </summary>
            MasterCard,
            /// <summary>
            /// Returned for prefix 34 or 37 followed by at least five more digits.
            /// </summary>
            AmericanExpress,
            /// <summary>
            /// Returned only for 16-digit numbers: prefix 6011, 644 to 649, 654 to 659, or 622126
            /// to 622925.
            /// </summary>
            Discover,
            Amex,
            BCGlobal,
            CarteBlanch,
            DinersClub,
            InstaPaymentCard,
            JCBCard,
            KoreanLocal,
            LaserCard,
            Maestro,
            Solo,
            SwitchCard,
            /// <summary>
            /// Returned for 62 followed by 14 to 17 digits, 16 to 19 digits in all. A 16-digit
            /// number in the 622126 to 622925 range never gets here, because the Discover test
            /// comes earlier.
            /// </summary>
            UnionPay,
            /// <summary>
            /// Fallback result when the digit sum described at getCardType is zero. Examples: "abc"
            /// has no digits and "0000" only zeros.
            /// </summary>
            NotFormatted,
            /// <summary>
            /// Fallback result for any other input that no pattern matched. For example, "1234"
            /// sums to 4+6+2+2 = 14, and "4111 1111 1111 1111" fails every pattern because of its
            /// spaces, then lands here.
            /// </summary>
            Unknown
        }


        /// <summary>
        /// Tests the number against the brand patterns in a fixed order and returns the first
        /// match, so overlapping prefixes go to whichever brand is tested earlier. The input must
        /// be bare digits and not null. With no match, the digits are read right to left and every
        /// second one is doubled and reduced to its digit sum: 7 doubled is 14, counted as 1+4 = 5.
        /// The total only separates a zero sum from any other sum. It is not checked modulo 10, so
        /// a number that fails that check still comes back as Unknown.
        /// </summary>
        public static Generador.CreditCardType getCardType(string CC_NUM)
        {        
            
            // Each check builds a new Regex for every call. Patterns with several alternatives wrap
            // them in one group, so "^" and "$" bind to every alternative and each one must match
            // the whole string.
            if (new Regex("^4[0-9]{6,}$").IsMatch(CC_NUM))
                return CreditCardType.Visa;
            
            else if (new Regex("^(?:5[1-5][0-9]{5,}|222[1-9][0-9]{3,}|22[3-9][0-9]{4,}|2[3-6][0-9]{5,}|27[01][0-9]{4,}|2720[0-9]{3,})$").IsMatch(CC_NUM))
                return CreditCardType.MasterCard;

            else if (new Regex("^3[47][0-9]{5,}$").IsMatch(CC_NUM))
                return CreditCardType.AmericanExpress;

            else if (new Regex("^(?:65[4-9][0-9]{13}|64[4-9][0-9]{13}|6011[0-9]{12}|(622(?:12[6-9]|1[3-9][0-9]|[2-8][0-9][0-9]|9[01][0-9]|92[0-5])[0-9]{10}))$").IsMatch(CC_NUM))
                return CreditCardType.Discover;

            else if (new Regex("^3[47][0-9]{13}$").IsMatch(CC_NUM))
                return CreditCardType.Amex;

            else if (new Regex("^(6541|6556)[0-9]{12}$").IsMatch(CC_NUM))
                return CreditCardType.BCGlobal;

            else if (new Regex("^389[0-9]{11}$").IsMatch(CC_NUM))
                return CreditCardType.CarteBlanch;

            else if (new Regex("^3(?:0[0-5]|[68][0-9])[0-9]{11}$").IsMatch(CC_NUM))
                return CreditCardType.DinersClub;

            else if (new Regex("^63[7-9][0-9]{13}$").IsMatch(CC_NUM))
                return CreditCardType.InstaPaymentCard;

            else if (new Regex("^(?:2131|1800|35\\d{3})\\d{11}$").IsMatch(CC_NUM))
                return CreditCardType.JCBCard;

            else if (new Regex("^9[0-9]{15}$").IsMatch(CC_NUM))
                return CreditCardType.KoreanLocal;

            else if (new Regex("^(6304|6706|6709|6771)[0-9]{12,15}$").IsMatch(CC_NUM))
                return CreditCardType.LaserCard;

            else if (new Regex("^(5018|5020|5038|6304|6759|6761|6763)[0-9]{8,15}$").IsMatch(CC_NUM))
                return CreditCardType.Maestro;

            else if (new Regex("^(?:(6334|6767)[0-9]{12}|(6334|6767)[0-9]{14}|(6334|6767)[0-9]{15})$").IsMatch(CC_NUM))
                return CreditCardType.Solo;

            else if (new Regex("^(?:(4903|4905|4911|4936|6333|6759)[0-9]{12}|(4903|4905|4911|4936|6333|6759)" +
                                        "[0-9]{14}|(4903|4905|4911|4936|6333|6759)[0-9]{15}|564182[0-9]{10}" +
                                        "|564182[0-9]{12}|564182[0-9]{13}|633110[0-9]{10}|633110[0-9]{12}" +
                                        "|633110[0-9]{13})$").IsMatch(CC_NUM))
                return CreditCardType.SwitchCard;

            else if (new Regex("^(62[0-9]{14,17})$").IsMatch(CC_NUM))
                return CreditCardType.UnionPay;

            else            
                return CC_NUM
                            .Where(e => e >= '0' && e <= '9')
                            .Reverse()
                            .Select((e, i) => (e - 48) * (i % 2 == 0 ? 1 : 2))
                            .Select(e => e / 10 + e % 10).Sum() == 0 ? CreditCardType.NotFormatted : CreditCardType.Unknown;                        
        }

        
        
        public Generador()
        {
            // All four parts are created up front so GeneraCargo can read their properties without
            // null checks. Until they are set, strings are null and numbers zero, which go out as
            // empty elements and 0.
            configuracion = new Configuracion();
            billTo = new BillTo();
            card = new Card();
            item = new Item();
        }

        /// <summary>
        /// Serializes the current part objects into the envelope text. The request asks for both
        /// ccAuthService and ccCaptureService in one message.
        /// </summary>
        public string GeneraCargo()
        {
            // The security elements are created in this namespace, and the explicit xmlns:wsse
            // attribute on Security makes the serializer write them with the wsse prefix.
            XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";

            // Only the wsse elements carry a namespace: Envelope, Header, Body and every
            // requestMessage child are unqualified, and the soapenv prefix is declared but not yet
            // used. Null values become empty elements, so a null Email gives <email />. Ints and
            // the decimal price are written with invariant formatting, so 10.50m is 10.50 in any
            // culture, and both run attributes come out as true.
            var document = new XDocument(
                new XElement("Envelope",
                    new XAttribute(XNamespace.Xmlns + "soapenv", "http://schemas.xmlsoap.org/soap/envelope/"),
                    new XElement("Header",
                        new XElement(wsse + "Security",
                            new XAttribute(XNamespace.Xmlns + "wsse", "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd"),
                            new XElement(wsse + "UsernameToken",
                                new XElement(wsse + "Username", configuracion.Username),
                                new XElement(wsse + "Password",
                                    configuracion.Password,
                                    new XAttribute("Type", "SOAP"))
                                )
                            )
                        ),
                    new XElement("Body",
                        new XElement("requestMessage",
                            new XElement("merchantID", configuracion.Username),
                            new XElement("merchantReferenceCode", configuracion.ReferenceCode),
                            new XElement("billTo",
                                new XElement("firstName", billTo.FirstName),
                                new XElement("lastName", billTo.LastName),
                                new XElement("street1", billTo.Street),
                                new XElement("city", billTo.City),
                                new XElement("state", billTo.State),
                                new XElement("postalCode", billTo.PostalCode),
                                new XElement("country", billTo.Country),
                                new XElement("email", billTo.Email)
                                ),
                            new XElement("item",
                                new XAttribute("id", item.Id),
                                new XElement("unitPrice", item.Price),
                                new XElement("quantity", item.Quantity)
                            ),
                            new XElement("purchaseTotals",
                                new XElement("currency", configuracion.Currency),
                                new XElement("grandTotalAmount", configuracion.Amount)
                            ),
                            new XElement("card",
                                new XElement("accountNumber", card.AccountNumber),
                                new XElement("expirationMonth", card.ExpirationMonth),
                                new XElement("expirationYear", card.ExpirationYear),
                                new XElement("cvNumber", card.CCVNumber),
                                new XElement("cardType", cyberSourceCardType(card.CardType))
                            ),
                            new XElement("ccAuthService", new XAttribute("run", true)),
                            new XElement("ccCaptureService", new XAttribute("run", true)),
                            new XElement("deviceFingerprintID", configuracion.FingerPrint)
                        )
                    )
                )
                );


            // The elements are built without namespaces and get their SOAP prefix by text
            // replacement afterwards. So the order here matters: serialize first, then patch the
            // namespace, then add the prefixes. Root.ToString() leaves out the XML declaration.
            // The prefix is added only to the Envelope, Header and Body tags, so values that contain
            // those words are sent as given.
            var envelope = document.Root.ToString();
            // requestMessage has no namespace, so it can serialize bare or with xmlns="", and both
            // spellings are covered. Either way it receives a default namespace whose URI is
            // configuracion.Version, which also puts all its unprefixed children in that
            // namespace.
            envelope = envelope.Replace("<requestMessage xmlns=\"\">", "<requestMessage xmlns=\"" + configuracion.Version + "\">");
            envelope = envelope.Replace("<requestMessage>", "<requestMessage xmlns=\"" + configuracion.Version + "\">");

            // Prefixes opening and closing tags alike: <Envelope xmlns:soapenv=...> becomes
            // <soapenv:Envelope ...> and </Body> becomes </soapenv:Body>. The \b stops a longer
            // tag name such as <BodyText from matching.
            envelope = Regex.Replace(envelope, "(</?)(Envelope|Header|Body)\\b", "$1soapenv:$2");
            // Returned without an XML declaration, ready to be the data argument of SendAsXML.
            return envelope;
        }

        /// <summary>
        /// Maps the brand to the cardType code: Visa gives 001, MasterCard 002, and every other
        /// value, including Unknown and NotFormatted, 000.
        /// </summary>
        private string cyberSourceCardType(CreditCardType cardType)
        {
            switch(cardType)
            {
                case CreditCardType.Visa:
                     return "001";
                case CreditCardType.MasterCard:
                     return "002";                
                default:
                      return "000"; 
            }
        }


  


        /// <summary>
        /// Posts data as a UTF-8 XML body and deserializes the reply into T through XMLSerializer.
        /// It returns null when no response arrives, or when any exception other than WebException
        /// is thrown in the try block. An HTTP error that still carries a body is deserialized the
        /// same way as a success, so the caller cannot tell the two apart by the return value
        /// alone. Exceptions raised while reading or deserializing that error body are not caught
        /// by the later catch, so they reach the caller.
        /// </summary>
        public static T SendAsXML<T>(string url_action, string data, string token) where T : class
        {
            try
            {
                // Encoded once so ContentLength counts bytes, not characters: 'ñ' is one char but
                // two UTF-8 bytes.
                var dataBytes = Encoding.UTF8.GetBytes(data);
                var httpWebRequest = WebRequest.Create(url_action) as HttpWebRequest;
                // Each call opens its own connection and closes it after the reply.
                httpWebRequest.KeepAlive = false;
                httpWebRequest.ContentType = "text/xml; charset=utf-8";
                httpWebRequest.ContentLength = dataBytes.Length;
                httpWebRequest.Method = "POST";

                // The Authorization header is added only for a non-empty token, so a null or empty
                // token sends none.
                if (!string.IsNullOrEmpty(token))
                {
                    httpWebRequest.Headers.Add("Authorization", "Bearer " + token);
                }

                // The body has to be written and the stream closed before GetResponse, which sends
                // the request and waits for the reply.
                var stream = httpWebRequest.GetRequestStream();
                stream.Write(dataBytes, 0, dataBytes.Length);
                stream.Close();


                // A status outside the success range makes GetResponse throw WebException, which
                // moves control to the first catch.
                using var httpResponse = httpWebRequest.GetResponse();
                using var reader = new StreamReader(httpResponse.GetResponseStream());
                var result = reader.ReadToEnd();
                // Parsing and taking Root.ToString() drops any XML declaration before the text
                // reaches XMLSerializer. A reply that is not well-formed XML throws here and ends
                // in the general catch, which returns null.
                var strXml = XDocument.Parse(result).Root.ToString();
                return XMLSerializer.Deserialize<T>(strXml);
            }
            catch (WebException ex)
            {
                // No response object means nothing came back to read, as with a failed name
                // lookup, a refused connection or a timeout.
                if (ex.Response == null)
                    return default(T);

                // The error body is deserialized as received, without the parse-and-Root step of
                // the success path, so any declaration in it stays in the text.
                using (var reader = new StreamReader(ex.Response.GetResponseStream()))
                {
                    var resultado = reader.ReadToEnd();
                    return XMLSerializer.Deserialize<T>(resultado);
                }
            }
            catch (Exception)
            {
            }

            // Reached only after the general catch, since the try block and the WebException catch
            // return on every path they complete.
            return default(T);
        }

    }

    /// <summary>
    /// One line item, written as an item element: Id becomes its id attribute, Price becomes
    /// unitPrice and Quantity becomes quantity. GeneraCargo computes no total from these values.
    /// </summary>
    public class Item
    {        
        public int Id { get; set; }
        public int Quantity { get; set; }
        public decimal Price { get; set; }
    }

    //BEGIN: GENERACION DE RESPUESTAS

    [XmlRoot(ElementName = "Timestamp", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
    public class Timestamp
    {
        /// <summary>
        /// Kept as text; no date parsing is done when the reply is read.
        /// </summary>
        [XmlElement(ElementName = "Created", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
        public string Created { get; set; }
        [XmlAttribute(AttributeName = "wsu", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Wsu { get; set; }
        [XmlAttribute(AttributeName = "Id", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
        public string Id { get; set; }
    }

    /// <summary>
    /// Security block of the reply header. It binds only Timestamp, so other children of the block
    /// are skipped by XmlSerializer.
    /// </summary>
    [XmlRoot(ElementName = "Security", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
    public class Security
    {
        [XmlElement(ElementName = "Timestamp", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd")]
        public Timestamp Timestamp { get; set; }
        [XmlAttribute(AttributeName = "wsse", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Wsse { get; set; }
    }

    [XmlRoot(ElementName = "Header", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public class Header
    {
        [XmlElement(ElementName = "Security", Namespace = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd")]
        public Security Security { get; set; }
    }

    /// <summary>
    /// Every reply class from here binds to one fixed namespace URI. XmlSerializer fills a property
    /// only when both the element name and the namespace match, so an element in any other
    /// namespace is skipped and its property stays null.
    /// </summary>
    [XmlRoot(ElementName = "purchaseTotals", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class PurchaseTotals
    {
        [XmlElement(ElementName = "currency", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Currency { get; set; }
    }

    [XmlRoot(ElementName = "ccAuthReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class CcAuthReply
    {
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "amount", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "authorizationCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AuthorizationCode { get; set; }
        [XmlElement(ElementName = "avsCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AvsCode { get; set; }
        [XmlElement(ElementName = "avsCodeRaw", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AvsCodeRaw { get; set; }
        [XmlElement(ElementName = "cvCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CvCode { get; set; }
        [XmlElement(ElementName = "cvCodeRaw", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CvCodeRaw { get; set; }
        [XmlElement(ElementName = "authorizedDateTime", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AuthorizedDateTime { get; set; }
        [XmlElement(ElementName = "processorResponse", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ProcessorResponse { get; set; }
        [XmlElement(ElementName = "reconciliationID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReconciliationID { get; set; }
        [XmlElement(ElementName = "merchantAdviceCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string MerchantAdviceCode { get; set; }
        [XmlElement(ElementName = "merchantAdviceCodeRaw", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string MerchantAdviceCodeRaw { get; set; }
        [XmlElement(ElementName = "cavvResponseCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CavvResponseCode { get; set; }
        [XmlElement(ElementName = "cavvResponseCodeRaw", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CavvResponseCodeRaw { get; set; }
        [XmlElement(ElementName = "paymentNetworkTransactionID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string PaymentNetworkTransactionID { get; set; }
        [XmlElement(ElementName = "reconciliationReferenceNumber", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReconciliationReferenceNumber { get; set; }
        /// <summary>
        /// True only for the exact text 100; a missing reasonCode (null) or any other code gives
        /// false. The property is get-only, so XmlSerializer neither reads nor writes it.
        /// </summary>
        public bool Aprobada { get => ReasonCode == "100"; }
    }

    /// <summary>
    /// Filled only when the reply contains an afsReply section; otherwise ReplyMessage.AfsReply
    /// stays null.
    /// </summary>
    [XmlRoot(ElementName = "afsReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class AfsReply
    {
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "afsResult", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AfsResult { get; set; }
        [XmlElement(ElementName = "hostSeverity", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string HostSeverity { get; set; }
        [XmlElement(ElementName = "consumerLocalTime", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ConsumerLocalTime { get; set; }
        [XmlElement(ElementName = "afsFactorCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AfsFactorCode { get; set; }
        [XmlElement(ElementName = "scoreModelUsed", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ScoreModelUsed { get; set; }
        [XmlElement(ElementName = "cardBin", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CardBin { get; set; }
        [XmlElement(ElementName = "binCountry", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string BinCountry { get; set; }
        [XmlElement(ElementName = "cardAccountType", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CardAccountType { get; set; }
        [XmlElement(ElementName = "cardScheme", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CardScheme { get; set; }
        [XmlElement(ElementName = "cardIssuer", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CardIssuer { get; set; }
    }

    /// <summary>
    /// Filled only when the reply carries a paySubscriptionCreateReply section; SubscriptionID is
    /// read from it as text.
    /// </summary>
    [XmlRoot(ElementName = "paySubscriptionCreateReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class PaySubscriptionCreateReply
    {
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "subscriptionID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string SubscriptionID { get; set; }

        /// <summary>
        /// Same rule as CcAuthReply.Aprobada, applied to this section's own reasonCode, which is
        /// separate from the reasonCode on replyMessage.
        /// </summary>
        public bool Aprobada { get => ReasonCode == "100"; }
    }

    [XmlRoot(ElementName = "activeProfileReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class ActiveProfileReply
    {
        [XmlElement(ElementName = "rulesTriggered", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string RulesTriggered { get; set; }
    }

    [XmlRoot(ElementName = "field", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class Field
    {
        [XmlElement(ElementName = "name", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Name { get; set; }
        [XmlElement(ElementName = "value", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Value { get; set; }
    }

    [XmlRoot(ElementName = "provider", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class Provider
    {
        [XmlElement(ElementName = "name", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Name { get; set; }
        /// <summary>
        /// XmlElement on a list reads repeated siblings with no wrapper element: two &lt;field&gt;
        /// elements under provider become two entries. The list stays null when there is no field
        /// element.
        /// </summary>
        [XmlElement(ElementName = "field", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public List<Field> Field { get; set; }
    }

    [XmlRoot(ElementName = "providerFields", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class ProviderFields
    {
        [XmlElement(ElementName = "provider", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public Provider Provider { get; set; }
    }

    /// <summary>
    /// Nested reply section: ActiveProfileReply and ProviderFields are objects, while Travel is
    /// read as plain text.
    /// </summary>
    [XmlRoot(ElementName = "decisionReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class DecisionReply
    {
        [XmlElement(ElementName = "casePriority", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CasePriority { get; set; }
        [XmlElement(ElementName = "activeProfileReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public ActiveProfileReply ActiveProfileReply { get; set; }
        [XmlElement(ElementName = "providerFields", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public ProviderFields ProviderFields { get; set; }
        [XmlElement(ElementName = "travel", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Travel { get; set; }
    }

    [XmlRoot(ElementName = "decisionEarlyReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class DecisionEarlyReply
    {
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "rcode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Rcode { get; set; }
        /// <summary>
        /// Read as text here, while DecisionReply maps the element of the same name to the
        /// ActiveProfileReply class.
        /// </summary>
        [XmlElement(ElementName = "activeProfileReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ActiveProfileReply { get; set; }
    }

    [XmlRoot(ElementName = "card", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class CardResponse
    {
        [XmlElement(ElementName = "cardType", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string CardType { get; set; }
    }

    /// <summary>
    /// Top-level reply. Its ReasonCode and Decision are read separately from the reasonCode inside
    /// each service section. Any section missing from the reply stays null, so a caller checks, for
    /// example, CcAuthReply for null before reading Aprobada.
    /// </summary>
    [XmlRoot(ElementName = "replyMessage", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class ReplyMessage
    {
        [XmlElement(ElementName = "merchantReferenceCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string MerchantReferenceCode { get; set; }
        [XmlElement(ElementName = "requestID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string RequestID { get; set; }
        [XmlElement(ElementName = "decision", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Decision { get; set; }
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "requestToken", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string RequestToken { get; set; }
        [XmlElement(ElementName = "purchaseTotals", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public PurchaseTotals PurchaseTotals { get; set; }
        [XmlElement(ElementName = "ccAuthReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public CcAuthReply CcAuthReply { get; set; }
        [XmlElement(ElementName = "afsReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public AfsReply AfsReply { get; set; }
        [XmlElement(ElementName = "paySubscriptionCreateReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public PaySubscriptionCreateReply PaySubscriptionCreateReply { get; set; }
        [XmlElement(ElementName = "decisionReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public DecisionReply DecisionReply { get; set; }
        [XmlElement(ElementName = "decisionEarlyReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public DecisionEarlyReply DecisionEarlyReply { get; set; }
        [XmlElement(ElementName = "receiptNumber", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReceiptNumber { get; set; }
        [XmlElement(ElementName = "ccCreditReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public CcCreditReply CcCreditReply { get; set; }
        [XmlElement(ElementName = "additionalData", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string AdditionalData { get; set; }
        /// <summary>
        /// Mapped to CardResponse, not to the request's Card class, so the reply's cardType arrives
        /// as the text code.
        /// </summary>
        [XmlElement(ElementName = "card", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public CardResponse Card { get; set; }
        [XmlAttribute(AttributeName = "c", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string C { get; set; }
    }

    /// <summary>
    /// Only replyMessage is bound inside the SOAP body, so anything else there is skipped.
    /// </summary>
    [XmlRoot(ElementName = "Body", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public class Body
    {
        [XmlElement(ElementName = "replyMessage", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public ReplyMessage ReplyMessage { get; set; }
    }

    /// <summary>
    /// Root of the SOAP reply that SendAsXML reads: the gateway's Header and the Body that holds
    /// the replyMessage.
    /// </summary>
    [XmlRoot(ElementName = "Envelope", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
    public class Envelope
    {
        /// <summary>
        /// Can be null when the reply has no Header element; Body is read independently of it.
        /// </summary>
        [XmlElement(ElementName = "Header", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
        public Header Header { get; set; }
        [XmlElement(ElementName = "Body", Namespace = "http://schemas.xmlsoap.org/soap/envelope/")]
        public Body Body { get; set; }
        [XmlAttribute(AttributeName = "soap", Namespace = "http://www.w3.org/2000/xmlns/")]
        public string Soap { get; set; }
    }

}
