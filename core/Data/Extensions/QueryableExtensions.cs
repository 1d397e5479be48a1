using System.Linq.Expressions;
using Microsoft.EntityFrameworkCore;

namespace ElviLor.Data.Extensions;

public static class QueryableExtensions
{
    /// <summary>Loads the related records of the navigation with the query's rows.</summary>
    public static IQueryable<T> Join<T, TProperty>(this IQueryable<T> query, Expression<Func<T, TProperty>> navigation) where T : class =>
        query.Include(navigation);

    /// <summary>Rows read from a repository come with their navigations already, so they pass as they are.</summary>
    public static IEnumerable<T> Join<T, TProperty>(this IEnumerable<T> rows, Expression<Func<T, TProperty>> navigation) => rows;
}
