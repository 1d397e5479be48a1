using System.Linq.Expressions;

namespace ElviLor.Utils;

/// <summary>Builds lambdas from property names.</summary>
public static class LambdaUtils
{
    /// <summary><c>x =&gt; x.Property</c> for a property name, or a dotted path of them.</summary>
    public static LambdaExpression CreateExpression<T>(string propertyName)
    {
        var parameter = Expression.Parameter(typeof(T), "x");
        Expression body = parameter;
        foreach (var name in propertyName.Split('.'))
            body = Expression.PropertyOrField(body, name);
        return Expression.Lambda(body, parameter);
    }
}
