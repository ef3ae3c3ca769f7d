using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Collects <see cref="ActivationData"/> instances.
    /// </summary>
    [CollectionDataContract(Namespace = "http://schemas.renrivan.eu/Licensing/SharePoint/")]
    public class ActivationDataCollection : Collection<ActivationData> { }
}
