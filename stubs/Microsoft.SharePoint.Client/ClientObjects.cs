// Stand-in for the client objects of the SharePoint 2010 client object model
// (Microsoft.SharePoint.Client), which no registry serves. Each object is named by a path that the
// stand-in site collection (stubs/SharePointSite) resolves, such as "catalog:121|root|files|a.wsp".
// Only the members that the project calls are here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Xml.Linq;

namespace Microsoft.SharePoint.Client
{
    public class ClientObject
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<string, string> _changes = new Dictionary<string, string>();
        private bool _loaded;

        internal ClientObject(ClientContext context, string path)
        {
            Context = context;
            Path = path;
        }

        internal ClientContext Context { get; private set; }

        internal string Path { get; private set; }

        internal void Fill(XElement data)
        {
            foreach (var field in data.Elements("Field"))
            {
                _values[(string)field.Attribute("Name")] = field.Value;
            }

            _loaded = true;
        }

        /// <summary>
        /// A field of a loaded object; null when the site sent no such field.
        /// </summary>
        internal string GetValue(string name)
        {
            if (!_loaded && !_values.ContainsKey(name))
            {
                throw new InvalidOperationException(string.Format("The property or field {0} has not been initialized.", name));
            }

            string value;
            return _values.TryGetValue(name, out value) ? value : null;
        }

        internal void SetValue(string name, object value)
        {
            _values[name] = _changes[name] = Convert.ToString(value);
        }

        /// <summary>
        /// Queues the fields set since the last update.
        /// </summary>
        internal void QueueUpdate()
        {
            Context.Enqueue(new XElement("Update", new XAttribute("Path", Path),
                _changes.Select(c => new XElement("Field", new XAttribute("Name", c.Key), c.Value))), null);
            _changes.Clear();
        }
    }

    public class ClientObjectCollection<T> : ClientObject, IQueryable<T> where T : ClientObject
    {
        private readonly Func<ClientContext, string, T> _create;

        internal ClientObjectCollection(ClientContext context, string path, Func<ClientContext, string, T> create)
            : base(context, path)
        {
            _create = create;
        }

        internal T Create(XElement data)
        {
            var item = _create(Context, (string)data.Attribute("Path"));
            item.Fill(data);
            return item;
        }

        public Expression Expression
        {
            get { return Expression.Constant(this); }
        }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return new ClientQuery<T>(this, Expression); }
        }

        public IEnumerator<T> GetEnumerator()
        {
            throw new NotSupportedException("Load the collection with ClientContext.LoadQuery.");
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    /// <summary>
    /// A filtered collection; ClientContext.LoadQuery sends its filters to the site.
    /// </summary>
    internal sealed class ClientQuery<T> : IQueryable<T>, IQueryProvider where T : ClientObject
    {
        public ClientQuery(ClientObjectCollection<T> collection, Expression expression)
        {
            Collection = collection;
            Expression = expression;
        }

        public ClientObjectCollection<T> Collection { get; private set; }

        public Expression Expression { get; private set; }

        public Type ElementType
        {
            get { return typeof(T); }
        }

        public IQueryProvider Provider
        {
            get { return this; }
        }

        public IQueryable<TElement> CreateQuery<TElement>(Expression expression)
        {
            return (IQueryable<TElement>)CreateQuery(expression);
        }

        public IQueryable CreateQuery(Expression expression)
        {
            return new ClientQuery<T>(Collection, expression);
        }

        public TResult Execute<TResult>(Expression expression)
        {
            throw new NotSupportedException("Load the query with ClientContext.LoadQuery.");
        }

        public object Execute(Expression expression)
        {
            return Execute<object>(expression);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return Collection.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class Site : ClientObject
    {
        internal Site(ClientContext context)
            : base(context, "site")
        {
            RootWeb = new Web(context);
        }

        public Guid Id
        {
            get { return new Guid(GetValue("Id")); }
        }

        public string Url
        {
            get { return GetValue("Url"); }
        }

        public Web RootWeb { get; private set; }

        public List GetCatalog(int typeCatalog)
        {
            return new List(Context, "catalog:" + typeCatalog);
        }
    }

    public class Web : ClientObject
    {
        internal Web(ClientContext context)
            : base(context, "web")
        {
            AllProperties = new PropertyValues(context, Path + "|props");
        }

        public string Title
        {
            get { return GetValue("Title"); }
        }

        public FolderCollection Folders
        {
            get { return new FolderCollection(Context, Path + "|folders"); }
        }

        public ListCollection Lists
        {
            get { return new ListCollection(Context, Path + "|lists"); }
        }

        public PropertyValues AllProperties { get; private set; }

        public void Update()
        {
            AllProperties.QueueUpdate();
        }
    }

    public class PropertyValues : ClientObject
    {
        internal PropertyValues(ClientContext context, string path)
            : base(context, path)
        {
        }

        public object this[string fieldName]
        {
            get { return GetValue(fieldName); }
            set { SetValue(fieldName, value); }
        }
    }

    public enum QuickLaunchOptions
    {
        Off,
        On,
        DefaultValue
    }

    public class ListCreationInformation
    {
        public string Title { get; set; }

        public string Url { get; set; }

        public Guid TemplateFeatureId { get; set; }

        public int TemplateType { get; set; }

        public int DocumentTemplateType { get; set; }

        public QuickLaunchOptions QuickLaunchOption { get; set; }
    }

    public class ListCollection : ClientObject
    {
        internal ListCollection(ClientContext context, string path)
            : base(context, path)
        {
        }

        public List Add(ListCreationInformation parameters)
        {
            Context.Enqueue(new XElement("AddList", new XAttribute("Path", Path),
                new XAttribute("Title", parameters.Title ?? ""),
                new XAttribute("Url", parameters.Url),
                new XAttribute("TemplateFeatureId", parameters.TemplateFeatureId),
                new XAttribute("TemplateType", parameters.TemplateType),
                new XAttribute("DocumentTemplateType", parameters.DocumentTemplateType),
                new XAttribute("QuickLaunchOption", parameters.QuickLaunchOption)), null);
            return new List(Context, "list:" + parameters.Url);
        }
    }

    public enum PermissionKind
    {
        AddListItems,
        ApproveItems
    }

    public class BasePermissions
    {
        private readonly string[] _kinds;

        internal BasePermissions(string kinds)
        {
            _kinds = (kinds ?? "").Split(',');
        }

        public bool Has(PermissionKind perm)
        {
            return _kinds.Contains(perm.ToString());
        }
    }

    public class List : ClientObject
    {
        internal List(ClientContext context, string path)
            : base(context, path)
        {
            RootFolder = new Folder(context, path + "|root");
        }

        public Folder RootFolder { get; private set; }

        public BasePermissions EffectiveBasePermissions
        {
            get { return new BasePermissions(GetValue("EffectiveBasePermissions")); }
        }
    }

    public class Folder : ClientObject
    {
        internal Folder(ClientContext context, string path)
            : base(context, path)
        {
        }

        public string Name
        {
            get { return GetValue("Name"); }
        }

        public FileCollection Files
        {
            get { return new FileCollection(Context, Path + "|files"); }
        }
    }

    public class FolderCollection : ClientObjectCollection<Folder>
    {
        internal FolderCollection(ClientContext context, string path)
            : base(context, path, (c, p) => new Folder(c, p))
        {
        }
    }

    public class FileCreationInformation
    {
        public string Url { get; set; }

        public byte[] Content { get; set; }

        public bool Overwrite { get; set; }
    }

    public class FileCollection : ClientObjectCollection<File>
    {
        internal FileCollection(ClientContext context, string path)
            : base(context, path, (c, p) => new File(c, p))
        {
        }

        public File Add(FileCreationInformation parameters)
        {
            Context.Enqueue(new XElement("AddFile", new XAttribute("Path", Path), new XAttribute("Url", parameters.Url),
                new XAttribute("Overwrite", parameters.Overwrite), Convert.ToBase64String(parameters.Content ?? new byte[0])), null);
            return new File(Context, Path + "|" + parameters.Url);
        }
    }

    public class File : ClientObject
    {
        internal File(ClientContext context, string path)
            : base(context, path)
        {
            ListItemAllFields = new ListItem(context, path + "|item");
        }

        public string Name
        {
            get { return GetValue("Name"); }
        }

        public ListItem ListItemAllFields { get; private set; }

        public void DeleteObject()
        {
            Context.Enqueue(new XElement("Delete", new XAttribute("Path", Path)), null);
        }
    }

    public class ListItem : ClientObject
    {
        internal ListItem(ClientContext context, string path)
            : base(context, path)
        {
        }

        public object this[string fieldName]
        {
            get { return GetValue(fieldName); }
            set { SetValue(fieldName, value); }
        }

        public void Update()
        {
            QueueUpdate();
        }
    }
}
