namespace ElviLor.Web;

/// <summary>Marks a method executor; nothing calls it through this interface yet.</summary>
public interface IObjectMethodExecutor
{
}
