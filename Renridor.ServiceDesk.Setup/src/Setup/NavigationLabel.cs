/*
 * Places text labels on a form at one of five fixed slots stacked down the left edge. One static
 * table of positions is shared by every call, and each call adds a new label with a regular or
 * bold sans-serif font.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Renridor.ServiceDesk.Setup
{
	public static class NavigationLabel
	{
		static List<Point> listOfLocations;

		static NavigationLabel()
		{
			listOfLocations = new List<Point>();
			listOfLocations.Add(new Point(6, 100));
			listOfLocations.Add(new Point(6, 125));
			listOfLocations.Add(new Point(6, 150));
			listOfLocations.Add(new Point(6, 175));
			listOfLocations.Add(new Point(6, 200));
		}

		public static void AddLabel(Form form, string text, bool bold, int positionOrder)
		{
			Label label = new Label();
			label.Text = text;
			label.Width = 200;
			label.Height = 50;
			label.AutoSize = true;
			if (bold)
			{
				label.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Bold);
			}
			else
			{
				label.Font = new Font(FontFamily.GenericSansSerif, 8, FontStyle.Regular);
			}
			// positionOrder must be 0 to 4; for example, 2 places the label at (6, 150), and any
			// other value throws from the list indexer.
			label.Location = listOfLocations[positionOrder];
			form.Controls.Add(label);
			label.BringToFront();
		}
	}
}
