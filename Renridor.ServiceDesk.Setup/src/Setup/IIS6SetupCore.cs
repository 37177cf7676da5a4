/*
 * An empty class with only a parameterless constructor, holding no state and no behaviour.
 */
using System.Windows.Forms;

using Renridor.ServiceDesk.InstallLibrary;

namespace Renridor.ServiceDesk.Setup
{
    class IIS6SetupCore
    {
        public IIS6SetupCore()
        {
        }
    }
}
