// Replacement for the framework library Briraria.Delo.Model (not served by any registry): the
// metadata an application gives the web service: which properties of an entity type it shows
// (primitive values and navigation to related entities) and which service operations it offers.
// An application derives its own registrator and registers it at start (MetaDataRegistrators).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Briraria.Delo.Common;

namespace Briraria.Delo.Model
{
    public class MetadataRegistrator
    {
        /// <summary>Navigation properties: a settable property holding an entity, and the child
        /// lists of the entity.</summary>
        public virtual IEnumerable<PropertyInfo> RelationProperties(Type entityType)
        {
            var meta = EntityMetadata.Of(entityType);
            var lists = new HashSet<string>(meta.ListSlots.Keys.Select(i => meta.Names[i]), StringComparer.OrdinalIgnoreCase);
            return entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0)
                .Where(p => lists.Contains(p.Name) || (typeof(EntityBase).IsAssignableFrom(p.PropertyType) && p.GetSetMethod() != null));
        }

        /// <summary>Primitive properties: the settable properties of the entity's stored fields
        /// whose type is a plain value.</summary>
        public virtual IEnumerable<PropertyInfo> PrimitiveProperties(Type entityType)
        {
            var meta = EntityMetadata.Of(entityType);
            var stored = new HashSet<string>(meta.ValueSlots.Select(i => meta.Names[i]), StringComparer.OrdinalIgnoreCase);
            return entityType.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.GetIndexParameters().Length == 0 && p.GetSetMethod() != null)
                .Where(p => stored.Contains(p.Name) && IsPrimitive(p.PropertyType));
        }

        /// <summary>The web-service operations of the application; none by default.</summary>
        public virtual IEnumerable<ServiceOperationStub> GetServiceOperations() => Enumerable.Empty<ServiceOperationStub>();

        private static bool IsPrimitive(Type type)
        {
            var t = Nullable.GetUnderlyingType(type) ?? type;
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || t == typeof(decimal) || t == typeof(DateTime)
                || t == typeof(Guid) || t == typeof(byte[]);
        }
    }

    /// <summary>The registrators the applications registered; the service asks them for the
    /// properties of a type and for its operations.</summary>
    public static class MetaDataRegistrators
    {
        private static readonly List<MetadataRegistrator> _registrators = new();

        public static IReadOnlyList<MetadataRegistrator> Registrators
        {
            get
            {
                lock (_registrators)
                    return _registrators.ToArray();
            }
        }

        /// <summary>Registers a registrator; a second one of the same class replaces the first,
        /// so a repeated start does not list the operations twice.</summary>
        public static void AddMetadataRegistrator(MetadataRegistrator registrator)
        {
            if (registrator == null)
                throw new ArgumentNullException(nameof(registrator));
            lock (_registrators)
            {
                _registrators.RemoveAll(r => r.GetType() == registrator.GetType());
                _registrators.Add(registrator);
            }
        }
    }

    /// <summary>A property that the entity class has not: a value kept by name in the entity
    /// (an extra attribute column), read and written through the entity's indexer.</summary>
    public class CustomPropertyInfo : PropertyInfo
    {
        private readonly Type _type;

        public CustomPropertyInfo(string name, Type type)
        {
            Name = name ?? throw new ArgumentNullException(nameof(name));
            _type = type ?? typeof(string);
        }

        /// <summary>A property of an extra attribute typed by its AR_TYPE: text, flag, date,
        /// datetime, decimal or a whole number; any other is text.</summary>
        public CustomPropertyInfo(string name, string arType)
            : this(name, TypeOfArType(arType))
        {
        }

        public static Type TypeOfArType(string arType)
        {
            switch ((arType ?? string.Empty).ToLowerInvariant())
            {
                case "flag": return typeof(int?);
                case "date":
                case "datetime": return typeof(DateTime?);
                case "decimal": return typeof(decimal?);
                case "int":
                case "integer":
                case "number": return typeof(long?);
                default: return typeof(string);
            }
        }

        public override string Name { get; }
        public override Type PropertyType => _type;
        public override Type DeclaringType => typeof(EntityBase);
        public override Type ReflectedType => typeof(EntityBase);
        public override PropertyAttributes Attributes => PropertyAttributes.None;
        public override bool CanRead => true;
        public override bool CanWrite => true;

        public override object GetValue(object obj, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) =>
            ((EntityBase)obj)[Name];

        public override void SetValue(object obj, object value, BindingFlags invokeAttr, Binder binder, object[] index, CultureInfo culture) =>
            ((EntityBase)obj).SetVal(Name, value == null ? null : EntityMetadata.ConvertTo(value, _type));

        public override MethodInfo[] GetAccessors(bool nonPublic) => Array.Empty<MethodInfo>();
        public override MethodInfo GetGetMethod(bool nonPublic) => null;
        public override MethodInfo GetSetMethod(bool nonPublic) => null;
        public override ParameterInfo[] GetIndexParameters() => Array.Empty<ParameterInfo>();
        public override object[] GetCustomAttributes(bool inherit) => Array.Empty<object>();
        public override object[] GetCustomAttributes(Type attributeType, bool inherit) => Array.Empty<object>();
        public override bool IsDefined(Type attributeType, bool inherit) => false;

        public override bool Equals(object obj) => obj is CustomPropertyInfo c && c.Name == Name && c._type == _type;
        public override int GetHashCode() => Name.GetHashCode();
        public override string ToString() => $"{_type.Name} {Name}";
    }
}
