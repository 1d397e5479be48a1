namespace ElviLor.Components.Blog;

/// <summary>The component of a blog: its settings are the parameters of its registration.</summary>
public interface IBlogComponent : ICarbonComponent
{
}

/// <summary>The blog component that the seed data registers.</summary>
public class BlogComponent : IBlogComponent
{
}
