using System.Collections.ObjectModel;
using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint
{
    /// <summary>
    /// Collects <see cref="FileData"/> instances.
    /// </summary>
    [CollectionDataContract(Namespace = "http://schemas.renrivan.eu/Licensing/SharePoint/")]
    public class FileDataCollection : Collection<FileData> { }
}
