using System;

namespace SYMETRO.Processes
{
	/// <summary>
	/// Delegate typed to the SaveChartToFileDelegate method.
	/// To us in closures where the application needs to be notified of the 'Save As...' command on a chart.
	/// </summary>
	public delegate void SaveChartToFileDelegate();
}
