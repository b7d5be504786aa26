// Stand-in for Prism's Prism.Common (Prism.Core 8): parameters read from a "key=value&..." query,
// shared by the dialog and navigation parameters.
using System;
using System.Collections.Generic;

namespace Prism.Common
{
    public abstract class ParametersBase
    {
        readonly Dictionary<string, object> mEntries = new Dictionary<string, object>();

        protected ParametersBase()
        {
        }

        protected ParametersBase(string query)
        {
            foreach (var pair in (query ?? "").TrimStart('?').Split('&'))
            {
                int index = pair.IndexOf('=');
                if (index > 0)
                    mEntries[Uri.UnescapeDataString(pair.Substring(0, index))] = Uri.UnescapeDataString(pair.Substring(index + 1));
            }
        }

        /// <summary>
        /// Null when the key is absent.
        /// </summary>
        public object this[string key] => mEntries.TryGetValue(key, out object value) ? value : null;

        public T GetValue<T>(string key)
        {
            return (T)this[key];
        }
    }
}
