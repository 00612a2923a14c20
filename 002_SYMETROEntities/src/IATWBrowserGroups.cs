/*
 * Interface for a browser group collection that builds list view columns, writes itself into XML,
 * and adds groups.
 */
using System.Collections;
using System.Xml;

namespace SYMETRO.Entities
{
	/// <summary>
	/// Group Browser Interfaces
	/// </summary>
	public interface IATWBrowserGroups : IEnumerable, ICollection
	{
        DRASBrowserGroupColumn[] BuildListViewColumns();

        void ToXML(XmlDocument doc, XmlElement ele);
		
		string ToString();

		void Add(IATWBrowserGroup group);

		IATWBrowserGroups CreateEmptyCollection();
	}
}
