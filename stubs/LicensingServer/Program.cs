// A plain stand-in for the vendor's licensing and download host, which cannot be reached from here.
// It serves HTTPS on loopback with a certificate that the run makes with openssl (stubs/standins.sh).
// As a licence server stand-in it always refuses: every LoadLicense and CreateActivationKey call on
// ActivationClient.svc is answered with a nil result, whatever the key. Download/<name> serves the
// file of that name from a folder to a request that carries an X-LicenseKey header (403 without
// it, 404 for a file the folder does not hold).
//
//   mono LicensingServer.exe <https url> <certificate.cer> <key.pvk> <download folder>
//
// Mono's HttpListener takes the certificate of port N from ~/.config/.mono/httplistener/N.cer and
// N.pvk, so the program puts the two files there before it starts listening.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace LicensingServer
{
    internal static class Program
    {
        private static int Main(string[] args)
        {
            if (args.Length != 4)
            {
                Console.Error.WriteLine("usage: LicensingServer <https url> <certificate.cer> <key.pvk> <download folder>");
                return 2;
            }

            var url = new Uri(args[0].TrimEnd('/') + "/");
            var certificates = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), ".mono", "httplistener");
            Directory.CreateDirectory(certificates);
            File.Copy(args[1], Path.Combine(certificates, url.Port + ".cer"), true);
            File.Copy(args[2], Path.Combine(certificates, url.Port + ".pvk"), true);
            var downloads = Path.GetFullPath(args[3]);

            var listener = new HttpListener();
            listener.Prefixes.Add(url.AbsoluteUri);
            listener.Start();
            Console.WriteLine("Licensing stand-in at {0}, downloads from {1}", url, downloads);

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, downloads);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                    context.Response.StatusCode = 500;
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Answer(HttpListenerContext context, string downloads)
        {
            var path = context.Request.Url.AbsolutePath;
            var response = context.Response;
            byte[] data;

            if (path.EndsWith("/ActivationClient.svc", StringComparison.OrdinalIgnoreCase) && context.Request.HttpMethod == "POST")
            {
                XNamespace soap = "http://schemas.xmlsoap.org/soap/envelope/";
                XNamespace instance = "http://www.w3.org/2001/XMLSchema-instance";
                var call = XDocument.Load(context.Request.InputStream).Root.Element(soap + "Body").Elements().First();
                if (call.Name.LocalName != "LoadLicense" && call.Name.LocalName != "CreateActivationKey")
                {
                    response.StatusCode = 400;
                    return;
                }

                Console.WriteLine("{0}: refused", call.Name.LocalName);
                var reply = new XElement(soap + "Envelope", new XAttribute(XNamespace.Xmlns + "s", soap),
                    new XElement(soap + "Body",
                        new XElement(call.Name.Namespace + (call.Name.LocalName + "Response"),
                            new XElement(call.Name.Namespace + (call.Name.LocalName + "Result"), new XAttribute(XNamespace.Xmlns + "i", instance), new XAttribute(instance + "nil", true)))));
                data = Encoding.UTF8.GetBytes(reply.ToString(SaveOptions.DisableFormatting));
                response.ContentType = "text/xml; charset=utf-8";
            }
            else if (path.StartsWith("/Download/", StringComparison.OrdinalIgnoreCase))
            {
                var file = Path.Combine(downloads, Path.GetFileName(Uri.UnescapeDataString(path.Substring(10))));
                if (string.IsNullOrEmpty(context.Request.Headers["X-LicenseKey"]))
                {
                    response.StatusCode = 403;
                    return;
                }

                if (!File.Exists(file))
                {
                    response.StatusCode = 404;
                    return;
                }

                Console.WriteLine("download {0}", Path.GetFileName(file));
                data = File.ReadAllBytes(file);
                response.ContentType = "application/octet-stream";
            }
            else
            {
                response.StatusCode = 404;
                return;
            }

            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
        }
    }
}
