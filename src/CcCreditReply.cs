/*
 * Maps a ccCreditReply XML element and its child elements, all in one transaction-data namespace,
 * onto string properties for XmlSerializer, and derives approval from the reason code.
 */
using System.Xml.Serialization;

namespace GeneradorCybersource
{
    /// <summary>
    /// The root name and namespace must match the input exactly, or deserialization fails on the
    /// root element.
    /// </summary>
    [XmlRoot(ElementName = "ccCreditReply", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
    public class CcCreditReply
    {
        [XmlElement(ElementName = "reasonCode", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReasonCode { get; set; }
        [XmlElement(ElementName = "requestDateTime", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string RequestDateTime { get; set; }
        [XmlElement(ElementName = "amount", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string Amount { get; set; }
        [XmlElement(ElementName = "reconciliationID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string ReconciliationID { get; set; }
        [XmlElement(ElementName = "ownerMerchantID", Namespace = "urn:schemas-cybersource-com:transaction-data-1.164")]
        public string OwnerMerchantID { get; set; }
        /// <summary>
        /// Read-only, so XmlSerializer ignores it; it is true only when ReasonCode equals "100",
        /// and false for null or any other code.
        /// </summary>
        public bool Aprobada
        {
            get
            {
                return ReasonCode == "100";
            }
        }
    }
}
