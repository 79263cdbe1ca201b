using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using DevExpress.DalratraReports.Design.VSCore.DataContracts;
using DevExpress.DalratraReports.Design.VSCore.TypeInfoDiscovery;

namespace DevExpress.DalratraReports.Design.Tool.Services {
	/// <summary>
	/// Describes project types to the host by reflection. Each type the host learns of gets a TypeId,
	/// the index of the type in this provider's list, for the host's later questions about it.
	/// </summary>
	public class TypeInfoProvider {
		readonly DepsAssemblyProvider assemblyProvider;
		readonly ILog log;
		/// <summary>
		/// The index of a type in this list is its TypeId. Types are only ever appended, never
		/// removed or reordered, so an id stays valid for the provider's life.
		/// </summary>
		readonly List<Type> types = new List<Type>();

		public TypeInfoProvider(DepsAssemblyProvider assemblyProvider, ILog log) {
			this.assemblyProvider = assemblyProvider;
			this.log = log;
		}

		TypeId GetId(Type type) {
			// A missing type, such as the base type of object or of an interface, gives a null id
			// rather than a list entry.
			if(type == null)
				return null;
			// Lookup and add happen under one lock, so two callers cannot register one type under
			// two ids.
			lock(types) {
				int index = types.IndexOf(type);
				if(index < 0) {
					types.Add(type);
					index = types.Count - 1;
				}
				return new TypeId { Id = index };
			}
		}

		Type GetType(TypeId id) {
			// The id must come from this provider; any other index throws
			// ArgumentOutOfRangeException.
			lock(types)
				return types[id.Id];
		}

		Type ResolveType(string typeName) {
			return assemblyProvider.ResolveType(typeName) ?? throw new Exception("Could not resolve type '" + typeName + "'.");
		}

		Tuple<TypeId, string, object, ParameterAttributes>[] GetParameters(MethodBase method) {
			// A parameter with no default and one whose default is null both give null here; only
			// the HasDefault flag in the attributes tells them apart.
			return method.GetParameters().Select(p => Tuple.Create(GetId(p.ParameterType), p.Name, p.HasDefaultValue ? p.DefaultValue : null, p.Attributes)).ToArray();
		}

		static AttributeInfo[] GetAttributes(MemberInfo member) {
			return member.GetCustomAttributesData().Select(a => new AttributeInfo {
				AttributeTypeName = a.AttributeType.FullName,
				Arguments = a.ConstructorArguments.Select(x => x.Value is Type type ? type.FullName : x.Value is System.Collections.IEnumerable && !(x.Value is string) ? x.ToString() : x.Value).ToArray()
			}).ToArray();
		}

		public TypeId GetTypeId(string typeName) {
			return GetId(ResolveType(typeName));
		}

		public string GetAssemblyQualifiedName_(TypeId id) {
			return GetType(id).AssemblyQualifiedName;
		}

		public CoreType GetCoreType(TypeId id) {
			var type = GetType(id);
			// Guid, TimeSpan and DateTimeOffset all have TypeCode.Object, so they are matched
			// before the cast.
			if(type == typeof(Guid))
				return CoreType.Guid;
			if(type == typeof(TimeSpan))
				return CoreType.TimeSpan;
			if(type == typeof(DateTimeOffset))
				return CoreType.DateTimeOffset;
			// The cast relies on CoreType sharing TypeCode's numbers. An enum gives the code of
			// its underlying type, for example Int32.
			return (CoreType)Type.GetTypeCode(type);
		}

		public TypeId GetGenericTypeDefinition(TypeId id) {
			var type = GetType(id);
			return type.IsGenericType ? GetId(type.GetGenericTypeDefinition()) : null;
		}

		public TypeId GetBaseType(TypeId id) {
			return GetId(GetType(id).BaseType);
		}

		public TypeId[] GetGenericArguments(TypeId id) {
			return GetType(id).GetGenericArguments().Select(GetId).ToArray();
		}

		public string GetTypeName(TypeId id) {
			var type = GetType(id);
			// FullName is null for a generic type parameter, so the short name stands in.
			return type.FullName ?? type.Name;
		}

		public TypeAttributes GetTypeAttributes(TypeId id) {
			return GetType(id).Attributes;
		}

		public Tuple<MethodAttributes, CallingConventions, Tuple<TypeId, string, object, ParameterAttributes>[]>[] GetCtors(TypeId id) {
			return GetType(id).GetConstructors().Select(c => Tuple.Create(c.Attributes, c.CallingConvention, GetParameters(c))).ToArray();
		}

		public Tuple<string, MethodAttributes, TypeId, Tuple<TypeId, string, object, ParameterAttributes>[]>[] GetMethods(TypeId id) {
			// These flags return inherited public instance methods and property accessors such as
			// get_Name. Public static methods of base types are left out without FlattenHierarchy.
			return GetType(id).GetMethods(BindingFlags.Public | BindingFlags.Instance | BindingFlags.Static)
				.Select(m => Tuple.Create(m.Name, m.Attributes, GetId(m.ReturnType), GetParameters(m))).ToArray();
		}

		/// <summary>The int is 1 for a readable property, plus 2 for a writable one.</summary>
		public Tuple<string, PropertyAttributes, TypeId, int, AttributeInfo[]>[] GetProperties(TypeId id) {
			return GetType(id).GetProperties(BindingFlags.Public | BindingFlags.Instance)
				.Select(p => Tuple.Create(p.Name, p.Attributes, GetId(p.PropertyType), (p.CanRead ? 1 : 0) | (p.CanWrite ? 2 : 0), GetAttributes(p))).ToArray();
		}

		public TypeId[] GetInterfaces(TypeId id) {
			return GetType(id).GetInterfaces().Select(GetId).ToArray();
		}

		/// <summary>The element type and rank of an array type; null for other types.</summary>
		public Tuple<TypeId, int> GetArrayTypeDefinition(TypeId arrayTypeId) {
			var type = GetType(arrayTypeId);
			// For example, int[,] gives the id of int and the rank 2.
			return type.IsArray ? Tuple.Create(GetId(type.GetElementType()), type.GetArrayRank()) : null;
		}

		public DesignerTypeInfo GetTypeInfo(string typeName) {
			return ToDesignerTypeInfo(ResolveType(typeName));
		}

		internal static DesignerTypeInfo ToDesignerTypeInfo(Type type) {
			return new DesignerTypeInfo {
				AssemblyInfo = new DesignerAssemblyInfo { AssemblyFullName = type.Assembly.FullName, Name = type.Assembly.GetName().Name, Version = type.Assembly.GetName().Version.ToString() },
				FullName = type.FullName,
				Name = type.Name,
				Namespace = type.Namespace,
				DeclaringTypeFullName = type.DeclaringType?.FullName,
				IsAbstract = type.IsAbstract,
				IsEnum = type.IsEnum,
				IsGenericTypeDefinition = type.IsGenericTypeDefinition,
				IsInterface = type.IsInterface,
				IsNested = type.IsNested,
				IsSealed = type.IsSealed,
				IsVisible = type.IsVisible
			};
		}

		/// <summary>Writes what reflection sees of the type to '&lt;logDir&gt;/&lt;typeName&gt;.txt'.</summary>
		public void CollectDebugTypeInfo(string typeName, string logDir) {
			var type = ResolveType(typeName);
			var lines = new List<string> { type.AssemblyQualifiedName, "Base: " + type.BaseType?.FullName };
			lines.AddRange(type.GetInterfaces().Select(i => "Interface: " + i.FullName));
			lines.AddRange(type.GetProperties().Select(p => "Property: " + p.PropertyType.FullName + " " + p.Name));
			lines.AddRange(type.GetMethods().Select(m => "Method: " + m));
			Directory.CreateDirectory(logDir);
			var path = Path.Combine(logDir, typeName + ".txt");
			// An existing file of that name is overwritten; CreateDirectory does nothing when the
			// folder exists.
			File.WriteAllLines(path, lines);
			log.Info("CollectDebugTypeInfo: '" + path + "'");
		}

		public List<Tuple<int, string>> GetEnumValues(TypeId id) {
			var type = GetType(id);
			// A long or ulong value outside the Int32 range throws OverflowException. An enum
			// value with several names appears once per name, each time under the same one name.
			return Enum.GetValues(type).Cast<object>().Select(v => Tuple.Create(Convert.ToInt32(v), Enum.GetName(type, v))).ToList();
		}
	}
}
