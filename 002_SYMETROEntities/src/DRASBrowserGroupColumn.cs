/*
 * Pairs one column's display text with its width, held in public fields.
 */
namespace SYMETRO.Entities
{
	public class DRASBrowserGroupColumn
	{
		public string Text;
		public int Width;
		
		public DRASBrowserGroupColumn(string text, int width)
		{
			Text	=	text;
			Width	=	width;
		}
	}

}
