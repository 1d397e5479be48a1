/*
 * Holds a Windows identity, exposes the user, and processes a named handshake token's bytes.
 */
using System.Security.Principal;

namespace ElviLor.Web.Middleware.WindowsAuthentication
{
    public interface IWindowsAuthFeature
    {
        WindowsIdentity Identity { get; set; }

        WindowsIdentity GetUser();

        string ProcessHandshake(string tokenName, byte[] token);
    }
}
