// Stands in for the Realm package (Realm .NET): the base class of stored entities with the members
// the woven entities call, RealmInteger, the attributes and the weaving helpers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;

namespace Realms
{
    /// <summary>Objects are stored as they are, so IsManaged stays false and entities use their own fields.</summary>
    public class RealmObject : INotifyPropertyChanged
    {
        private Dictionary<string, object> _values;

        public event PropertyChangedEventHandler PropertyChanged;

        protected bool IsManaged => false;
        protected Realm Realm => null;

        protected void RaisePropertyChanged(string propertyName) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));

        private T Get<T>(string name) => _values != null && _values.TryGetValue(name, out var v) ? (T)v : default;
        private void Set(string name, object value) => (_values ?? (_values = new Dictionary<string, object>()))[name] = value;

        protected string GetStringValue(string name) => Get<string>(name);
        protected void SetStringValue(string name, string value) => Set(name, value);
        protected void SetStringValueUnique(string name, string value) => Set(name, value);
        protected DateTimeOffset GetDateTimeOffsetValue(string name) => Get<DateTimeOffset>(name);
        protected void SetDateTimeOffsetValue(string name, DateTimeOffset value) => Set(name, value);
        protected bool GetBooleanValue(string name) => Get<bool>(name);
        protected void SetBooleanValue(string name, bool value) => Set(name, value);
        protected RealmInteger<T> GetRealmIntegerValue<T>(string name) where T : struct => Get<RealmInteger<T>>(name);
        protected void SetRealmIntegerValue<T>(string name, RealmInteger<T> value) where T : struct => Set(name, value);
        protected RealmInteger<T>? GetNullableRealmIntegerValue<T>(string name) where T : struct => Get<RealmInteger<T>?>(name);
        protected void SetNullableRealmIntegerValue<T>(string name, RealmInteger<T>? value) where T : struct => Set(name, value);
        protected T GetObjectValue<T>(string name) where T : RealmObject => Get<T>(name);
        protected void SetObjectValue<T>(string name, T value) where T : RealmObject => Set(name, value);
    }

    public struct RealmInteger<T> where T : struct
    {
        private readonly T _value;
        private RealmInteger(T value) { _value = value; }
        public static implicit operator T(RealmInteger<T> integer) => integer._value;
        public static implicit operator RealmInteger<T>(T value) => new RealmInteger<T>(value);
    }

    public static class TypeInfoHelper
    {
        public static TypeInfo GetInfo<T>() => typeof(T).GetTypeInfo();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class PrimaryKeyAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Property)]
    public class IgnoredAttribute : Attribute { }

    public class PreserveAttribute : Attribute
    {
        public bool AllMembers { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public class WovenAttribute : Attribute
    {
        public WovenAttribute(Type helperType) { }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class WovenPropertyAttribute : Attribute { }
}

namespace Realms.Weaving
{
    public interface IRealmObjectHelper
    {
        RealmObject CreateInstance();
        void CopyToRealm(RealmObject instance, bool update, bool skipDefaults);
        bool TryGetPrimaryKeyValue(RealmObject instance, out object value);
    }
}

namespace Realms.Schema
{
    /// <summary>Types named here are found by name when a database file is read.</summary>
    public static class RealmSchema
    {
        private static readonly List<Type> DefaultTypes = new List<Type>();

        public static void AddDefaultTypes(IEnumerable<Type> types)
        {
            lock (DefaultTypes) DefaultTypes.AddRange(types);
        }

        internal static Type Resolve(string name)
        {
            lock (DefaultTypes)
                return Type.GetType(name) ?? DefaultTypes.FirstOrDefault(t => name == $"{t.FullName}, {t.Assembly.GetName().Name}");
        }
    }
}
