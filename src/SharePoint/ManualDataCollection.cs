/*
 * Lets a list of ManualData items serialize as one data contract collection in the licensing
 * namespace.
 */
namespace Renrivan.Licensing.SharePoint
{
    #region Using Directives

    using System.Collections.ObjectModel;
    using System.Runtime.Serialization;

    #endregion Using Directives

    [CollectionDataContract(Namespace = "http://schemas.contoso.example/Licensing/SharePoint/")]
    public class ManualDataCollection : Collection<ManualData>
    {
    }
}
