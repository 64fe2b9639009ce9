// Stands in for the Realm package (Realm .NET): a small object database. One store per database
// path, shared by every Realm opened on it and guarded by a lock; Commit saves it to its file as JSON.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Realms.Schema;

namespace Realms
{
    public class RealmConfigurationBase
    {
        public string DatabasePath { get; protected set; }
        public ulong SchemaVersion { get; set; }
    }

    public class RealmConfiguration : RealmConfigurationBase
    {
        /// <summary>A relative path (or none: default.realm) is taken inside the personal folder.</summary>
        public RealmConfiguration(string optionalPath = null)
        {
            var name = string.IsNullOrEmpty(optionalPath) ? "default.realm" : optionalPath;
            DatabasePath = Path.GetFullPath(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), name));
        }

        public Action<Migration, ulong> MigrationCallback { get; set; }
    }

    public class Migration
    {
        internal Migration() { }
    }

    public class Realm
    {
        private static readonly Dictionary<string, Store> OpenStores = new Dictionary<string, Store>();
        private Store _store;

        private Realm(Store store) { _store = store; }

        private Store S => _store ?? throw new ObjectDisposedException(nameof(Realm));

        public static Realm GetInstance(RealmConfigurationBase config = null)
        {
            config = config ?? new RealmConfiguration();
            lock (OpenStores)
            {
                if (!OpenStores.TryGetValue(config.DatabasePath, out var store))
                    OpenStores[config.DatabasePath] = store = new Store(config);
                store.Instances++;
                return new Realm(store);
            }
        }

        public static Task<Realm> GetInstanceAsync(RealmConfigurationBase config = null) => Task.Run(() => GetInstance(config));

        public bool IsInTransaction { get { lock (S) return S.Transaction != null; } }

        public Transaction BeginWrite()
        {
            lock (S)
            {
                if (S.Transaction != null) throw new InvalidOperationException("The database is already in a write transaction.");
                return S.Transaction = new Transaction(S);
            }
        }

        public void Write(Action action)
        {
            using (var transaction = BeginWrite())
            {
                action();
                transaction.Commit();
            }
        }

        /// <summary>The stored objects of T as they are now; a predicate that meets a null value doesn't match.</summary>
        public IQueryable<T> All<T>() where T : RealmObject
        {
            lock (S) return NullSafeQuery.Over(S.Rows(typeof(T)).Cast<T>().ToList());
        }

        public T Find<T>(string primaryKey) where T : RealmObject
        {
            lock (S) return Entity.Handed((T)S.Find(typeof(T), primaryKey));
        }

        /// <summary>Stores obj and the objects it links to; with update an object with the same key takes obj's values.</summary>
        public void Add(RealmObject obj, bool update = false)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            lock (S) { S.CheckWrite(); S.Put(obj, update, false); }
        }

        /// <summary>Removes the stored object with obj's primary key, so a copy will do.</summary>
        public void Remove(RealmObject obj)
        {
            if (obj == null) throw new ArgumentNullException(nameof(obj));
            lock (S) { S.CheckWrite(); S.Delete(obj.GetType(), obj); }
        }

        public void RemoveAll<T>() where T : RealmObject
        {
            lock (S) { S.CheckWrite(); S.Delete(typeof(T), S.Rows(typeof(T)).ToArray()); }
        }

        /// <summary>Closes this instance; the store is dropped (unsaved changes with it) when its last instance closes.</summary>
        public void Dispose()
        {
            lock (OpenStores)
            {
                if (_store != null && --_store.Instances == 0) OpenStores.Remove(_store.Path);
                _store = null;
            }
        }
    }

    /// <summary>Commit saves the store; Dispose without Commit restores the last saved state. Either ends it, after which both do nothing.</summary>
    public class Transaction : IDisposable
    {
        private readonly Store _store;

        internal Transaction(Store store) { _store = store; }

        public void Commit()
        {
            lock (_store)
            {
                if (_store.Transaction != this) return;
                _store.Save();
                _store.Transaction = null;
            }
        }

        public void Dispose()
        {
            lock (_store)
            {
                if (_store.Transaction != this) return;
                _store.Load(_store.Saved);
                _store.Transaction = null;
            }
        }
    }

    internal sealed class Store
    {
        internal readonly string Path;
        internal int Instances;
        internal Transaction Transaction;
        internal string Saved;
        private ulong _version;
        private Dictionary<Type, List<RealmObject>> _tables = new Dictionary<Type, List<RealmObject>>();
        private readonly List<RealmObject> _removed = new List<RealmObject>();

        internal Store(RealmConfigurationBase config)
        {
            Path = config.DatabasePath;
            var exists = File.Exists(Path);
            if (exists) Load(File.ReadAllText(Path));
            var migrate = exists && _version < config.SchemaVersion;
            if (migrate) (config as RealmConfiguration)?.MigrationCallback?.Invoke(new Migration(), _version);
            if (_version < config.SchemaVersion) _version = config.SchemaVersion;
            if (migrate) Save();
            else Saved = Serialize();
        }

        internal List<RealmObject> Rows(Type type) => _tables.TryGetValue(type, out var rows) ? rows : _tables[type] = new List<RealmObject>();

        internal void CheckWrite()
        {
            if (Transaction == null) throw new InvalidOperationException("Cannot modify the database outside of a write transaction.");
        }

        internal RealmObject Find(Type type, object key)
        {
            var pk = Entity.Of(type).Key;
            return pk == null ? null : Rows(type).FirstOrDefault(o => Entity.SameKey(pk.GetValue(o), key));
        }

        internal RealmObject Put(RealmObject obj, bool update, bool link)
        {
            var type = obj.GetType();
            var entity = Entity.Of(type);
            var stored = entity.Key == null ? Rows(type).FirstOrDefault(o => o == obj) : Find(type, entity.Key.GetValue(obj));
            if (stored != null && stored != obj && !update)
            {
                if (link) return stored;
                throw new InvalidOperationException($"A {type.Name} with primary key '{entity.Key.GetValue(obj)}' is already stored.");
            }
            var target = stored ?? obj;
            foreach (var p in entity.Links)
            {
                var linked = (RealmObject)p.GetValue(obj);
                p.SetValue(target, linked == null ? null : Put(linked, update, true));
            }
            if (stored == null) Rows(type).Add(obj);
            else if (stored != obj) foreach (var p in entity.Values) p.SetValue(stored, p.GetValue(obj));
            return target;
        }

        internal void Delete(Type type, params RealmObject[] objects)
        {
            var key = Entity.Of(type).Key;
            foreach (var stored in objects.Select(o => key == null ? o : Find(type, key.GetValue(o))))
                if (Rows(type).Remove(stored)) _removed.Add(stored);
        }

        internal void Save()
        {
            var text = Serialize();
            File.WriteAllText(Path, text);
            Saved = text;
            _removed.Clear();
        }

        private string Serialize()
        {
            var objects = new JObject();
            foreach (var table in _tables.Where(t => t.Value.Count > 0))
            {
                var entity = Entity.Of(table.Key);
                objects[$"{table.Key.FullName}, {table.Key.Assembly.GetName().Name}"] = new JArray(table.Value.Select(entity.ToJson));
            }
            return new JObject { ["SchemaVersion"] = _version, ["Objects"] = objects }.ToString(Formatting.None);
        }

        /// <summary>Replaces the contents with the saved text; objects stored or removed since under a saved key are refilled in place.</summary>
        internal void Load(string text)
        {
            JObject root;
            using (var reader = new JsonTextReader(new StringReader(text)) { DateParseHandling = DateParseHandling.None })
                root = JObject.Load(reader);
            _version = (ulong)root["SchemaVersion"];
            var before = _tables.Values.SelectMany(rows => rows).Concat(_removed).ToLookup(o => (o.GetType(), Entity.Of(o.GetType()).KeyText(o)));
            _removed.Clear();
            _tables = new Dictionary<Type, List<RealmObject>>();
            var links = new List<Action>();
            foreach (var table in ((JObject)root["Objects"]).Properties())
            {
                var type = RealmSchema.Resolve(table.Name);
                if (type == null) continue;
                var entity = Entity.Of(type);
                foreach (JObject row in table.Value)
                {
                    var key = entity.Key == null ? null : row[entity.Key.Name]?.ToObject<string>()?.ToUpperInvariant();
                    var obj = (key == null ? null : before[(type, key)].FirstOrDefault()) ?? (RealmObject)Activator.CreateInstance(type, true);
                    foreach (var p in entity.Values)
                        if (row[p.Name] != null) p.SetValue(obj, row[p.Name].ToObject(p.PropertyType));
                    foreach (var p in entity.Links)
                    {
                        var linkKey = row[p.Name];
                        links.Add(() => p.SetValue(obj, linkKey == null || linkKey.Type == JTokenType.Null ? null : Find(p.PropertyType, linkKey.ToObject<object>())));
                    }
                    Rows(type).Add(obj);
                }
            }
            links.ForEach(set => set());
        }
    }

    /// <summary>The persisted properties of an entity type: public read-write ones not marked [Ignored].</summary>
    internal sealed class Entity
    {
        private static readonly ConcurrentDictionary<Type, Entity> Cache = new ConcurrentDictionary<Type, Entity>();
        internal readonly PropertyInfo Key;
        internal readonly PropertyInfo[] Values, Links, Navigations;

        private Entity(Type type)
        {
            var props = type.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetSetMethod() != null && p.GetIndexParameters().Length == 0 && !p.IsDefined(typeof(IgnoredAttribute), true)).ToArray();
            Key = props.FirstOrDefault(p => p.IsDefined(typeof(PrimaryKeyAttribute), true));
            Links = props.Where(p => typeof(RealmObject).IsAssignableFrom(p.PropertyType)).ToArray();
            Values = props.Except(Links).ToArray();
            Navigations = type.GetProperties(BindingFlags.Public | BindingFlags.Instance).Where(p => p.IsDefined(typeof(IgnoredAttribute), true) && p.GetSetMethod() != null
                && (typeof(RealmObject).IsAssignableFrom(p.PropertyType) || typeof(IEnumerable<RealmObject>).IsAssignableFrom(p.PropertyType))).ToArray();
        }

        /// <summary>
        /// An object as a query hands it out: Realm gives a new accessor each time, so the [Ignored]
        /// links a caller set on an earlier one (e.g. a child's parent) are not on it.
        /// </summary>
        internal static T Handed<T>(T obj)
        {
            if (obj is RealmObject o)
                foreach (var p in Of(o.GetType()).Navigations) p.SetValue(o, null);
            return obj;
        }

        internal static Entity Of(Type type) => Cache.GetOrAdd(type, t => new Entity(t));

        /// <summary>String keys match ignoring case, as the callers compare ids.</summary>
        internal static bool SameKey(object a, object b) => a is string s ? string.Equals(s, b as string, StringComparison.OrdinalIgnoreCase) : Equals(a, b);

        internal string KeyText(RealmObject obj) => Key == null ? null : Convert.ToString(Key.GetValue(obj), CultureInfo.InvariantCulture)?.ToUpperInvariant();

        internal JObject ToJson(RealmObject obj)
        {
            var json = new JObject();
            foreach (var p in Values) json[p.Name] = Token(p.GetValue(obj));
            foreach (var p in Links)
            {
                var linked = p.GetValue(obj);
                json[p.Name] = Token(linked == null ? null : Of(linked.GetType()).Key?.GetValue(linked));
            }
            return json;
        }

        private static JToken Token(object value) => value == null ? JValue.CreateNull() : JToken.FromObject(value);
    }

    /// <summary>LINQ to objects over a snapshot, with every predicate made to answer false where it meets a null.</summary>
    internal sealed class NullSafeQuery : ExpressionVisitor, IQueryProvider
    {
        private readonly IQueryProvider _inner;

        private NullSafeQuery(IQueryProvider inner) { _inner = inner; }

        internal static IQueryable<T> Over<T>(List<T> rows)
        {
            var source = rows.AsQueryable();
            return new Query<T>(new NullSafeQuery(source.Provider), source.Expression);
        }

        public IQueryable CreateQuery(Expression expression) => _inner.CreateQuery(Visit(expression));
        public IQueryable<TElement> CreateQuery<TElement>(Expression expression) => new Query<TElement>(this, expression);
        public object Execute(Expression expression) => _inner.Execute(Visit(expression));
        public TResult Execute<TResult>(Expression expression) => Entity.Handed(_inner.Execute<TResult>(Visit(expression)));

        protected override Expression VisitLambda<T>(Expression<T> node) => node.ReturnType != typeof(bool) ? base.VisitLambda(node)
            : Expression.Lambda<T>(Expression.TryCatch(Visit(node.Body), Expression.Catch(typeof(NullReferenceException), Expression.Constant(false))), node.Parameters);

        private sealed class Query<T> : IOrderedQueryable<T>
        {
            private readonly NullSafeQuery _provider;

            internal Query(NullSafeQuery provider, Expression expression) { _provider = provider; Expression = expression; }

            public Type ElementType => typeof(T);
            public Expression Expression { get; }
            public IQueryProvider Provider => _provider;
            public IEnumerator<T> GetEnumerator() => _provider._inner.CreateQuery<T>(_provider.Visit(Expression)).Select(Entity.Handed).GetEnumerator();
            IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
        }
    }
}
