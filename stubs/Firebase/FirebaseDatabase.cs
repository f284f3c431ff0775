// Stand-in for the Firebase Realtime Database (Firebase.Database): an in-memory JSON tree, saved to firebase_db.json in the data folder after each write; a fresh one starts from firebase_seed.json.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace Firebase.Database
{
    public class FirebaseDatabase
    {
        static readonly FirebaseDatabase defaultInstance = new FirebaseDatabase();
        readonly object gate = new object();
        Dictionary<string, object> root;
        string file;

        public static FirebaseDatabase DefaultInstance
        {
            get { return defaultInstance; }
        }

        public DatabaseReference GetReference(string path)
        {
            return new DatabaseReference(this, Split(path));
        }

        // There is no connection to open or close.
        public void GoOnline()
        {
        }

        public void GoOffline()
        {
        }

        internal static string[] Split(string path)
        {
            return (path ?? string.Empty).Split(new[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
        }

        internal object Read(string[] path, int limitToLast)
        {
            lock (gate)
            {
                object node = Root();
                foreach (string key in path)
                {
                    Dictionary<string, object> parent = node as Dictionary<string, object>;
                    if (parent == null || !parent.TryGetValue(key, out node))
                    {
                        return null;
                    }
                }
                Dictionary<string, object> children = node as Dictionary<string, object>;
                if (children == null)
                {
                    return node;
                }
                IEnumerable<string> keys = children.Keys.OrderBy(k => k, KeyOrder.Instance);
                if (limitToLast > 0)
                {
                    keys = keys.Skip(Math.Max(0, children.Count - limitToLast));
                }
                return Export(children, keys.ToList());
            }
        }

        // A null value removes the node; parents left empty disappear as in the real service.
        internal void Write(string[] path, object value)
        {
            lock (gate)
            {
                Dictionary<string, object> node = Root();
                if (path.Length == 0)
                {
                    root = value as Dictionary<string, object> ?? new Dictionary<string, object>();
                }
                else
                {
                    List<Dictionary<string, object>> parents = new List<Dictionary<string, object>>();
                    for (int i = 0; i < path.Length - 1; i++)
                    {
                        object child;
                        Dictionary<string, object> next = node.TryGetValue(path[i], out child) ? child as Dictionary<string, object> : null;
                        if (next == null)
                        {
                            next = new Dictionary<string, object>();
                            node[path[i]] = next;
                        }
                        parents.Add(node);
                        node = next;
                    }
                    string last = path[path.Length - 1];
                    if (value == null)
                    {
                        node.Remove(last);
                    }
                    else
                    {
                        node[last] = value;
                    }
                    for (int i = path.Length - 2; i >= 0 && node.Count == 0; i--)
                    {
                        parents[i].Remove(path[i]);
                        node = parents[i];
                    }
                }
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(file)));
                File.WriteAllText(file, JsonConvert.SerializeObject(root, Formatting.Indented));
            }
        }

        Dictionary<string, object> Root()
        {
            string wanted = Path.Combine(Application.persistentDataPath, "firebase_db.json");
            if (root == null || wanted != file)
            {
                file = wanted;
                // A fresh data folder starts from the service's seed, shipped beside the stand-in.
                string from = File.Exists(file) ? file : Path.Combine(AppContext.BaseDirectory, "Firebase", "firebase_seed.json");
                root = (File.Exists(from) ? Import(Parse(File.ReadAllText(from))) : null) as Dictionary<string, object>;
                root = root ?? new Dictionary<string, object>();
            }
            return root;
        }

        internal static JToken Parse(string json)
        {
            using (JsonTextReader reader = new JsonTextReader(new StringReader(json)))
            {
                reader.DateParseHandling = DateParseHandling.None;
                reader.FloatParseHandling = FloatParseHandling.Double;
                return JToken.ReadFrom(reader);
            }
        }

        // Objects and arrays become nodes (an array's keys are "0", "1", ...), empty nodes and nulls vanish,
        // whole numbers are longs and other numbers doubles.
        internal static object Import(JToken token)
        {
            Dictionary<string, object> node = new Dictionary<string, object>();
            if (token.Type == JTokenType.Object)
            {
                foreach (JProperty property in ((JObject)token).Properties())
                {
                    Add(node, property.Name, Import(property.Value));
                }
            }
            else if (token.Type == JTokenType.Array)
            {
                int index = 0;
                foreach (JToken item in (JArray)token)
                {
                    Add(node, (index++).ToString(CultureInfo.InvariantCulture), Import(item));
                }
            }
            else
            {
                switch (token.Type)
                {
                    case JTokenType.Integer:
                        return Convert.ToInt64(((JValue)token).Value, CultureInfo.InvariantCulture);
                    case JTokenType.Float:
                        double number = (double)token;
                        return number == Math.Floor(number) && Math.Abs(number) < 9e18 ? (object)(long)number : number;
                    case JTokenType.Boolean:
                        return (bool)token;
                    case JTokenType.Null:
                    case JTokenType.Undefined:
                        return null;
                    default:
                        return (string)token;
                }
            }
            return node.Count == 0 ? null : node;
        }

        static void Add(Dictionary<string, object> node, string key, object value)
        {
            if (value != null)
            {
                node[key] = value;
            }
        }

        // A copy for a snapshot; a node whose keys are mostly the indexes 0..n reads back as a list.
        static object Export(Dictionary<string, object> node, List<string> keys)
        {
            int max = -1;
            bool isArray = true;
            foreach (string key in keys)
            {
                int index;
                if (!KeyOrder.IsIntegerKey(key, out index) || index < 0)
                {
                    isArray = false;
                    break;
                }
                max = Math.Max(max, index);
            }
            if (isArray && 2 * keys.Count > max + 1)
            {
                List<object> list = new List<object>();
                for (int i = 0; i <= max; i++)
                {
                    object item;
                    list.Add(node.TryGetValue(i.ToString(CultureInfo.InvariantCulture), out item) ? ExportValue(item) : null);
                }
                return list;
            }
            Dictionary<string, object> copy = new Dictionary<string, object>();
            foreach (string key in keys)
            {
                copy[key] = ExportValue(node[key]);
            }
            return copy;
        }

        static object ExportValue(object value)
        {
            Dictionary<string, object> node = value as Dictionary<string, object>;
            return node == null ? value : Export(node, node.Keys.OrderBy(k => k, KeyOrder.Instance).ToList());
        }
    }

    // The service's key order: keys that are 32-bit integers first, by value, then the rest as text.
    class KeyOrder : IComparer<string>
    {
        public static readonly KeyOrder Instance = new KeyOrder();

        public static bool IsIntegerKey(string key, out int value)
        {
            return int.TryParse(key, NumberStyles.AllowLeadingSign, CultureInfo.InvariantCulture, out value)
                && value.ToString(CultureInfo.InvariantCulture) == key;
        }

        public int Compare(string a, string b)
        {
            int x, y;
            bool xInt = IsIntegerKey(a, out x);
            bool yInt = IsIntegerKey(b, out y);
            if (xInt && yInt)
            {
                return x.CompareTo(y);
            }
            if (xInt != yInt)
            {
                return xInt ? -1 : 1;
            }
            return string.CompareOrdinal(a, b);
        }
    }

    public class DataSnapshot
    {
        internal DataSnapshot(object value)
        {
            Value = value;
        }

        public object Value { get; private set; }

        public bool Exists
        {
            get { return Value != null; }
        }
    }

    public class Query
    {
        internal readonly FirebaseDatabase database;
        internal readonly string[] path;
        readonly int limitToLast;

        internal Query(FirebaseDatabase database, string[] path, int limitToLast)
        {
            this.database = database;
            this.path = path;
            this.limitToLast = limitToLast;
        }

        public Query LimitToLast(int limit)
        {
            return new Query(database, path, limit);
        }

        public Task<DataSnapshot> GetValueAsync()
        {
            // The task is already complete when returned and holds the tree as it stands now; the
            // real SDK completes it only after the service answers, and fails it when the security
            // rules deny the read.
            return Task.FromResult(new DataSnapshot(database.Read(path, limitToLast)));
        }
    }

    public class DatabaseReference : Query
    {
        internal DatabaseReference(FirebaseDatabase database, string[] path) : base(database, path, 0)
        {
        }

        public FirebaseDatabase Database
        {
            get { return database; }
        }

        public DatabaseReference Child(string pathString)
        {
            return new DatabaseReference(database, path.Concat(FirebaseDatabase.Split(pathString)).ToArray());
        }

        public Task SetRawJsonValueAsync(string jsonValue)
        {
            // Keys are stored as they stand: one holding '.', '#', '$', '[', ']' or '/' is kept
            // here, where the real service rejects the whole write; no security rules are checked
            // either.
            database.Write(path, FirebaseDatabase.Import(FirebaseDatabase.Parse(jsonValue)));
            return Task.CompletedTask;
        }

        public Task RemoveValueAsync()
        {
            // The removal is done before the call returns and no rule can deny it, unlike the real
            // service, which fails the task on a denied write.
            database.Write(path, null);
            return Task.CompletedTask;
        }
    }
}
