// Stand-in of WMI (System.Management) for this project's tests and local runs: Mono's
// System.Management throws NotImplementedException, and there is no WMI here. Only what the
// printer output (013) calls; a query finds no objects, so no print job is ever reported.
using System.Collections;

namespace System.Management
{
    public class ManagementBaseObject
    {
        /// <summary>
        /// No object is ever found, so no property has a value.
        /// </summary>
        public object GetPropertyValue(string propertyName)
        {
            return null;
        }
    }

    public class ManagementObject : ManagementBaseObject
    {
    }

    public class ManagementObjectCollection : IEnumerable, IDisposable
    {
        public IEnumerator GetEnumerator()
        {
            return new ManagementObject[0].GetEnumerator();
        }

        /// <summary>
        /// Disposable as WMI's is; holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }

    public class ManagementObjectSearcher : IDisposable
    {
        public ManagementObjectSearcher(string queryString)
        {
            QueryString = queryString;
        }

        public string QueryString { get; private set; }

        public ManagementObjectCollection Get()
        {
            return new ManagementObjectCollection();
        }

        /// <summary>
        /// Disposable as WMI's is; holds nothing to release.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
