// Stand-in for the framework's System.Management (WMI), which throws NotImplementedException
// under Mono. It answers the one query eProtectionCommonFunction.GetSystemUUID makes,
// "select * from Win32_ComputerSystemProduct", from the machine's SMBIOS UUID
// ($PRODUCT_UUID_PATH, else /sys/class/dmi/id/product_uuid); with none readable the product
// has no UUID.
using System.Collections;
using System.IO;

namespace System.Management
{
    public class ObjectQuery
    {
        internal readonly string QueryString;

        public ObjectQuery(string query)
        {
            QueryString = query;
        }
    }

    public class WqlObjectQuery : ObjectQuery
    {
        public WqlObjectQuery(string query) : base(query) { }
    }

    public class ManagementObject
    {
        private readonly string uuid;

        internal ManagementObject(string uuid)
        {
            this.uuid = uuid;
        }

        public object this[string propertyName]
        {
            get { return string.Equals(propertyName, "UUID", StringComparison.OrdinalIgnoreCase) ? uuid : null; }
        }
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        private readonly ArrayList objects = new ArrayList();

        internal ManagementObjectCollection(ObjectQuery query)
        {
            if (query.QueryString.Trim().ToLowerInvariant().EndsWith("from win32_computersystemproduct"))
            {
                objects.Add(new ManagementObject(ReadUuid()));
            }
        }

        public IEnumerator GetEnumerator()
        {
            return objects.GetEnumerator();
        }

        public void Dispose() { }

        /// <summary>The SMBIOS UUID, upper-case as WMI gives it; null when it cannot be read.</summary>
        private static string ReadUuid()
        {
            try
            {
                string uuid = File.ReadAllText(Environment.GetEnvironmentVariable("PRODUCT_UUID_PATH") ?? "/sys/class/dmi/id/product_uuid").Trim();
                return uuid.Length > 0 ? uuid.ToUpperInvariant() : null;
            }
            catch (Exception)
            {
                return null;
            }
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        private readonly ObjectQuery query;

        public ManagementObjectSearcher(ObjectQuery query)
        {
            this.query = query;
        }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection(query);
        }

        public void Dispose() { }
    }
}
