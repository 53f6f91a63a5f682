/*
 * Type converter between a string and a NavigateCollection, for the designer and the page parser.
 * In both directions the string form is the collection's Navigates value. For code generation it
 * returns an InstanceDescriptor that rebuilds the collection through its single-string
 * constructor.
 */
using System;
using System.ComponentModel;
using System.Web;
using System.Reflection;
using System.Globalization;
using System.ComponentModel.Design.Serialization;

namespace PelraNex.Controls
{
	/// <summary>
	/// NavigateConverter 的摘要说明。
	/// </summary>
	public class NavigateCollectionConverter:TypeConverter
	{
		/// <summary>
		/// Only string sources are handled here; any other source type is passed to the base
		/// TypeConverter.
		/// </summary>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) 
		{
			if(sourceType==typeof(string)) 
			{
				return true;
			}
			return base.CanConvertFrom(context, sourceType);
		}

		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType) 
		{
			if (destinationType == typeof(string))
			{
				return true;
			}
			if (destinationType == typeof(InstanceDescriptor))
			{
				return true;
			}
			return base.CanConvertTo(context, destinationType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture,object val)
		{
			if (val is string)
			{
				return new NavigateCollection((string)val);
			}
			return base.ConvertFrom(context, culture, val);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture,object val, Type destinationType)
		{
			if (destinationType == typeof(string))
			{
				// Expects val to be a NavigateCollection, because it is cast without a check
				// before Navigates is read.
				return ((NavigateCollection)val).Navigates;
			}
			if (destinationType == typeof(InstanceDescriptor) && val is NavigateCollection)
			{
				// The descriptor names the NavigateCollection(string) constructor with Navigates
				// as its argument, so generated code rebuilds the same collection that ConvertFrom
				// would.
				ConstructorInfo ci = typeof(NavigateCollection).GetConstructor(new Type[] {
																							  typeof(string)});
				return new InstanceDescriptor(ci, new string[] {((NavigateCollection)val).Navigates});
			}
			return base.ConvertTo(context, culture, val, destinationType);
		}
	}
}
