using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint {
    /// <summary>
    /// Represents a FileData
    /// </summary>
    [DataContract(Namespace = "http://schemas.renrivan.eu/Licensing/SharePoint/")]
    public class FileData {
        /// <summary>
        /// Gets or sets the filename.
        /// </summary>
        /// <value>The filename.</value>
        [DataMember]
        public string Name { get; set; }
    }
}
