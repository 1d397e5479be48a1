/*
 * Names the six comparisons for integer matching, including NotEqual.
 */
namespace ElviLor.Web.Middleware.Rewrite.Internal.UrlMatches {
    public enum IntegerOperationType {
        Equal = 0,
        Greater = 1,
        GreaterEqual = 2,
        Less = 3,
        LessEqual = 4,
        NotEqual = 5
    }
}
