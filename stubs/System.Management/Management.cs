// Stand-in for the framework's System.Management (WMI), which throws NotImplementedException
// under Mono. It answers the one query eProtectionCommonFunction.GetSystemUUID makes,
// "select * from Win32_ComputerSystemProduct", from the machine's SMBIOS UUID; with no readable
// UUID the product has no UUID property.
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace System.Management
{
    public class ObjectQuery
    {
        public ObjectQuery(string query)
        {
            QueryString = query;
        }

        public string QueryString { get; private set; }
    }

    public class WqlObjectQuery : ObjectQuery
    {
        public WqlObjectQuery(string query) : base(query) { }
    }

    public class ManagementObject
    {
        private readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

        internal ManagementObject(Dictionary<string, object> properties)
        {
            this.properties = properties;
        }

        public object this[string propertyName]
        {
            get
            {
                object value;
                return properties.TryGetValue(propertyName, out value) ? value : null;
            }
        }
    }

    public class ManagementObjectCollection : IEnumerable
    {
        private readonly List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }
    }

    public class ManagementObjectSearcher
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            List<ManagementObject> found = new List<ManagementObject>();
            if (query.QueryString.Trim().ToLowerInvariant().EndsWith("from win32_computersystemproduct"))
            {
                Dictionary<string, object> product = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
                string uuid = ReadUuid();
                if (uuid != null)
                {
                    product["UUID"] = uuid;
                }
                found.Add(new ManagementObject(product));
            }
            return new ManagementObjectCollection(found);
        }

        /// <summary>The SMBIOS UUID, upper-case as WMI gives it; null when it cannot be read.</summary>
        private static string ReadUuid()
        {
            string path = Environment.GetEnvironmentVariable("PRODUCT_UUID_PATH") ?? "/sys/class/dmi/id/product_uuid";
            try
            {
                string uuid = File.ReadAllText(path).Trim();
                return uuid.Length > 0 ? uuid.ToUpperInvariant() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
