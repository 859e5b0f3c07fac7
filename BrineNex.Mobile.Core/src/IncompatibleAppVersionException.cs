/*
 * Declares an exception type with no members of its own.
 */
namespace BrineNex.Mobile.Core
{
	using System;
	
	public class IncompatibleAppVersionException : Exception
	{ }
}
