/*
 * Adds nothing to Exception beyond a constructor that takes the message.
 */
using System;

namespace SELLEVIK.Chopin.Network
{
	/// <summary>
	/// WebAPIの通信処理で起きた例外。
	/// </summary>
	public class CpWebApiException : Exception
	{
		public CpWebApiException(string message) : base(message) { }
	}
}
