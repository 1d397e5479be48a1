namespace ElviLor.Components.DocumentManagement;

/// <summary>The component of a document store: its settings are the parameters of its registration.</summary>
public interface IDocumentManagementComponent : ICarbonComponent
{
}

/// <summary>The document store component that the seed data registers.</summary>
public class DocumentManagementComponent : IDocumentManagementComponent
{
}
