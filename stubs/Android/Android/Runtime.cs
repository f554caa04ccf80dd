// Stands in for Android.Runtime.ResourceIdManager: the table of the app's resource ids (Resource.designer.cs).
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace Android.Runtime
{
	public static class ResourceIdManager
	{
		static readonly Dictionary<int, string> names = new Dictionary<int, string>();

		/// <summary>Reads the resource ids of the calling app into the table.</summary>
		[MethodImpl(MethodImplOptions.NoInlining)]
		public static void UpdateIdValues() => Load(Assembly.GetCallingAssembly());

		/// <summary>Adds each int constant of the app's Resource.X classes as "X/name" (for example "drawable/logo_image").</summary>
		internal static void Load(Assembly app)
		{
			foreach (var type in app.GetTypes())
			{
				if (type.DeclaringType == null || type.DeclaringType.Name != "Resource")
					continue;
				foreach (var field in type.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if (field.IsLiteral && field.FieldType == typeof(int))
						names[(int)field.GetRawConstantValue()] = type.Name.ToLowerInvariant() + "/" + field.Name;
				}
			}
		}

		internal static string NameOf(int id) => names.TryGetValue(id, out var name) ? name : "0x" + id.ToString("x8");
	}
}
