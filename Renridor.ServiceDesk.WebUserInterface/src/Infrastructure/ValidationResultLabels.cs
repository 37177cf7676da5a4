/*
 * Holds the localizable label that prefixes validation failure messages, defined by its default
 * text and a fixed GUID.
 */
using Renridor.ServiceDesk.Infrastructure.Localization;
using Renridor.ServiceDesk.Infrastructure.Domain;

namespace Renridor.ServiceDesk.WebUserInterface.Infrastructure
{
  public class ValidationResultLabels : LanguageLabelsContainer
  {
    public static readonly ILabel ValidationFailed = Label("Validation failed: ").WithGuid("{1A8177DE-449E-4C41-B560-8985F3DA1A49}");
  }
}
