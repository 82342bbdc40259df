namespace Renvaren.Controls.SmartGrid
{
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Reflection;
	using System.Windows.Forms;

	/// <summary>
	/// Turns the text of LoadXml's elements into property values, sizes and image lists.
	/// </summary>
	public class Conversion
	{
		/// <summary>
		/// Sets a public property of target from its text, through the converter of the
		/// property's type (int, bool, enums, Color, Font, Size).
		/// </summary>
		public void SetProperty(object target, string name, string value)
		{
			PropertyDescriptor property = TypeDescriptor.GetProperties(target)[name];
			property.SetValue(target, property.Converter.ConvertFromInvariantString(value));
		}

		/// <summary>
		/// "w, h" gives that size.
		/// </summary>
		public static Size SizeFromString(string text)
		{
			string[] parts = text.Split(',');
			return new Size(int.Parse(parts[0].Trim()), int.Parse(parts[1].Trim()));
		}

		/// <summary>
		/// The ImageList that an open form holds in a field of that name, or null.
		/// </summary>
		public ImageList GetImageList(string name)
		{
			foreach (Form form in Application.OpenForms)
			{
				FieldInfo field = form.GetType().GetField(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (field != null && field.GetValue(form) is ImageList)
				{
					return (ImageList)field.GetValue(form);
				}
			}
			return null;
		}
	}
}
