// Stand-in for the OMR sheet print component (CESOMRUI.CESOMRPrint, COM), which prints sheets on the OMR printer:
// here a printed sheet is a text file in the print folder (DeviceSettings): "sheet <id>", then one line a row of the
// data recordset, "<track_number>\t<row_number>\t<data>".
using System;
using System.IO;
using System.Text;
using ADODB;

namespace CESOMRUI
{
	public class CESOMRPrintClass
	{
		/// <summary>
		/// An empty data recordset in the layout that PrintSheet prints: the text of each row at a track and row.
		/// </summary>
		public Recordset GetDataRecordset()
		{
			Recordset data = new Recordset();
			data.CursorLocation = CursorLocationEnum.adUseClient;
			data.Fields.Append("track_number", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			data.Fields.Append("row_number", DataTypeEnum.adInteger, 4, FieldAttributeEnum.adFldIsNullable, null);
			data.Fields.Append("data", DataTypeEnum.adVarChar, 255, FieldAttributeEnum.adFldIsNullable, null);
			return data;
		}

		/// <summary>
		/// The printer dialog, answered as a user who accepts it.
		/// </summary>
		public bool ShowPinterDialog(int hWnd)
		{
			return true;
		}

		/// <summary>
		/// Prints sheet omrSheetID from the rows of data (fields track_number, row_number, data) into
		/// sheet-&lt;omrSheetID&gt;.txt of the print folder; a sheet printed again replaces the file. Returns 0.
		/// </summary>
		public int PrintSheet(int uniqueID, int omrSheetID, Recordset data)
		{
			DeviceSettings.CheckConnection();
			StringBuilder sheet = new StringBuilder();
			sheet.Append("sheet ").Append(omrSheetID).Append('\n');
			if (data.RecordCount > 0)
			{
				for (data.MoveFirst(); !data.EOF; data.MoveNext())
				{
					sheet.Append(data.Fields["track_number"].Value).Append('\t')
						.Append(data.Fields["row_number"].Value).Append('\t')
						.Append(data.Fields["data"].Value).Append('\n');
				}
			}
			string folder = DeviceSettings.PrintFolder;
			Directory.CreateDirectory(folder);
			File.WriteAllText(Path.Combine(folder, "sheet-" + omrSheetID + ".txt"), sheet.ToString());
			return 0;
		}
	}
}
