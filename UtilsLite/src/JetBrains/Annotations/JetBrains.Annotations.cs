using System;

namespace JetBrains.Annotations
{

	/// <summary>
	/// Assertion condition type
	/// </summary>
    internal enum AssertionConditionType
	{
		/// <summary>Condition is <c>true</c></summary>
		IS_TRUE = 0,
    
		/// <summary>Condition is <c>false</c></summary>
		IS_FALSE = 1,
    
		/// <summary>Condition is <c>null</c></summary>
		IS_NULL = 2,
    
		/// <summary>Condition is not <c>null</c></summary>
		IS_NOT_NULL = 3,
	}
	
	/// <summary>
	/// Combinable flags; IncludeMembers is the only non-zero bit.
	/// </summary>
	[Flags]
	internal enum ImplicitUseFlags
	{
		Default = 0,
		IncludeMembers = 1
    }
}
