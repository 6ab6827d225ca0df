/*
 * Battle exception type; its constructors only pass the message and inner exception to Exception.
 */
using System;

namespace SELLEVIK.Chopin {

	[Serializable]
	public class CpBattleException : Exception {
		public CpBattleException() {}
		public CpBattleException(string message) : base(message) {}
		public CpBattleException(string message, Exception inner) : base(message, inner) {}
	}

}
