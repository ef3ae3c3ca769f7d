/*
 * Record of one package's identifier, platform and name, exchanged as a WCF data contract under
 * the same XML namespace as the activation service contract.
 */
using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint
{
    [DataContract(Namespace="http://schemas.vendor.example/Licensing/SharePoint/")]
    public class PackageData
    {
        [DataMember]
        public string Identifier { get; set; }

        [DataMember]
        public PackagePlatform Platform { get; set; }

        [DataMember]
        public string Name { get; set; }
    }
}
