/*
 * Round-trips a ReplyMessage through XMLSerializer, and checks that Deserialize throws
 * InvalidOperationException both for text that is not well-formed XML and for XML whose root
 * element is not the type asked for.
 */
using System;
using GeneradorCybersource;
using Xunit;

namespace GeneradorCybersource.Tests
{
    public class XMLSerializerTests
    {
        [Fact]
        public void Serialize_YDeserialize_ConservanLosValores()
        {
            var respuesta = new ReplyMessage
            {
                RequestID = "123",
                Decision = "ACCEPT",
                CcAuthReply = new CcAuthReply { ReasonCode = "100", Amount = "10.00" }
            };

            var leida = XMLSerializer.Deserialize<ReplyMessage>(XMLSerializer.Serialize(respuesta));

            Assert.Equal("123", leida.RequestID);
            Assert.Equal("ACCEPT", leida.Decision);
            Assert.Equal("10.00", leida.CcAuthReply.Amount);
            // Aprobada is read from the reasonCode, which is 100 here.
            Assert.True(leida.CcAuthReply.Aprobada);
        }

        [Theory]
        [InlineData("<replyMessage")]
        [InlineData("<ccAuthReply xmlns=\"urn:schemas-cybersource-com:transaction-data-1.164\" />")]
        public void Deserialize_XmlMalFormadoORaizAjena_Lanza(string xml)
        {
            Assert.Throws<InvalidOperationException>(() => XMLSerializer.Deserialize<ReplyMessage>(xml));
        }
    }
}
