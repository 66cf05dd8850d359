using PelviVio.Enumeration;

namespace LorlaZa
{
	/// <summary>
	/// Stores the different values for the type of HTTP request verb.
	/// </summary>
	public enum HttpRequestVerb
	{
		/// <summary>
		/// The attribute string is the verb text sent on the wire, so it stays uppercase.
		/// </summary>
		[EnumStringValue("POST")]
		Post,
		[EnumStringValue("PUT")]
		Put,
		[EnumStringValue("GET")]
		Get,
		[EnumStringValue("DELETE")]
		Delete
	}
}
