using System;
using System.Globalization;
using System.Runtime.Serialization;
using System.Text;

namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Represents product activation data.
    /// </summary>
    /// <remarks>
    /// <para><see cref="ActivationData"/> is used by the server-side agent that prepares a registration
    /// and activation request. When sending the request to RENRIVAN, <see cref="Name"/>,
    /// <see cref="Identifier"/>, <see cref="SecurityIdentifier"/> are sent in plaintext, while an
    /// encrypted representation of <see cref="FarmId"/>, <see cref="WebApplicationId"/>, 
    /// <see cref="SiteCollectionId"/>, or <see cref="ServerId"/>, depending on <see cref="Scope"/> are also
    /// sent. <see cref="ValidUntil"/> is always empty.</para>
    /// <para>The server returns an <see cref="ActivationKey">activation key</see> along with
    /// a filled <see cref="ActivationData"/> instance containing the same data as the client
    /// fields plus the expiration date in <see cref="ValidUntil"/>. The <see cref="ActivationData"/>
    /// instances allows the server-side agent to verify the previously sent activation keys, making
    /// it possible to store the activation key at the client site without fear of <see cref="ActivationData"/>
    /// values being tampered with. Also, all the values sent back by RENRIVAN are encrypted with
    /// RSA to prevent tampering.</para>
    /// </remarks>
    [DataContract(Namespace = "http://schemas.renrivan.eu/Licensing/SharePoint/")]
    public sealed class ActivationData : IActivationData {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public Guid FarmId { get; set; }

        [DataMember]
        public Guid WebApplicationId { get; set; }

        [DataMember]
        public Guid SiteCollectionId { get; set; }

        [DataMember]
        public Guid ServerId { get; set; }

        [DataMember]
        public string SecurityIdentifier { get; set; }

        [DataMember]
        public ActivationScope Scope { get; set; }

        [DataMember]
        public DateTime? ValidUntil { get; set; }

        /// <summary>
        /// Builds the text the activation key signs. Identifier, security identifier, scope ids,
        /// then the date, all uppercased, so letter case does not change the result. Each GUID adds
        /// 32 hex digits without hyphens.
        /// </summary>
        string IActivationData.LoadActivationText() {
            if (String.IsNullOrEmpty(Identifier)) {
                throw new InvalidOperationException("Invalid identifier.");
            }

            if (String.IsNullOrEmpty(SecurityIdentifier)) {
                throw new InvalidOperationException("Invalid security identifier.");
            }

            StringBuilder builder = new StringBuilder();

            builder.Append(Identifier.ToUpperInvariant());
            builder.Append(SecurityIdentifier.ToUpperInvariant());

            // Scope picks which ids enter the text. Ids outside the scope never affect
            // verification. An undefined scope throws.
            switch (Scope) {
                case ActivationScope.EntireFarm:
                    builder.Append(FarmId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    break;

                case ActivationScope.WebApplication:
                    builder.Append(FarmId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    builder.Append(WebApplicationId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    break;

                case ActivationScope.SiteCollection:
                    builder.Append(FarmId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    builder.Append(WebApplicationId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    builder.Append(SiteCollectionId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    break;

                case ActivationScope.SingleServer:
                    builder.Append(FarmId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    builder.Append(ServerId.ToString("N", CultureInfo.InvariantCulture).ToUpperInvariant());
                    break;

                default:
                    throw new InvalidOperationException("Invalid scope.");
            }

            // Adds eight digits (year, month, day). The time of day is dropped, and no expiry adds
            // nothing.
            if (ValidUntil != null) {
                builder.Append(ValidUntil.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture));
            }

            return builder.ToString();
        }
    }
}
