using ElviLor.Data.Directory.Entities;
using ElviLor.Identity;

namespace ElviLor.Managers.User;

/// <summary>The user of the current call: the signed-in identity, its account and its features.</summary>
public interface IUserManagerAdapter
{
    CarbonIdentity Identity { get; }

    IUserAccount UserAccount { get; }

    T GetFeature<T>() where T : class;

    void ChangePassword(string currentPassword, string newPassword);
}
