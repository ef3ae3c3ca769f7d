// A plain stand-in for a SharePoint 2010 site collection, the host that the installer deploys to.
// It answers the client library in stubs/Microsoft.SharePoint.Client on a loopback address and keeps
// the site collection in a folder: site.xml (site id, root web title and property bag, lists, list
// item fields) and files/<folder url>/<file name>.
//
//   mono SharePointSite.exe <url> <folder> [<user> <password>] [--no-approve]
//
// With a user, each request must carry that user's name (as written, DOMAIN\user included) and
// password as Basic authentication, or the cookie of a forms sign-in at
// _vti_bin/authentication.asmx; else it answers 401. --no-approve leaves ApproveItems out of the
// user's permissions.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Xml.Linq;

namespace SharePointSite
{
    internal static class Program
    {
        private static string _url;
        private static string _folder;
        private static string _user;
        private static string _password;
        private static string _permissions = "AddListItems,ApproveItems";
        /// <summary>
        /// One random cookie value serves every forms sign-in until the process ends, unlike
        /// SharePoint, which issues a separate session token for each sign-in.
        /// </summary>
        private static readonly string SignInCookie = Guid.NewGuid().ToString("N");
        private static XElement _web;

        private static int Main(string[] args)
        {
            if (args.Contains("--no-approve"))
            {
                _permissions = "AddListItems";
                args = args.Where(a => a != "--no-approve").ToArray();
            }

            if (args.Length != 2 && args.Length != 4)
            {
                Console.Error.WriteLine("usage: SharePointSite <url> <folder> [<user> <password>] [--no-approve]");
                return 2;
            }

            _url = args[0].TrimEnd('/') + "/";
            _folder = Path.GetFullPath(args[1]);
            _user = args.Length == 4 ? args[2] : null;
            _password = args.Length == 4 ? args[3] : null;

            var site = Path.Combine(_folder, "site.xml");
            if (!System.IO.File.Exists(site))
            {
                Directory.CreateDirectory(_folder);
                new XElement("Site", new XAttribute("Id", Guid.NewGuid()),
                    new XElement("Web", new XAttribute("Title", "Team Site"),
                        new XElement("Properties"),
                        new XElement("List", new XAttribute("Title", "Solution Gallery"), new XAttribute("Url", "_catalogs/solutions"), new XAttribute("TemplateType", 121)),
                        new XElement("List", new XAttribute("Title", "Shared Documents"), new XAttribute("Url", "Shared Documents"), new XAttribute("TemplateType", 101)))).Save(site);
            }

            var listener = new HttpListener();
            listener.Prefixes.Add(_url);
            listener.Start();
            Console.WriteLine("SharePoint stand-in at {0}, data in {1}", _url, _folder);

            while (true)
            {
                var context = listener.GetContext();
                try
                {
                    Answer(context, site);
                }
                catch (Exception ex)
                {
                    Console.Error.WriteLine(ex);
                }
                finally
                {
                    context.Response.Close();
                }
            }
        }

        private static void Answer(HttpListenerContext context, string site)
        {
            var path = context.Request.Url.AbsolutePath;
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                body = reader.ReadToEnd();
            }

            if (path.EndsWith("/_vti_bin/authentication.asmx", StringComparison.OrdinalIgnoreCase))
            {
                var form = body.Split('&').Select(p => p.Split('=')).ToDictionary(p => p[0], p => Uri.UnescapeDataString(p.Length > 1 ? p[1] : ""));
                if (_user != null && !(SameUser(form["username"]) && form["password"] == _password))
                {
                    context.Response.StatusCode = 403;
                    return;
                }

                context.Response.AppendCookie(new Cookie("FedAuth", SignInCookie, "/"));
                return;
            }

            if (!path.EndsWith("/_vti_bin/client.svc/ProcessQuery", StringComparison.OrdinalIgnoreCase))
            {
                context.Response.StatusCode = 404;
                return;
            }

            if (!SignedIn(context.Request))
            {
                context.Response.StatusCode = 401;
                context.Response.AddHeader("WWW-Authenticate", "Basic realm=\"SharePoint\"");
                return;
            }

            var document = XDocument.Load(site);
            _web = document.Root.Element("Web");
            var reply = new XElement("Response");
            try
            {
                foreach (var operation in XElement.Parse(body).Elements())
                {
                    reply.Add(new XElement("Result", Run(operation)));
                }
            }
            catch (Exception ex)
            {
                reply = new XElement("Response", new XAttribute("Error", ex.Message));
            }

            document.Save(site);
            var data = Encoding.UTF8.GetBytes(reply.ToString());
            context.Response.ContentType = "text/xml; charset=utf-8";
            context.Response.OutputStream.Write(data, 0, data.Length);
        }

        private static bool SameUser(string name)
        {
            return string.Equals(name, _user, StringComparison.OrdinalIgnoreCase);
        }

        private static bool SignedIn(HttpListenerRequest request)
        {
            if (_user == null)
            {
                return true;
            }

            var cookie = request.Cookies["FedAuth"];
            if (cookie != null && cookie.Value == SignInCookie)
            {
                return true;
            }

            var header = request.Headers["Authorization"] ?? "";
            if (!header.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
            {
                return false;
            }

            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(header.Substring(6).Trim()));
            var colon = pair.IndexOf(':');
            return colon >= 0 && SameUser(pair.Substring(0, colon)) && pair.Substring(colon + 1) == _password;
        }

        /// <summary>
        /// An object that a path names: its kind ("site", "web", "props", "folders", "lists", "list",
        /// "folder", "files", "file", "item") and, below the web, its server-relative url.
        /// </summary>
        private sealed class Node
        {
            public Node(string kind, string url)
            {
                Kind = kind;
                Url = url;
            }

            public string Kind { get; private set; }

            public string Url { get; private set; }
        }

        private static Node Resolve(string path)
        {
            Node node = null;
            foreach (var segment in path.Split('|'))
            {
                if (node == null && (segment == "site" || segment == "web"))
                {
                    node = new Node(segment, "");
                }
                else if (node == null && segment.StartsWith("catalog:"))
                {
                    node = new Node("list", List(l => (string)l.Attribute("TemplateType") == segment.Substring(8), segment).Attribute("Url").Value);
                }
                else if (node == null && segment.StartsWith("list:"))
                {
                    node = new Node("list", List(l => (string)l.Attribute("Url") == segment.Substring(5), segment).Attribute("Url").Value);
                }
                else if (node == null && segment.StartsWith("folder:"))
                {
                    node = new Node("folder", segment.Substring(7));
                }
                else if (node != null && node.Kind == "web" && (segment == "props" || segment == "folders" || segment == "lists"))
                {
                    node = new Node(segment, "");
                }
                else if (node != null && node.Kind == "list" && segment == "root")
                {
                    node = new Node("folder", node.Url);
                }
                else if (node != null && node.Kind == "folder" && segment == "files")
                {
                    node = new Node("files", node.Url);
                }
                else if (node != null && node.Kind == "files")
                {
                    node = new Node("file", node.Url + "/" + segment);
                }
                else if (node != null && node.Kind == "file" && segment == "item")
                {
                    node = new Node("item", node.Url);
                }
                else
                {
                    throw new InvalidOperationException(string.Format("Unknown object {0}.", path));
                }
            }

            return node;
        }

        private static XElement List(Func<XElement, bool> match, string name)
        {
            var list = _web.Elements("List").FirstOrDefault(match);
            if (list == null)
            {
                throw new InvalidOperationException(string.Format("List {0} does not exist.", name));
            }

            return list;
        }

        private static string FilePath(string url)
        {
            return Path.Combine(_folder, "files", url.Replace('/', Path.DirectorySeparatorChar));
        }

        private static XElement Item(string url)
        {
            var item = _web.Elements("Item").FirstOrDefault(i => (string)i.Attribute("File") == url);
            if (item == null)
            {
                item = new XElement("Item", new XAttribute("File", url));
                _web.Add(item);
            }

            return item;
        }

        private static XElement Field(string name, object value)
        {
            return new XElement("Field", new XAttribute("Name", name), value);
        }

        private static XElement Describe(Node node, string path)
        {
            var fields = new XElement("Object", new XAttribute("Path", path));
            switch (node.Kind)
            {
                case "site":
                    fields.Add(Field("Id", _web.Parent.Attribute("Id").Value), Field("Url", _url.TrimEnd('/')));
                    break;
                case "web":
                    fields.Add(Field("Title", _web.Attribute("Title").Value));
                    break;
                case "props":
                    fields.Add(_web.Element("Properties").Elements("Field"));
                    break;
                case "list":
                    var list = List(l => (string)l.Attribute("Url") == node.Url, node.Url);
                    // EffectiveBasePermissions is one fixed set for every list and every caller in
                    // this stub, unlike SharePoint, which works it out from the signed-in user's
                    // rights on that list.
                    fields.Add(Field("Title", list.Attribute("Title").Value), Field("Url", node.Url), Field("EffectiveBasePermissions", _permissions));
                    break;
                case "folder":
                    fields.Add(Field("Name", node.Url.Split('/').Last()), Field("ServerRelativeUrl", node.Url));
                    break;
                case "file":
                case "item":
                    if (!System.IO.File.Exists(FilePath(node.Url)))
                    {
                        throw new InvalidOperationException(string.Format("File {0} does not exist.", node.Url));
                    }

                    fields.Add(Field(node.Kind == "file" ? "Name" : "FileLeafRef", node.Url.Split('/').Last()), Field("ServerRelativeUrl", node.Url));
                    if (node.Kind == "item")
                    {
                        // An item carries only the fields written to it through Update, unlike
                        // SharePoint, where every list item also has the list's built-in fields
                        // such as Created and Modified.
                        fields.Add(Item(node.Url).Elements("Field"));
                    }

                    break;
                default:
                    throw new InvalidOperationException(string.Format("{0} cannot be loaded.", path));
            }

            return fields;
        }

        private static object Run(XElement operation)
        {
            var path = (string)operation.Attribute("Path");
            var node = Resolve(path);
            switch (operation.Name.LocalName)
            {
                case "Load":
                    return Describe(node, path);

                case "Query":
                    // Root web folders are the first segments of the list urls; a folder's files are
                    // the files under its url.
                    var children = node.Kind == "folders"
                        ? _web.Elements("List").Select(l => l.Attribute("Url").Value.Split('/')[0]).Distinct().Select(u => Describe(new Node("folder", u), "folder:" + u))
                        : node.Kind == "files" && Directory.Exists(FilePath(node.Url))
                            ? Directory.GetFiles(FilePath(node.Url)).Select(f => Describe(new Node("file", node.Url + "/" + Path.GetFileName(f)), "folder:" + node.Url + "|files|" + Path.GetFileName(f)))
                            : Enumerable.Empty<XElement>();
                    return operation.Elements("Where").Aggregate(children, (found, where) =>
                        found.Where(o => o.Elements("Field").Any(f => (string)f.Attribute("Name") == (string)where.Attribute("Property") && f.Value == (string)where.Attribute("Value")))).ToList();

                case "AddList":
                    var url = (string)operation.Attribute("Url");
                    if (_web.Elements("List").Any(l => (string)l.Attribute("Url") == url))
                    {
                        throw new InvalidOperationException(string.Format("A list with the url {0} already exists.", url));
                    }

                    _web.Add(new XElement("List", operation.Attributes().Where(a => a.Name != "Path")));
                    Directory.CreateDirectory(FilePath(url));
                    return null;

                case "AddFile":
                    // Files go only into the root folder of an existing list here, unlike
                    // SharePoint, which also takes files in the folders below a library's root.
                    if (node.Kind != "files" || !_web.Elements("List").Any(l => (string)l.Attribute("Url") == node.Url))
                    {
                        throw new InvalidOperationException(string.Format("Folder {0} does not take files.", node.Url));
                    }

                    var file = FilePath(node.Url + "/" + Path.GetFileName((string)operation.Attribute("Url")));
                    if (System.IO.File.Exists(file) && !(bool)operation.Attribute("Overwrite"))
                    {
                        throw new InvalidOperationException(string.Format("A file with the name {0} already exists.", Path.GetFileName(file)));
                    }

                    Directory.CreateDirectory(Path.GetDirectoryName(file));
                    System.IO.File.WriteAllBytes(file, Convert.FromBase64String(operation.Value));
                    return null;

                case "Update":
                    if (node.Kind == "item")
                    {
                        Describe(node, path);
                    }

                    var target = node.Kind == "props" ? _web.Element("Properties") : node.Kind == "item" ? Item(node.Url) : null;
                    if (target == null)
                    {
                        throw new InvalidOperationException(string.Format("{0} cannot be updated.", path));
                    }

                    foreach (var field in operation.Elements("Field"))
                    {
                        target.Elements("Field").Where(f => (string)f.Attribute("Name") == (string)field.Attribute("Name")).Remove();
                        target.Add(field);
                    }

                    return null;

                case "Delete":
                    Describe(node, path);
                    System.IO.File.Delete(FilePath(node.Url));
                    _web.Elements("Item").Where(i => (string)i.Attribute("File") == node.Url).Remove();
                    return null;

                default:
                    throw new InvalidOperationException(string.Format("Unknown operation {0}.", operation.Name));
            }
        }
    }
}
