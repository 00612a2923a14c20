// Stand-in for the OMR sheet read component's sheet event (CESOMRUI, COM): raised for each sheet read, with the
// sheet's id and marks; the handler leaves the sheet's errors in rsErrors.
using ADODB;

namespace CESOMRUI
{
	public delegate void OnProcessSheetEventHandler(int iSheetID, string sData, ref Recordset rsErrors);
}
