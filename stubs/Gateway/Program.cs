// STAND-IN: not the real payment gateway, which is a billing service that can't be had here.
// A small HTTP server on a loopback URL that answers the SOAP request written by
// Generador.GeneraCargo() the way the library's reply classes read it. As a billing stand-in it
// answers unpaid (decision REJECT, reasonCode 203) unless a test's own call sets Aprobar.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;

namespace GatewayStandIn
{
    public class Gateway : IDisposable
    {
        static readonly XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
        static readonly XNamespace wsse = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-secext-1.0.xsd";
        static readonly XNamespace wsu = "http://docs.oasis-open.org/wss/2004/01/oasis-200401-wss-wssecurity-utility-1.0.xsd";

        private readonly HttpListener listener = new HttpListener();

        /// <summary>
        /// False by default: every charge is declined. Only a test sets it; no argument or file does.
        /// </summary>
        public bool Aprobar { get; set; }

        /// <summary>
        /// Starts listening on the given prefix, e.g. "http://127.0.0.1:8085/".
        /// </summary>
        public Gateway(string url)
        {
            listener.Prefixes.Add(url);
            listener.Start();
            Task.Run(Atender);
        }

        private void Atender()
        {
            while (listener.IsListening)
            {
                HttpListenerContext contexto;
                try { contexto = listener.GetContext(); }
                catch (Exception) { return; }

                string texto = new StreamReader(contexto.Request.InputStream).ReadToEnd();
                int estado;
                XElement respuesta = Responder(texto, out estado);
                contexto.Response.StatusCode = estado;
                contexto.Response.ContentType = "text/xml; charset=utf-8";
                using (var writer = new StreamWriter(contexto.Response.OutputStream))
                    writer.Write(respuesta.ToString());
            }
        }

        private XElement Responder(string texto, out int estado)
        {
            XElement pedido = null;
            try { pedido = XDocument.Parse(texto).Descendants().FirstOrDefault(e => e.Name.LocalName == "requestMessage"); }
            catch (XmlException) { }

            estado = pedido == null ? 500 : 200;
            if (pedido == null)
                return new XElement(soap + "Envelope",
                    new XAttribute(XNamespace.Xmlns + "soap", soap),
                    new XElement(soap + "Body",
                        new XElement(soap + "Fault",
                            new XElement("faultcode", "soap:Client"),
                            new XElement("faultstring", "The body is not XML or has no requestMessage."))));

            XNamespace c = pedido.Name.Namespace;
            XElement totales = pedido.Element(c + "purchaseTotals");
            // Only Aprobar chooses the outcome. Credentials, card number, expiry and amount in the
            // request are never checked, unlike a real payment gateway, which validates them
            // before deciding.
            string decision = Aprobar ? "ACCEPT" : "REJECT";
            string reasonCode = Aprobar ? "100" : "203";

            var reply = new XElement(c + "replyMessage",
                new XAttribute(XNamespace.Xmlns + "c", c),
                new XElement(c + "merchantReferenceCode", (string)pedido.Element(c + "merchantReferenceCode")),
                new XElement(c + "requestID", Guid.NewGuid().ToString("N")),
                new XElement(c + "decision", decision),
                new XElement(c + "reasonCode", reasonCode),
                new XElement(c + "purchaseTotals",
                    new XElement(c + "currency", (string)totales?.Element(c + "currency"))));

            // Only the authorization gets a reply element. The capture that GeneraCargo also
            // requests gets no ccCaptureReply here, unlike the real gateway, which answers each
            // service it runs.
            if ((string)pedido.Element(c + "ccAuthService")?.Attribute("run") == "true")
                reply.Add(new XElement(c + "ccAuthReply",
                    new XElement(c + "reasonCode", reasonCode),
                    new XElement(c + "amount", (string)totales?.Element(c + "grandTotalAmount"))));

            reply.Add(new XElement(c + "card",
                new XElement(c + "cardType", (string)pedido.Element(c + "card")?.Element(c + "cardType"))));

            return new XElement(soap + "Envelope",
                new XAttribute(XNamespace.Xmlns + "soap", soap),
                new XElement(soap + "Header",
                    new XElement(wsse + "Security",
                        new XAttribute(XNamespace.Xmlns + "wsse", wsse),
                        new XElement(wsu + "Timestamp",
                            new XAttribute(XNamespace.Xmlns + "wsu", wsu),
                            new XAttribute(wsu + "Id", "Timestamp-" + Guid.NewGuid().ToString("N")),
                            new XElement(wsu + "Created", DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ"))))),
                new XElement(soap + "Body", reply));
        }

        public void Dispose()
        {
            listener.Close();
        }

        public static void Main(string[] args)
        {
            if (args.Length < 1)
            {
                Console.WriteLine("usage: dotnet run --project stubs/Gateway -- http://127.0.0.1:8085/");
                return;
            }

            using (new Gateway(args[0]))
            {
                Console.WriteLine("Stand-in gateway listening on " + args[0] + " (declines every charge). Ctrl+C stops it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
