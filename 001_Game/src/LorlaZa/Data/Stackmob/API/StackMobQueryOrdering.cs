/*
 * Sort directions for queries, each tagged with its string value.
 */
using PelviVio.Enumeration;

namespace LorlaZa.Data.Stackmob.API
{
	public enum StackMobQueryOrdering
	{
		[EnumStringValue("desc")]
		Descending,
		[EnumStringValue("asc")]
		Ascending
	}
}
