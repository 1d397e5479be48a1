using System.Security.Principal;

namespace ElviLor.Engine.Threading;

/// <summary>The principal of the current call, kept along its asynchronous flow.</summary>
public static class CarbonThread
{
    private static readonly AsyncLocal<IPrincipal> s_principal = new();

    public static IPrincipal CurrentPrincipal
    {
        get => s_principal.Value;
        set => s_principal.Value = value;
    }
}
