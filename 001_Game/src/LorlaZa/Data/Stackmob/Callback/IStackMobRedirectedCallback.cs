using System.Collections.Generic;

namespace LorlaZa.Data.Stackmob.Callback
{
	/// <summary>
	/// Provides a common interface for a callback designed for handling the situation if the request was redirected
	/// to a different address.
	/// </summary>
	public interface IStackMobRedirectedCallback
	{
		/// <summary>
		/// Receives the original URL, the redirect headers and body, and the new URL to follow.
		/// </summary>
		void Redirected(string originalUrl, Dictionary<string, string> redirectHeaders, string redirectBody, string newURL);
	}
}
