namespace ElviLor.Web.Helpers;

/// <summary>How a parameter is edited: the name of the page template that shows it.</summary>
public interface IObjectParameterHelper
{
    string TemplateName { get; }
}
