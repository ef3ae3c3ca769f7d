using System.Runtime.Serialization;

namespace Renrivan.Licensing.SharePoint
{
    /// <summary>
    /// Represents a ManualData
    /// </summary>
    [DataContract(Namespace = "http://schemas.renrivan.eu/Licensing/SharePoint/")]
    public class ManualData
    {
        /// <summary>
        /// Gets or sets the Name.
        /// </summary>
        /// <value>The Name.</value>
        [DataMember]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the Description
        /// </summary>
        /// <value>The Description</value>
        [DataMember]
        public string Description { get; set; }
    }
}
