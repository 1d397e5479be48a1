namespace ElviLor.Web.Helpers;

/// <summary>A yes/no parameter.</summary>
public class BoolParameterHelper : IObjectParameterHelper
{
    public string TemplateName => "bool";
}

/// <summary>A number parameter.</summary>
public class NumberParameterHelper : IObjectParameterHelper
{
    public string TemplateName => "number";
}

/// <summary>A date parameter.</summary>
public class DateParameterHelper : IObjectParameterHelper
{
    public string TemplateName => "date";
}

/// <summary>A text parameter.</summary>
public class TextParameterHelper : IObjectParameterHelper
{
    public string TemplateName => "text";
}
