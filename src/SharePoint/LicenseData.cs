/*
 * Describes one license for data contract serialization: its key, name, scope, count, optional
 * expiry date, and the packages, activations, files and manuals it covers.
 */
namespace Renrivan.Licensing.SharePoint
{
    #region Using Directives

    using System;
    using System.Runtime.Serialization;

    #endregion Using Directives

    [DataContract(Namespace = "http://schemas.contoso.example/Licensing/SharePoint/")]
    public class LicenseData
    {
        #region Constructors

        /// <summary>
        /// The collections start empty and have private setters, so callers fill them rather than
        /// replace them. DataContractSerializer skips constructors, so after deserialization their
        /// contents come from the serialized data.
        /// </summary>
        public LicenseData()
        {
            Packages = new PackageDataCollection();
            Activations = new ActivationDataCollection();
            Files = new FileDataCollection();
            Manuals = new ManualDataCollection();
        }

        #endregion Constructors

        #region Properties

        [DataMember]
        public string Key { get; set; }

        [DataMember]
        public string Name { get; set; }

        [DataMember]
        public string Description { get; set; }

        [DataMember]
        public PackageDataCollection Packages { get; private set; }

        [DataMember]
        public int Count { get; set; }

        [DataMember]
        public ActivationScope Scope { get; set; }

        [DataMember]
        public Nullable<DateTime> ValidUntil { get; set; }

        [DataMember]
        public ActivationDataCollection Activations { get; private set; }

        [DataMember]
        public FileDataCollection Files { get; private set; }

        [DataMember]
        public ManualDataCollection Manuals { get; private set; }

        #endregion Properties
    }
}
