using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	/// <summary>
	/// Typed lists for the designer's field list: each list is the item type of an object, Entity
	/// Framework or XPO data source, numbered by its index here. Properties along a list are picked by
	/// their index among the item type's properties.
	/// </summary>
	public class TypedListProvider {
		readonly DepsAssemblyProvider assemblyProvider;
		readonly ILog log;
		/// <summary>
		/// The index of an item type here is the list id. Every Create call appends a new entry,
		/// even for a type already listed, so ids are never shared.
		/// </summary>
		readonly List<Type> itemTypes = new List<Type>();

		public TypedListProvider(DepsAssemblyProvider assemblyProvider, ILog log) {
			this.assemblyProvider = assemblyProvider;
			this.log = log;
		}

		public Type ResolveType(string typeName) {
			return assemblyProvider.ResolveType(typeName);
		}

		Type ResolveRequiredType(string typeName) {
			return ResolveType(typeName) ?? throw new Exception("Could not resolve type '" + typeName + "'.");
		}

		/// <summary>The item type of a sequence type; other types are their own item type.</summary>
		static Type GetItemType(Type type) {
			if(type.IsArray)
				return type.GetElementType();
			// Without this, string would be taken as a sequence of char.
			if(type == typeof(string))
				return type;
			// The type itself is added because GetInterfaces of IEnumerable<T> does not include
			// it. For example, List<Order> and IEnumerable<Order> both give Order.
			var enumerable = type.GetInterfaces().Concat(new[] { type }).FirstOrDefault(i => i.IsGenericType && i.GetGenericTypeDefinition() == typeof(IEnumerable<>));
			return enumerable?.GetGenericArguments()[0] ?? type;
		}

		static Type GetMemberType(Type type, string memberName) {
			var property = type.GetProperty(memberName);
			if(property != null)
				return property.PropertyType;
			// A member that is not a property is taken as a method, and its return type is used.
			// An overloaded method name throws AmbiguousMatchException.
			return type.GetMethod(memberName)?.ReturnType ?? throw new Exception("'" + type.FullName + "' has no member '" + memberName + "'.");
		}

		int AddList(Type itemType) {
			lock(itemTypes) {
				itemTypes.Add(itemType);
				log.Info($"TypedListProvider: list {itemTypes.Count - 1} of '{itemType.FullName}'");
				return itemTypes.Count - 1;
			}
		}

		public int CreateTypedList(ObjectOptions options) {
			var type = ResolveRequiredType(options.TypeName);
			return AddList(GetItemType(string.IsNullOrEmpty(options.DataMember) ? type : GetMemberType(type, options.DataMember)));
		}

		public int CreateEFTypedList(EFOptions options) {
			var context = ResolveRequiredType(options.ContextTypeName);
			return AddList(GetItemType(GetMemberType(context, options.DataMember)));
		}

		public int CreateXPObjectTypedList(XPObjectOptions options) {
			// The XPO type is the item type as it stands; no sequence is unwrapped.
			return AddList(ResolveRequiredType(options.TypeName));
		}

		public int CreateCommonTypedList(string options) {
			return AddList(GetItemType(ResolveRequiredType(options)));
		}

		public string GetAssemblyQualifiedName(string typeName) {
			// An unresolved name gives null here, whereas the Create methods throw.
			return ResolveType(typeName)?.AssemblyQualifiedName;
		}

		public string GetShortTypeName(string typeName) {
			return ResolveType(typeName)?.Name;
		}

		/// <summary>The list's item type, or the item type of the property the path reaches.</summary>
		Type GetListType(int typeListId, int[] propertyPath, out PropertyDescriptor lastProperty) {
			Type type;
			lock(itemTypes)
				type = itemTypes[typeListId];
			lastProperty = null;
			// A null or empty path gives the list's own item type. Each step indexes properties in
			// TypeDescriptor order, the order GetItemProperties reports. For example, [2, 0] takes
			// the third property, then the first property of its item type.
			foreach(var index in propertyPath ?? new int[0]) {
				lastProperty = TypeDescriptor.GetProperties(type)[index];
				type = GetItemType(lastProperty.PropertyType);
			}
			return type;
		}

		public RemotePropertyData[] GetItemProperties(int typeListId, int[] propertyPath) {
			var type = GetListType(typeListId, propertyPath, out _);
			return TypeDescriptor.GetProperties(type).Cast<PropertyDescriptor>().Select(p => new RemotePropertyData {
				Name = p.Name,
				DisplayName = p.DisplayName,
				TypeName = p.PropertyType.FullName,
				IsList = p.PropertyType != typeof(string) && typeof(IEnumerable).IsAssignableFrom(p.PropertyType),
				IsComplex = !p.PropertyType.IsPrimitive && !p.PropertyType.IsEnum && p.PropertyType != typeof(string) && p.PropertyType != typeof(decimal) && p.PropertyType != typeof(DateTime)
			}).ToArray();
		}

		public string GetListName(int typeListId, int[] propertyPath) {
			var type = GetListType(typeListId, propertyPath, out var lastProperty);
			return lastProperty?.Name ?? type.Name;
		}

		public DesignerTypeInfo GetTypedListTypeInfo(string typeName) {
			return TypeInfoProvider.ToDesignerTypeInfo(ResolveRequiredType(typeName));
		}
	}
}
