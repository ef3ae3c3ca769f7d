/*
 * A PackageData list serialized by data contract as a collection under a fixed namespace.
 */
using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint
{
  [CollectionDataContract(Namespace = "http://schemas.renrivan.example/Licensing/SharePoint/")]
  public class PackageDataCollection: Collection<PackageData>
  {        
  }
}
