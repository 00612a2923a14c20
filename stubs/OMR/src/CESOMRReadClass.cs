// Stand-in for the OMR sheet read component (CESOMRUI.CESOMRRead, COM), which reads marked sheets through the OMR
// scanner: here a scanned sheet is a file <name>.sheet in the scan folder (DeviceSettings) whose first line is the
// sheet id and whose other lines, joined, are the marks (400 characters, "1" for a filled mark, in the scanner's
// order: 10 columns of 40). The errors each sheet's handler reports are written to <name>.errors beside it, one
// description a line.
using System;
using System.IO;
using System.Linq;
using System.Text;
using ADODB;

namespace CESOMRUI
{
	public class CESOMRReadClass
	{
		public event OnProcessSheetEventHandler OnProcessSheet;

		/// <summary>
		/// Reads each sheet of the scan folder, in name order, and raises OnProcessSheet for it with an empty errors
		/// recordset.
		/// </summary>
		public void ReadSheets(int hWnd)
		{
			DeviceSettings.CheckConnection();
			foreach (string file in Directory.GetFiles(DeviceSettings.ScanFolder, "*.sheet").OrderBy(f => f, StringComparer.Ordinal))
			{
				string[] lines = File.ReadAllLines(file);
				int sheetID = int.Parse(lines[0].Trim());
				string marks = string.Concat(lines.Skip(1).Select(l => l.Trim()));

				Recordset errors = new Recordset();
				OnProcessSheetEventHandler handler = OnProcessSheet;
				if (handler != null)
					handler(sheetID, marks, ref errors);

				StringBuilder report = new StringBuilder();
				if (errors != null && errors.RecordCount > 0)
				{
					for (errors.MoveFirst(); !errors.EOF; errors.MoveNext())
						report.Append(errors.Fields["description"].Value).Append('\n');
				}
				File.WriteAllText(Path.ChangeExtension(file, ".errors"), report.ToString());
			}
		}
	}
}
