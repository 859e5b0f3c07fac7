/*
 * Marker attribute for fields or properties. ZoneData uses it to split its writable properties
 * into two lists.
 */
using System;

namespace BrineNex.Mobile.Entities {
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class NotEssentialAttribute :  Attribute {
	}
}
