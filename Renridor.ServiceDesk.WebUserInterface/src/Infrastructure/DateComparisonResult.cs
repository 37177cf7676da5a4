/*
 * Names the outcomes of comparing two dates, valued -1, 1 and 0.
 */
namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
    public enum DateComparisonResult
    {
        Earlier = -1,
        Later = 1,
        TheSame = 0
    }
}
