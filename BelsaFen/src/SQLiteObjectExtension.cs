/*
 * Finds, through reflection, the property of an object that carries SQLite's PrimaryKey attribute.
 * PrimaryKeyProperty walks the runtime properties of the object's type and checks each with
 * ContainsCustomAttribute; it returns the first match, or null if none is marked.
 */
using System;
using System.Reflection;
using SQLite;
using System.Linq.Expressions;

namespace BelsaFen
{
	public static class SQLiteObjectExtension
	{
		public static PropertyInfo PrimaryKeyProperty(this object obj)
		{
			var props = obj.GetType().GetRuntimeProperties();

			foreach (var prop in props)
			{
				if(prop.ContainsCustomAttribute(typeof(PrimaryKeyAttribute)))
				{
					return prop;
				}
			}
			return null;
		}
	}

	public static class PropertyInfoExtensions
	{
		public static bool ContainsCustomAttribute(this PropertyInfo propertyInfo, Type attributeType)
		{
			var attributes = propertyInfo.GetCustomAttributes();

			foreach (var attribute in attributes)
			{
				// The type must match exactly, so an attribute that derives from attributeType
				// does not count.
				if(attribute.GetType() == attributeType)
				{
					return true;
				}
			}
			return false;
		}
	}
}
