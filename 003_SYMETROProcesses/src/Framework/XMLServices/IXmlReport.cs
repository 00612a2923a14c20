using System.Xml;
using System.Xml.Xsl;

namespace SYMETRO.XMLServices
{
	/// <summary>
	/// A report that writes its data as XML and offers the stylesheets that render it.
	/// </summary>
	public interface IXmlReport
	{
		/// <summary>
		/// The names of the report's stylesheets.
		/// </summary>
		string[] PredefinedReports();

		/// <summary>
		/// The stylesheet at index in PredefinedReports.
		/// </summary>
		XslTransform PredefinedReport(int iIndex);

		void GenerateXml(XmlTextWriter writer);
	}
}
