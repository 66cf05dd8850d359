using PelviVio.Enumeration;

namespace LorlaZa.Data.Stackmob.API
{
	/// <summary>
	/// Stores the different versions of query filters available on the Stackmob Standard API.
	/// </summary>
	public enum StackMobQueryOperator
	{
		/// <summary>
		/// Each bracketed string is the filter suffix as sent to the API; changing the text changes
		/// every query built from it.
		/// </summary>
		[EnumStringValue("[lt]")]
		LessThan,
		[EnumStringValue("[gt]")]
		GreaterThan,
		[EnumStringValue("[lte]")]
		LessThanOrEqual,
		[EnumStringValue("[gte]")]
		GreaterThanOrEqual,
		[EnumStringValue("[in]")]
		In,
		[EnumStringValue("[near]")]
		Near,
		[EnumStringValue("[within]")]
		Within,
		[EnumStringValue("[ne]")]
		NotEqual,
		/// <summary>
		/// Null carries its own suffix rather than being expressed through NotEqual.
		/// </summary>
		[EnumStringValue("[null]")]
		Null
	}
}
