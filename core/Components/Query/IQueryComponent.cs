namespace ElviLor.Components.Query;

/// <summary>The component of a query: its settings are the parameters of its registration.</summary>
public interface IQueryComponent : ICarbonComponent
{
}

/// <summary>The query component that the seed data registers.</summary>
public class QueryComponent : IQueryComponent
{
}
