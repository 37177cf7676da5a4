using Renridor.ServiceDesk.Infrastructure.Domain;
using Renridor.ServiceDesk.Infrastructure.Localization;

namespace Renridor.ServiceDesk.HelpDesk
{
    /// <summary>
    /// Priority of an incident or a work order, from the lowest to the highest; the numbers are
    /// the IDs the clients see.
    /// </summary>
    public enum Priority
    {
        Planning = 1,
        Low = 2,
        Medium = 3,
        High = 4,
        Critical = 5
    }

    /// <summary>
    /// Status of an incident; the numbers are the IDs the clients see.
    /// </summary>
    public enum Status
    {
        New = 1,
        InProgress = 2,
        Resolved = 3,
        Closed = 4
    }

    /// <summary>
    /// How an incident came in, when it did not come through the agents' desktop.
    /// </summary>
    public enum IncidentInternalOrigin
    {
        NotApplicable = 0,
        WebForm = 1
    }

    public class PriorityLabels : LanguageLabelsContainer
    {
        public static readonly ILabel Planning = Label("Planning").WithGuid("{6E0C5C2B-8E47-4C64-9D0A-3C1F6B2A7E01}");
        public static readonly ILabel Low = Label("Low").WithGuid("{6E0C5C2B-8E47-4C64-9D0A-3C1F6B2A7E02}");
        public static readonly ILabel Medium = Label("Medium").WithGuid("{6E0C5C2B-8E47-4C64-9D0A-3C1F6B2A7E03}");
        public static readonly ILabel High = Label("High").WithGuid("{6E0C5C2B-8E47-4C64-9D0A-3C1F6B2A7E04}");
        public static readonly ILabel Critical = Label("Critical").WithGuid("{6E0C5C2B-8E47-4C64-9D0A-3C1F6B2A7E05}");

        public static ILabel GetLabel(Priority priority)
        {
            switch (priority)
            {
                case Priority.Planning: return Planning;
                case Priority.Low: return Low;
                case Priority.High: return High;
                case Priority.Critical: return Critical;
                default: return Medium;
            }
        }
    }

    public class StatusLabels : LanguageLabelsContainer
    {
        public static readonly ILabel New = Label("New").WithGuid("{0F7B3D6A-5C21-4E8B-A1D4-7B9E2C4F6A01}");
        public static readonly ILabel InProgress = Label("In progress").WithGuid("{0F7B3D6A-5C21-4E8B-A1D4-7B9E2C4F6A02}");
        public static readonly ILabel Resolved = Label("Resolved").WithGuid("{0F7B3D6A-5C21-4E8B-A1D4-7B9E2C4F6A03}");
        public static readonly ILabel Closed = Label("Closed").WithGuid("{0F7B3D6A-5C21-4E8B-A1D4-7B9E2C4F6A04}");

        public static ILabel GetLabel(Status status)
        {
            switch (status)
            {
                case Status.InProgress: return InProgress;
                case Status.Resolved: return Resolved;
                case Status.Closed: return Closed;
                default: return New;
            }
        }
    }
}
