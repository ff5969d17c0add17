using System.Net;
using System.Net.Sockets;
using GatewayStandIn;
using GeneradorCybersource;
using Xunit;

namespace GeneradorCybersource.Tests
{
    public class GatewayTests
    {
        /// <summary>
        /// Binding to port 0 lets the OS choose a free port; the listener is stopped at once so the
        /// Gateway or nothing can then use that port.
        /// </summary>
        private static string UrlLibre()
        {
            var tcp = new TcpListener(IPAddress.Loopback, 0);
            tcp.Start();
            int puerto = ((IPEndPoint)tcp.LocalEndpoint).Port;
            tcp.Stop();
            return "http://127.0.0.1:" + puerto + "/";
        }

        [Theory]
        [InlineData(false, "REJECT")]
        [InlineData(true, "ACCEPT")]
        public void SendAsXML_LeeLaRespuestaDelCargo(bool aprobar, string decision)
        {
            string url = UrlLibre();
            using (var gateway = new Gateway(url))
            {
                // Set before sending, because the gateway reads Aprobar when it answers each
                // request.
                gateway.Aprobar = aprobar;

                var respuesta = Generador.SendAsXML<Envelope>(url, GeneradorTests.NuevoCargo("5555555555554444").GeneraCargo(), "token");

                var reply = respuesta.Body.ReplyMessage;
                Assert.Equal(decision, reply.Decision);
                Assert.Equal(aprobar, reply.CcAuthReply.Aprobada);
                Assert.Equal("REF-42", reply.MerchantReferenceCode);
                // NuevoCargo's amount, echoed back from grandTotalAmount.
                Assert.Equal("150.50", reply.CcAuthReply.Amount);
                // 5555555555554444 is detected as MasterCard, which GeneraCargo sends as 002 and
                // the gateway copies back.
                Assert.Equal("002", reply.Card.CardType);
                Assert.NotNull(respuesta.Header.Security.Timestamp.Created);
            }
        }

        [Fact]
        public void SendAsXML_PedidoMalFormado_DevuelveElFaultSinReplyMessage()
        {
            string url = UrlLibre();
            using (new Gateway(url))
            {
                // The gateway finds no requestMessage and answers 500 with a SOAP fault, yet
                // SendAsXML still yields an Envelope, only without a reply message.
                var respuesta = Generador.SendAsXML<Envelope>(url, "<noEsUnCargo/>", null);

                Assert.NotNull(respuesta);
                Assert.Null(respuesta.Body.ReplyMessage);
            }
        }

        [Fact]
        public void SendAsXML_UrlInalcanzable_DevuelveNull()
        {
            // Nothing listens on the released port, so the connection fails and SendAsXML returns
            // null instead of throwing.
            Assert.Null(Generador.SendAsXML<Envelope>(UrlLibre(), "<x/>", null));
        }

        [Fact]
        public void Deserialize_RespuestaConTarjetaCreditoYSuscripcion()
        {
            string xml =
                "<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" +
                "<c:replyMessage xmlns:c=\"urn:schemas-cybersource-com:transaction-data-1.164\">" +
                "<c:card><c:cardType>002</c:cardType></c:card>" +
                "<c:ccCreditReply><c:reasonCode>100</c:reasonCode></c:ccCreditReply>" +
                "<c:paySubscriptionCreateReply><c:subscriptionID>S1</c:subscriptionID></c:paySubscriptionCreateReply>" +
                "</c:replyMessage></soap:Body></soap:Envelope>";

            var reply = XMLSerializer.Deserialize<Envelope>(xml).Body.ReplyMessage;

            Assert.Equal("002", reply.Card.CardType);
            // ccCreditReply has reasonCode 100, so it counts as approved.
            Assert.True(reply.CcCreditReply.Aprobada);
            Assert.Equal("S1", reply.PaySubscriptionCreateReply.SubscriptionID);
            // paySubscriptionCreateReply carries no reasonCode, so it is not approved even though
            // it has a subscription ID.
            Assert.False(reply.PaySubscriptionCreateReply.Aprobada);
        }
    }
}
