// Small working replacement for the cloud data store's client. The store is shared by all callers,
// safe for thread-pool continuations, and kept in the JSON file named by PARSE_DATA (default
// parse-data.json): one array of objects per class; dates are {"__type": "Date", "iso": "..."}.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Parse
{
    static class ParseStore
    {
        static readonly object gate = new object();
        static Dictionary<string, List<Dictionary<string, object>>> classes;
        static string loadedFrom;
        static string FilePath => Environment.GetEnvironmentVariable("PARSE_DATA") ?? "parse-data.json";

        static void EnsureLoaded()
        {
            if (classes != null && loadedFrom == FilePath) return;
            var read = new Dictionary<string, List<Dictionary<string, object>>>();
            if (File.Exists(FilePath))
                foreach (var cls in JsonNode.Parse(File.ReadAllText(FilePath)).AsObject())
                    read[cls.Key] = cls.Value.AsArray().Select(o => o.AsObject().ToDictionary(p => p.Key, p => FromJson(p.Value))).ToList();
            foreach (var row in read.Values.SelectMany(rows => rows)) row.TryAdd("objectId", NewId());
            classes = read;
            loadedFrom = FilePath;
        }

        static object FromJson(JsonNode node)
        {
            if (node is JsonObject o && (string)o["__type"] == "Date")
                return DateTime.Parse((string)o["iso"], CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind).ToLocalTime();
            var v = node?.AsValue();
            if (v == null) return null;
            if (v.TryGetValue(out long l)) return l;
            if (v.TryGetValue(out double d)) return d;
            if (v.TryGetValue(out bool b)) return b;
            return v.GetValue<string>();
        }

        static JsonNode ToJson(object value) => value switch
        {
            DateTime d => new JsonObject { ["__type"] = "Date", ["iso"] = d.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) },
            null => null,
            string str => JsonValue.Create(str),
            bool b => JsonValue.Create(b),
            double or float => JsonValue.Create(Convert.ToDouble(value, CultureInfo.InvariantCulture)),
            _ => JsonValue.Create(Convert.ToInt64(value, CultureInfo.InvariantCulture))
        };

        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 10);

        internal static List<Dictionary<string, object>> All(string className)
        {
            lock (gate)
            {
                EnsureLoaded();
                return classes.TryGetValue(className, out var rows) ? rows.Select(r => new Dictionary<string, object>(r)).ToList() : new List<Dictionary<string, object>>();
            }
        }

        internal static string Save(string className, string objectId, Dictionary<string, object> values)
        {
            lock (gate)
            {
                EnsureLoaded();
                if (!classes.TryGetValue(className, out var rows)) classes[className] = rows = new List<Dictionary<string, object>>();
                var row = new Dictionary<string, object>(values);
                row["objectId"] = objectId ??= NewId();
                int at = rows.FindIndex(r => (string)r["objectId"] == objectId);
                if (at >= 0) rows[at] = row; else rows.Add(row);
                var json = new JsonObject();
                foreach (var cls in classes)
                    json[cls.Key] = new JsonArray(cls.Value.Select(r => (JsonNode)new JsonObject(r.Select(p => KeyValuePair.Create(p.Key, ToJson(p.Value))))).ToArray());
                File.WriteAllText(loadedFrom, json.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
                return objectId;
            }
        }
    }

    public class ParseObject
    {
        readonly Dictionary<string, object> values;
        public string ClassName { get; }
        public string ObjectId { get; private set; }

        public ParseObject(string className) : this(className, new Dictionary<string, object>()) { }
        internal ParseObject(string className, Dictionary<string, object> stored)
        {
            ClassName = className;
            ObjectId = stored.TryGetValue("objectId", out var id) ? (string)id : null;
            stored.Remove("objectId");
            values = stored;
        }

        public object this[string key]
        {
            get { lock (values) return values[key]; }
            set { lock (values) values[key] = value; }
        }

        /// <summary>The stored value converted to T; a key never set gives default(T).</summary>
        public T Get<T>(string key)
        {
            object v;
            // A missing key and a stored null both return default(T) here, while the Parse SDK's
            // Get throws KeyNotFoundException for a missing key.
            lock (values) if (!values.TryGetValue(key, out v) || v == null) return default;
            if (v is T t) return t;
            return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        internal object Value(string key) { lock (values) return values.TryGetValue(key, out var v) ? v : null; }

        public Task SaveAsync()
        {
            // Written before it returns, so saves of one object land in the order they were made.
            try { lock (values) ObjectId = ParseStore.Save(ClassName, ObjectId, values); return Task.CompletedTask; }
            catch (Exception e) { return Task.FromException(e); }
        }

        public static ParseQuery<ParseObject> GetQuery(string className) => new ParseQuery<ParseObject>(className);
    }

    public class ParseQuery<T> where T : ParseObject
    {
        readonly string className;
        readonly List<Func<ParseObject, bool>> filters = new List<Func<ParseObject, bool>>();
        string orderKey;
        int limit = 100;

        internal ParseQuery(string className) { this.className = className; }

        static int Compare(object a, object b)
        {
            if (a is DateTime da && b is DateTime db) return da.CompareTo(db);
            if (a is string || b is string) return string.CompareOrdinal(Convert.ToString(a, CultureInfo.InvariantCulture), Convert.ToString(b, CultureInfo.InvariantCulture));
            return Convert.ToDouble(a, CultureInfo.InvariantCulture).CompareTo(Convert.ToDouble(b, CultureInfo.InvariantCulture));
        }

        public ParseQuery<T> WhereEqualTo(string key, object value)
        {
            filters.Add(o => o.Value(key) is object v && value != null && Compare(v, value) == 0);
            return this;
        }

        public ParseQuery<T> WhereGreaterThan(string key, object value)
        {
            filters.Add(o => o.Value(key) is object v && Compare(v, value) > 0);
            return this;
        }

        public ParseQuery<T> OrderByDescending(string key) { orderKey = key; return this; }
        public ParseQuery<T> Limit(int count) { limit = count; return this; }

        /// <summary>Copies of the matching saved objects.</summary>
        public Task<IEnumerable<T>> FindAsync() => Task.Run(() =>
        {
            var found = ParseStore.All(className).Select(r => new ParseObject(className, r)).Where(o => filters.All(f => f(o)));
            if (orderKey != null)
                found = found.OrderByDescending(o => o.Value(orderKey), Comparer<object>.Create((a, b) =>
                    a == null ? (b == null ? 0 : -1) : b == null ? 1 : Compare(a, b)));
            return found.Take(limit).Cast<T>().ToList().AsEnumerable();
        });
    }
}
