/*
 * Extension that uses reflection to read the DescriptionAttribute text on the field that declares
 * an enum value.
 */
using System;
using System.ComponentModel;
using System.Reflection;

namespace Capture
{
	internal static class EnumExtensions
	{
		public static string GetDescription(this Enum value)
		{
			Type type = value.GetType();
			string name = Enum.GetName(type, value);
			if (name != null)
			{
				FieldInfo field = type.GetField(name);
				if (field != null)
				{
					object obj = Attribute.GetCustomAttribute(field, typeof(DescriptionAttribute));
					DescriptionAttribute descriptionAttribute = obj as DescriptionAttribute;
					if (descriptionAttribute != null)
					{
						return descriptionAttribute.Description;
					}
				}
			}
			// Reached when the value matches no single named member, such as an undefined number
			// cast to the enum, or when that member has no description.
			return null;
		}
	}
}
