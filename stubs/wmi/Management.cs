// Stand-in for Windows' WMI service (System.Management), for machines that have none.
// It holds only what Serial.getPortDeviceName calls, with the framework's signatures, and answers
// a query's "like '...'" pattern for real against the PnP device names listed one a line in
// pnp_devices.txt beside the program.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text.RegularExpressions;

namespace System.Management
{
    /// <summary>
    /// A query with no like '...' clause finds nothing in this stub, whereas WMI would return every
    /// instance the query selects.
    /// </summary>
    public class ManagementObjectSearcher : Component
    {
        private string query;

        public ManagementObjectSearcher(string queryString)
        {
            query = queryString;
        }

        public ManagementObjectCollection Get()
        {
            Match like = Regex.Match(query, "like\\s+'([^']*)'", RegexOptions.IgnoreCase);
            // WQL's % stands for any text; the match ignores case, as WQL does.
            string pattern = "^" + Regex.Escape(like.Groups[1].Value).Replace("%", ".*") + "$";
            string file = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "pnp_devices.txt");
            List<ManagementObject> found = new List<ManagementObject>();
            foreach (string name in File.ReadAllLines(file))
            {
                if (like.Success && Regex.IsMatch(name, pattern, RegexOptions.IgnoreCase))
                {
                    found.Add(new ManagementObject(name));
                }
            }
            return new ManagementObjectCollection(found);
        }
    }

    public class ManagementObjectCollection
    {
        private List<ManagementObject> objects;

        internal ManagementObjectCollection(List<ManagementObject> objects)
        {
            this.objects = objects;
        }

        public ManagementObjectEnumerator GetEnumerator()
        {
            return new ManagementObjectEnumerator(objects);
        }

        public class ManagementObjectEnumerator : IDisposable
        {
            private List<ManagementObject> objects;
            private int index = -1;

            internal ManagementObjectEnumerator(List<ManagementObject> objects)
            {
                this.objects = objects;
            }

            public bool MoveNext()
            {
                index++;
                return index < objects.Count;
            }

            public ManagementBaseObject Current
            {
                get { return objects[index]; }
            }

            /// <summary>
            /// Releases nothing in this stub, unlike the framework's enumerator, which frees its
            /// underlying WMI enumeration.
            /// </summary>
            public void Dispose()
            {
            }
        }
    }

    public class ManagementBaseObject : Component
    {
        private PropertyDataCollection properties = new PropertyDataCollection();

        public virtual PropertyDataCollection Properties
        {
            get { return properties; }
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
        internal ManagementObject(string name)
        {
            // Only Name is set here, unlike WMI's objects, which carry every property of their
            // class.
            Properties.Add("Name", name);
        }
    }

    public class PropertyDataCollection
    {
        private Dictionary<string, PropertyData> properties = new Dictionary<string, PropertyData>(StringComparer.OrdinalIgnoreCase);

        internal void Add(string name, object value)
        {
            properties[name] = new PropertyData(value);
        }

        public virtual PropertyData this[string propertyName]
        {
            get { return properties[propertyName]; }
        }
    }

    public class PropertyData
    {
        private object value;

        internal PropertyData(object value)
        {
            this.value = value;
        }

        public object Value
        {
            get { return value; }
        }
    }
}
