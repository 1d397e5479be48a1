using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.Middleware.Rewrite;

/// <summary>The request a rewrite rule examines and the outcome the rule records.</summary>
public class RewriteContext
{
    public HttpContext HttpContext { get; set; }

    public RuleResult Result { get; set; }
}
