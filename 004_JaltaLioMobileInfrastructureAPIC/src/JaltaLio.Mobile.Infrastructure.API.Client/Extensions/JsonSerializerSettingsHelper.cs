/*
 * Configures Newtonsoft.Json polymorphic handling for order models. When writing "$type", the
 * binder maps order request subtypes to short names; when reading, it maps the same names to
 * response subtypes. As a result, a CustomerOrderRequestModel is written as SaleOrder and read
 * back as CustomerOrderResponseModel. The resolver chooses which array items, object items and
 * properties use TypeNameHandling.Auto, keyed on OrderResponseModel and OrderRequestModel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using JaltaLio.API.Models.Orders;

namespace JaltaLio.Mobile.Infrastructure.API.Client.Extensions
{
    internal static class JsonSerializerSettingsHelper
    {
        private const string SaleOrderTypeName = "SaleOrder";
        private const string TransferOrderTypeName = "TransferOrder";
        private const string PurchaseOrderTypeName = "PurchaseOrder";

        /// <summary>
        /// One static list is handed by reference to every resolver built here, so changing its
        /// contents would affect resolvers already created.
        /// </summary>
        private static readonly List<Type> TypesToResolve = new List<Type>()
        {
            typeof(OrderResponseModel),
            typeof(OrderRequestModel),
        };

        /// <summary>
        /// Builds new dictionaries on each call, and every name appears on both sides. This keeps
        /// the round trip request type → name → response type complete for all three order kinds.
        /// </summary>
        public static CustomSerializationBinder BuildCustomBinder()
        {
            var fromTypeMapping = new Dictionary<Type, string>
            {
                {typeof(CustomerOrderRequestModel), SaleOrderTypeName},
                {typeof(TransferOrderRequestModel), TransferOrderTypeName},
                {typeof(PurchaseOrderRequestModel), PurchaseOrderTypeName},
            };

            var toTypeMapping = new Dictionary<string, Type>
            {
                {SaleOrderTypeName, typeof(CustomerOrderResponseModel)},
                {TransferOrderTypeName, typeof(TransferOrderResponseModel)},
                {PurchaseOrderTypeName, typeof(PurchaseOrderResponseModel)},
            };

            return new CustomSerializationBinder(fromTypeMapping, toTypeMapping);
        }

        public static CustomContractResolver BuildCustomResolver()
        {
            return new CustomContractResolver(TypesToResolve);
        }
    }


    public class CustomContractResolver : DefaultContractResolver
    {
        private readonly List<Type> _typesToResolve;

        public CustomContractResolver(List<Type> typesToResolve)
        {
            _typesToResolve = typesToResolve;
        }

        /// <summary>
        /// Matches only a generic collection whose type argument is a listed type, e.g.
        /// List&lt;OrderResponseModel&gt;. Its elements get Auto type names, so each one can carry
        /// its concrete subtype. A plain OrderResponseModel[] has no GenericTypeArguments and keeps
        /// the base settings.
        /// </summary>
        protected override JsonArrayContract CreateArrayContract(Type objectType)
        {
            var contract = base.CreateArrayContract(objectType);

            if (objectType.GenericTypeArguments.Any(_typesToResolve.Contains))
                contract.ItemTypeNameHandling = TypeNameHandling.Auto;

            return contract;
        }

        protected override JsonObjectContract CreateObjectContract(Type objectType)
        {
            var contract = base.CreateObjectContract(objectType);

            // Item type-name handling is set to Auto for every object type not in the list, while
            // the two listed base types keep the base resolver's setting.
            if (!_typesToResolve.Contains(objectType))
                contract.ItemTypeNameHandling = TypeNameHandling.Auto;
            return contract;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var prop = base.CreateProperty(member, memberSerialization);
            // DeclaringType is the class that declares the member. Properties declared on a listed
            // base type get Auto, even when read through a subclass, but properties declared only
            // on the subclass do not.
            if (_typesToResolve.Contains(member.DeclaringType))
                prop.TypeNameHandling = TypeNameHandling.Auto;
            return prop;
        }
    }

    public class CustomSerializationBinder : ISerializationBinder
    {
        private readonly Dictionary<Type, string> _fromTypeMapping;
        private readonly Dictionary<string, Type> _toTypeMapping;

        public CustomSerializationBinder(Dictionary<Type, string> fromTypeMapping, Dictionary<string, Type> toTypeMapping)
        {
            _fromTypeMapping = fromTypeMapping;
            _toTypeMapping = toTypeMapping;
        }

        /// <summary>
        /// Looks up by typeName alone and ignores assemblyName; any name outside the three mapped
        /// ones returns null.
        /// </summary>
        public Type BindToType(string assemblyName, string typeName)
        {
            if (_toTypeMapping.ContainsKey(typeName))
            {
                return _toTypeMapping[typeName];
            }

            return null;
        }

        /// <summary>
        /// Both outs are assigned first so every path sets them. assemblyName is always null, and
        /// typeName stays null unless the exact runtime type is mapped, so a subclass of a mapped
        /// request type gets no name.
        /// </summary>
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = null;
            typeName = null;

            if (_fromTypeMapping.ContainsKey(serializedType))
            {
                typeName = _fromTypeMapping[serializedType];
            }
        }
    }
}
