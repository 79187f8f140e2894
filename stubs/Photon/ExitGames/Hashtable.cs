// Stand-in for Photon's Hashtable (ExitGames.Client.Photon): a dictionary whose indexer gives null for a missing key.
using System.Collections.Generic;
using System.Linq;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get
            {
                object value;
                return key != null && TryGetValue(key, out value) ? value : null;
            }
            set
            {
                base[key] = value;
            }
        }

        public override string ToString()
        {
            return "{" + string.Join(", ", this.Select(kv => kv.Key + "=" + (kv.Value ?? "null"))) + "}";
        }
    }
}
