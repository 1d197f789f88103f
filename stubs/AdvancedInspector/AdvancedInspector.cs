// Stand-in for Advanced Inspector (AdvancedInspector): the editor attributes and range types that src uses.
using System;
using UnityEngine;

namespace AdvancedInspector
{
	public class AdvancedInspectorAttribute : Attribute
	{
		public bool InspectDefaultItems;

		public bool generateDescriptor = true;

		public bool useBinder = true;

		public AdvancedInspectorAttribute()
		{
		}

		public AdvancedInspectorAttribute(bool inspectDefaultItems)
		{
			InspectDefaultItems = inspectDefaultItems;
		}
	}

	public class InspectAttribute : Attribute
	{
		public string MethodName;

		public InspectAttribute()
		{
		}

		public InspectAttribute(string methodName)
		{
			MethodName = methodName;
		}
	}

	public class ExpandableAttribute : Attribute
	{
	}

	public class DescriptorAttribute : Attribute
	{
		public string Name;

		public string Description;

		public DescriptorAttribute(string name, string description)
		{
			Name = name;
			Description = description;
		}
	}

	public class StyleAttribute : Attribute
	{
		public string Style;

		public bool Label;

		public StyleAttribute(string style, bool label)
		{
			Style = style;
			Label = label;
		}
	}

	public class ToolbarAttribute : Attribute
	{
		public string Name;

		public ToolbarAttribute(string name)
		{
			Name = name;
		}
	}

	public class TitleAttribute : Attribute
	{
		public FontStyle Style;

		public string Message;

		public TitleAttribute(FontStyle style, string message)
		{
			Style = style;
			Message = message;
		}
	}

	public class RangeValueAttribute : Attribute
	{
		public float Min;

		public float Max;

		public RangeValueAttribute(float min, float max)
		{
			Min = min;
			Max = max;
		}
	}

	public class EnumAttribute : Attribute
	{
		public bool Masked;

		public EnumAttribute(bool masked)
		{
			Masked = masked;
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
