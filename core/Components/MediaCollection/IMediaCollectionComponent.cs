namespace ElviLor.Components.MediaCollection;

/// <summary>The component of a media collection: its settings are the parameters of its registration.</summary>
public interface IMediaCollectionComponent : ICarbonComponent
{
}

/// <summary>The media collection component that the seed data registers.</summary>
public class MediaCollectionComponent : IMediaCollectionComponent
{
}
