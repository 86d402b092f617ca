using System;
using UnityEngine;

namespace Norvelix {
	/// <summary>
	/// Editor hint: the field is shown in the inspector only while the named bool field is set.
	/// Nothing reads it at run time.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field)]
	public class ConditionalHideAttribute : PropertyAttribute {
		public string ConditionalSourceField;
		public bool HideInInspector;

		public ConditionalHideAttribute(string conditionalSourceField, bool hideInInspector) {
			ConditionalSourceField = conditionalSourceField;
			HideInInspector = hideInInspector;
		}
	}
}
