namespace ElviLor.Components.Job;

/// <summary>The component of a scheduled job: its settings are the parameters of its registration.</summary>
public interface IJobComponent : ICarbonComponent
{
}

/// <summary>The scheduled job component that the seed data registers.</summary>
public class JobComponent : IJobComponent
{
}
