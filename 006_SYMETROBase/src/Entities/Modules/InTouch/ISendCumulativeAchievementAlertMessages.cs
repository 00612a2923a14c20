using System;

namespace SYMETRO.Entities.InTouch
{
	/// <summary>
	/// Sends the InTouch alerts of pupils whose achievement points reach a cumulative total; the
	/// host supplies the sender.
	/// </summary>
	public interface ISendCumulativeAchievementAlertMessages : IDisposable
	{
		Action<string> UIErrorDelegate { get; set; }

		void CheckAndSendFor(int[] studentIDs);
	}
}
