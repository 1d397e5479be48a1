/*
 * Names five string comparisons; unlike integers, it has no NotEqual.
 */
namespace ElviLor.Web.Middleware.Rewrite.Internal.UrlMatches {
    public enum StringOperationType {
        Equal = 0,
        Greater = 1,
        GreaterEqual = 2,
        Less = 3,
        LessEqual = 4
    }
}
