using System;
using System.Collections.Generic;

namespace SYMETRO.Entities.InTouch
{
	/// <summary>
	/// Sends the InTouch alert messages of behaviour incidents; the host supplies the sender.
	/// </summary>
	public interface ISendBehaviourAlertMessages : IDisposable
	{
		Action<string> UIErrorDelegate { get; set; }

		Func<string, bool> UIQuestionDelegate { get; set; }

		/// <summary>
		/// Sends the alerts of each incident ID; the value says whether to show the sending for
		/// debugging.
		/// </summary>
		void SendMessagesByInTouch(Dictionary<int, bool> behaviourIDs);
	}
}
