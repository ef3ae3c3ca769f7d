/*
 * WCF client for the activation service. The contract declares two operations, and
 * ActivationClient forwards each call to the channel that ClientBase builds from a basic HTTP
 * binding and the configured endpoint. Each address comes from appSettings when its key is present
 * and from a built-in default otherwise.
 */
using System;
using System.Configuration;
using System.ServiceModel;
using System.ServiceModel.Channels;

using Renrivan.Licensing.SharePoint;

namespace Renrivan.Licensing.SharePoint.Installer
{
    [ServiceContract(Namespace="http://schemas.vendor.example/Licensing/SharePoint/")]
    public interface IActivationClient
    {
        [OperationContract]
        string CreateActivationKey(string licenseKey, ActivationData data);
        
        [OperationContract]
        LicenseData LoadLicense(string licenseKey);
    }

    public class ActivationClient : ClientBase<IActivationClient>, IActivationClient
    {
        /// <summary>
        /// Read once during type initialization. A value that is not an absolute URI makes the Uri
        /// constructor throw at that point.
        /// </summary>
        public static readonly Uri EndpointAddress = new Uri(ConfigurationManager.AppSettings["ActivationClient.EndpointAddress"] ?? "https://licensing.vendor.example/ActivationClient.svc");

        public static readonly Uri DownloadAddress = new Uri(ConfigurationManager.AppSettings["ActivationClient.DownloadAddress"] ?? "https://licensing.vendor.example/Download/");

        private static Binding ActivationBinding
        {
            get
            {
                // Transport mode requires an https address and sends no client credential. A new
                // binding is built for every client instance.
                return new BasicHttpBinding
                {
                    Security =
                    {
                        Mode = BasicHttpSecurityMode.Transport,
                        Transport =
                        {
                            ClientCredentialType = HttpClientCredentialType.None
                        }
                    }
                };
            }
        }

        private static EndpointAddress ActivationAddress
        {
            get
            {
                // Builds a new endpoint from the configured Uri on every access.
                return new EndpointAddress(EndpointAddress);
            }
        }

        /// <summary>
        /// Each instance owns its own channel, so callers wrap it in using, as both panels do.
        /// </summary>
        public ActivationClient()
            : base(ActivationBinding, ActivationAddress)
        {
        }

        public string CreateActivationKey(string licenseKey, ActivationData data)
        {
            return Channel.CreateActivationKey(licenseKey, data);
        }
        
        public LicenseData LoadLicense(string licenseKey)
        {
            return Channel.LoadLicense(licenseKey);
        }
    }
}
