// Stand-in for Advanced Inspector (AdvancedInspector): the editor attributes and range types that src uses.
using System;
using UnityEngine;

namespace AdvancedInspector
{
	public class AdvancedInspectorAttribute : Attribute
	{
		public bool generateDescriptor = true;

		public bool useBinder = true;

		public AdvancedInspectorAttribute()
		{
		}

		public AdvancedInspectorAttribute(bool inspectDefaultItems)
		{
		}
	}

	public class InspectAttribute : Attribute
	{
		public InspectAttribute()
		{
		}

		public InspectAttribute(string methodName)
		{
		}
	}

	public class ExpandableAttribute : Attribute
	{
	}

	public class DescriptorAttribute : Attribute
	{
		public DescriptorAttribute(string name, string description)
		{
		}
	}

	public class StyleAttribute : Attribute
	{
		public StyleAttribute(string style, bool label)
		{
		}
	}

	public class ToolbarAttribute : Attribute
	{
		public ToolbarAttribute(string name)
		{
		}
	}

	public class TitleAttribute : Attribute
	{
		public TitleAttribute(FontStyle style, string message)
		{
		}
	}

	public class RangeValueAttribute : Attribute
	{
		/// <summary>
		/// This stub drops min and max and keeps no range, unlike the library's attribute, which
		/// holds them to limit the field's value.
		/// </summary>
		public RangeValueAttribute(float min, float max)
		{
		}
	}

	public class EnumAttribute : Attribute
	{
		public EnumAttribute(bool masked)
		{
		}
	}

	[Serializable]
	public struct RangeInt
	{
		public int min;

		public int max;

		public RangeInt(int min, int max)
		{
			this.min = min;
			this.max = max;
		}
	}

	[Serializable]
	public struct RangeFloat
	{
		public float min;

		public float max;

		public RangeFloat(float min, float max)
		{
			this.min = min;
			this.max = max;
		}
	}
}
