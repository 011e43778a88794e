// Stand-in for the Siaqodb object database (Sqo.Attributes): marks on the fields of stored types.
// Only UniqueConstraint changes what the stand-in does; the others are kept as plain marks.
using System;

namespace Sqo.Attributes
{
	/// <summary>
	/// Asks for an index on the member; the stand-in searches without one.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class IndexAttribute : Attribute
	{
	}

	/// <summary>
	/// No two stored objects of the type may hold the same value in this member.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class UniqueConstraintAttribute : Attribute
	{
	}

	/// <summary>
	/// Marks a string of any length.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
	public class TextAttribute : Attribute
	{
	}

	/// <summary>
	/// Names the field behind a property.
	/// </summary>
	[AttributeUsage(AttributeTargets.Property)]
	public class UseVariableAttribute : Attribute
	{
		public UseVariableAttribute(string variableName)
		{
		}
	}
}
