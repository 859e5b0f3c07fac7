/*
 * Marker attribute with no members, allowed only on fields and properties.
 */
using System;

namespace BrineNex.Mobile.Entities {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class UtilityDataAttribute : Attribute {
	}
}
