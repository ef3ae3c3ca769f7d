/*
 * Carries a public key and a private key as two serializable strings in the licensing data
 * contract namespace.
 */
namespace Renrivan.Licensing.SharePoint
{
    #region Using Directives

    using System.Runtime.Serialization;

    #endregion Using Directives

    [DataContract(Namespace = "http://schemas.contoso.example/Licensing/SharePoint/")]
    public class MasterKeyData
    {
        #region Properties

        [DataMember]
        public string PublicKey { get; set; }

        [DataMember]
        public string PrivateKey { get; set; }

        #endregion Properties
    }
}
