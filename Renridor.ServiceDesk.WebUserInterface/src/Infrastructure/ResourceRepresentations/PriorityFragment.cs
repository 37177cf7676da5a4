/*
 * A small id-and-name pair for a priority, with the name HTML-encoded on construction; the
 * parameterless constructor leaves both values unset.
 */
using System;
using Renridor.ServiceDesk.Infrastructure.Core;
using Renridor.ServiceDesk.Infrastructure.DependencyInjection;
using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.HelpDesk;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure.ResourceRepresentations
{
    public class PriorityFragment : ResourceRepresentationFragment<PriorityFragment>
    {
        public readonly Property<Int64?> ID = new Property<Int64?>();
        public readonly Property<string> Name = new Property<string>();

        public PriorityFragment()
        {}

        public PriorityFragment(Int64? id, string name)
        {
            ID.Value = id;
            Name.Value = HtmlTagConverter.HtmlEncode(name);
        }
    }
}
