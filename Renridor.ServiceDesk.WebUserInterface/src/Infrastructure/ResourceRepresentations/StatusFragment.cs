/*
 * Small fragment carrying a status ID and HTML-encoded name, built from raw values or from a
 * Status value.
 */
using System;
using Renridor.ServiceDesk.HelpDesk;
using Renridor.ServiceDesk.Infrastructure.Core;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
	public class StatusFragment : ResourceRepresentationFragment<StatusFragment>
	{
		public readonly Property<Nullable<Int64>> ID = new Property<Nullable<Int64>>();
		public readonly Property<String> Name = new Property<String>();

		public StatusFragment()
		{

		}

		public StatusFragment(Int64? id, String name)
		{
			ID.Value = id;
			Name.Value = HtmlTagConverter.HtmlEncode(name);
		}

		public StatusFragment(Status status)
		{
			// The ID is the Status cast to Int64, and the name is the text of its StatusLabels
			// label.
			ID.Value = (Int64)status;
			Name.Value = HtmlTagConverter.HtmlEncode(StatusLabels.GetLabel(status).ToString());
		}
	}
}
