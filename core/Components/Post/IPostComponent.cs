namespace ElviLor.Components.Post;

/// <summary>The component of a post: its settings are the parameters of its registration.</summary>
public interface IPostComponent : ICarbonComponent
{
}

/// <summary>The post component that the seed data registers.</summary>
public class PostComponent : IPostComponent
{
}
