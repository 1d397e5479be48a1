using ElviLor.Abstractions.Managers;
using ElviLor.Identity.Feature;
using ElviLor.Managers.Engine;

namespace ElviLor.Web.Authentication.Basic.Events;

/// <summary>
/// Decides whether Basic credentials are accepted. By default the identity feature checks them and
/// the principal of the matching open account signs in.
/// </summary>
public class BasicAuthenticationEvents
{
    public Func<BasicSignInContext, Task> OnSignIn { get; set; } = context =>
    {
        context.Principal = BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager()
            .GetFeature<IIdentityCarbonFeature>()?.SignIn(context.UserName, context.Password, context.Scheme.Name);
        return Task.CompletedTask;
    };

    public virtual Task SignInAsync(BasicSignInContext context) => OnSignIn(context);
}
