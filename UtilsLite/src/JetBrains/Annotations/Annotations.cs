using System;
using System.Collections.Generic;

namespace JetBrains.Annotations
{
	/// <summary>
	/// Indicates that the marked method builds string by format pattern and (optional) arguments.
	/// Parameter, which contains format string, should be given in constructor.
	/// </summary>
	[AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class StringFormatMethodAttribute : Attribute
	{
		private readonly string m_formatParameterName;

		/// <param name="formatParameterName">Specifies which parameter of an annotated method should be treated as format-string</param>
		public StringFormatMethodAttribute(string formatParameterName)
		{
			m_formatParameterName = formatParameterName;
		}

		public string FormatParameterName
		{
			get { return m_formatParameterName; }
		}
	}

	/// <summary>
	/// Indicates that the function argument should be string literal and match one of the parameters
	/// of the caller function.  For example, ReSharper annotates the parameter of <see cref="M:ArgumentNullException"/>
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	internal sealed class InvokerParameterNameAttribute : Attribute
	{
		public InvokerParameterNameAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that the method does assert
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class AssertionMethodAttribute : Attribute
	{
		public AssertionMethodAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates the condition parameter of the assertion method. The method itself should be
	/// marked by <see cref="AssertionMethodAttribute"/> attribute. The mandatory argument of
	/// the attribute is the assertion type.
	/// </summary>
	[AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false, Inherited = true)]
	internal sealed class AssertionConditionAttribute : Attribute
	{
		private readonly AssertionConditionType _conditionType;

		public AssertionConditionAttribute(AssertionConditionType conditionType)
		{
			_conditionType = conditionType;
		}

		public AssertionConditionType ConditionType
		{
			get { return _conditionType; }
		}
	}

	/// <summary>
	/// Indicates that the marked method unconditionally terminates control flow execution
	/// </summary>
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false, Inherited = true)]
	internal sealed class TerminatesProgramAttribute : Attribute
	{
		public TerminatesProgramAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that value is allowed to be null
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
	internal sealed class CanBeNullAttribute : Attribute
	{
		public CanBeNullAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that value is never allowed to be null
	/// </summary>
	[AttributeUsage(AttributeTargets.Method | AttributeTargets.Parameter | AttributeTargets.Field | AttributeTargets.Property | AttributeTargets.Delegate, AllowMultiple = false, Inherited = true)]
	internal sealed class NotNullAttribute : Attribute
	{
		public NotNullAttribute()
		{
		}
	}

	/// <summary>
	/// Indicates that the values of the marked type should not be compared using '==' or '!=' operators
	/// </summary>
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Interface, AllowMultiple = false, Inherited = true)]
	internal sealed class CannotApplyEqualityOperatorAttribute : Attribute
	{
		public CannotApplyEqualityOperatorAttribute()
		{
		}
	}

	/// <summary>
	/// When applied to an attribute, designates the types that a type marked with it must derive from
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
	[BaseTypeRequired(typeof (Attribute))]
	internal sealed class BaseTypeRequiredAttribute : Attribute
	{
		private readonly Type[] m_baseTypes;

		public BaseTypeRequiredAttribute(Type baseType)
			: this(new[] { baseType })
		{
		}

		public BaseTypeRequiredAttribute(params Type[] baseTypes)
		{
			m_baseTypes = baseTypes;
		}

		public IEnumerable<Type> BaseTypes
		{
			get { return m_baseTypes; }
		}
	}

	/// <summary>
	/// Should be used on attributes and causes ReSharper
	/// to not mark symbols marked with such attributes as unused (as well as by other usage inspections)
	/// </summary>
	[AttributeUsage(AttributeTargets.All, AllowMultiple = false, Inherited = false)]
	internal class UsedImplicitlyAttribute : Attribute
	{
		private readonly ImplicitUseFlags m_flags;

		[UsedImplicitly]
		public ImplicitUseFlags Flags
		{
			get { return m_flags; }
		}

		public UsedImplicitlyAttribute()
			: this(ImplicitUseFlags.Default)
		{
		}

		public UsedImplicitlyAttribute(ImplicitUseFlags flags)
		{
			m_flags = flags;
		}
	}

	/// <summary>
	/// Should be used on attributes and causes symbols marked with such attributes
	/// to be treated as used implicitly
	/// </summary>
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = false, Inherited = true)]
	internal class MeansImplicitUseAttribute : Attribute
	{
		private readonly ImplicitUseFlags m_flags;

		[UsedImplicitly]
		public ImplicitUseFlags Flags
		{
			get { return m_flags; }
		}

		[UsedImplicitly]
		public MeansImplicitUseAttribute()
			: this(ImplicitUseFlags.Default)
		{
		}

		[UsedImplicitly]
		public MeansImplicitUseAttribute(ImplicitUseFlags flags)
		{
			m_flags = flags;
		}
	}
}
