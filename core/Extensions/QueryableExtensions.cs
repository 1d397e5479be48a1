/*
 * Builds LINQ expression trees from field names given as text, so grid filters and sort orders can
 * be applied to any IQueryable without compile-time lambdas. Each method asks LambdaUtils for a
 * lambda that selects the named field, then wraps it in a Where or an ordering call for the query
 * provider to translate.
 */
using System.Linq.Expressions;
using ElviLor.Utils;

namespace ElviLor.Extensions;

/// <summary>Filters and orders queries by property names, as the grids send them.</summary>
public static class QueryableExtensions
{
    /// <summary>
    /// Keeps the rows whose field holds the term ("Contains") or is the term ("Equals"), ignoring
    /// case; the wildcard in the term matches any text.
    /// </summary>
    public static IQueryable<T> WhereLike<T>(this IQueryable<T> query, string field, string term, char wildcard, string method)
    {
        var lambda = LambdaUtils.CreateExpression<T>(field);
        // Fields that are not strings are compared through their ToString text.
        var value = lambda.Body.Type == typeof(string) ? lambda.Body : Expression.Call(lambda.Body, nameof(ToString), null);
        var lower = Expression.Call(value, nameof(string.ToLower), null);
        // With wildcard '*', the term "Ab*cD" gives the parts "ab" and "cd", and both must occur
        // in the field, in any order. A term that is empty or made only of wildcards gives no
        // parts and keeps every row.
        var parts = term.ToLower().Split(wildcard, StringSplitOptions.RemoveEmptyEntries);
        // An exact match is used only for Equals with a term free of the wildcard, which yields
        // one part: "Ab" becomes field.ToLower() == "ab".
        Expression test = method == "Equals" && parts.Length == 1 && !term.Contains(wildcard)
            ? Expression.Equal(lower, Expression.Constant(parts[0]))
            : parts.Select(x => (Expression)Expression.Call(lower, nameof(string.Contains), null, Expression.Constant(x)))
                .DefaultIfEmpty(Expression.Constant(true)).Aggregate(Expression.AndAlso);
        // Fields of reference type must be non-null before ToLower is called on them.
        if (!lambda.Body.Type.IsValueType)
            test = Expression.AndAlso(Expression.NotEqual(lambda.Body, Expression.Constant(null, lambda.Body.Type)), test);
        return query.Where(Expression.Lambda<Func<T, bool>>(test, lambda.Parameters));
    }

    public static IOrderedQueryable<T> OrderBy<T>(this IQueryable<T> query, string field) => Order(query, field, nameof(Queryable.OrderBy));

    public static IOrderedQueryable<T> OrderByDescending<T>(this IQueryable<T> query, string field) => Order(query, field, nameof(Queryable.OrderByDescending));

    public static IOrderedQueryable<T> ThenBy<T>(this IQueryable<T> query, string field) => Order(query, field, nameof(Queryable.ThenBy));

    public static IOrderedQueryable<T> ThenByDescending<T>(this IQueryable<T> query, string field) => Order(query, field, nameof(Queryable.ThenByDescending));

    private static IOrderedQueryable<T> Order<T>(IQueryable<T> query, string field, string method)
    {
        var lambda = LambdaUtils.CreateExpression<T>(field);
        // Queryable.ThenBy takes an IOrderedQueryable, so the ThenBy forms need a query that is
        // already ordered.
        var call = Expression.Call(typeof(Queryable), method, new[] { typeof(T), lambda.ReturnType }, query.Expression, Expression.Quote(lambda));
        return (IOrderedQueryable<T>)query.Provider.CreateQuery<T>(call);
    }
}
