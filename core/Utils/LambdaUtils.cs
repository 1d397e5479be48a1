using System.Linq.Expressions;

namespace ElviLor.Utils;

/// <summary>Builds lambdas from property names.</summary>
public static class LambdaUtils
{
    /// <summary>
    /// <c>x =&gt; x.Property</c> for a property name, or a dotted path of them; on an interface the
    /// property may come from one of the interfaces it inherits.
    /// </summary>
    public static LambdaExpression CreateExpression<T>(string propertyName)
    {
        var parameter = Expression.Parameter(typeof(T), "x");
        Expression body = parameter;
        foreach (var name in propertyName.Split('.'))
            body = body.Type.IsInterface && body.Type.GetInterfaces().Prepend(body.Type).Select(x => x.GetProperty(name)).FirstOrDefault(x => x != null) is { } property
                ? Expression.Property(body, property)
                : Expression.PropertyOrField(body, name);
        return Expression.Lambda(body, parameter);
    }
}
