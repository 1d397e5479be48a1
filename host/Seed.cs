/*
 * Seeds two stores from one JSON file read up front: the directory lists go in only while the
 * directory has no source, and the roles only while the identity store has no user. The
 * administrator from the settings section is then created, tied to the first tenant and source. A
 * later start that finds users skips both the roles and the administrator.
 */
using ElviLor.Abstractions;
using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;
using ElviLor.Identity.Feature;
using ElviLor.Identity.Models;
using Newtonsoft.Json.Linq;

namespace ElviLor.Host;

/// <summary>Loads the seed data file, and the first administrator from the settings, into an empty database.</summary>
public static class Seed
{
    public static void Load(IDirectoryCarbonFeature directory, IIdentityCarbonFeature identity, string path, IConfiguration administrator)
    {
        var seed = JObject.Parse(System.IO.File.ReadAllText(path));
        using (var context = directory.GetContext())
        {
            // Any existing source counts as seeded and skips all nine lists; they are saved
            // together in one SaveChanges.
            if (!context.SourceRepository.Any())
            {
                Add(seed, "Sources", context.SourceRepository, typeof(Source));
                Add(seed, "Tenants", context.TenantRepository, typeof(Tenant));
                Add(seed, "Countries", context.CountryRepository, typeof(Country));
                Add(seed, "Cultures", context.CultureRepository, typeof(Culture));
                Add(seed, "Currencies", context.CurrencyRepository, typeof(Currency));
                Add(seed, "TimeZones", context.TimeZoneRepository, typeof(ElviLor.Data.Directory.Model.TimeZone));
                Add(seed, "Components", context.ComponentRepository, typeof(Component));
                Add(seed, "ParameterDefinitions", context.ObjectParameterDefinitionRepository, typeof(ObjectParameterDefinition));
                Add(seed, "Calendars", context.CalendarRepository, typeof(Calendar));
                context.SaveChanges();
            }
        }
        using (var context = identity.GetContext())
        {
            if (context.UserRepository.Any())
                return;
            Add(seed, "Roles", context.RoleRepository, typeof(Role));
            context.SaveChanges();
        }
        using (var context = directory.GetContext())
        {
            // UserName, Password and Email come from the administrator settings section; First
            // throws when the directory holds no tenant or source.
            var result = identity.TrySaveUserWithClientAccount(administrator["UserName"], administrator["Password"], administrator["Email"], true,
                context.TenantRepository.First().Guid, context.SourceRepository.First().Guid);
            // On failure every error description is joined with spaces into the exception; the
            // roles saved above stay saved.
            if (!result.Succeeded)
                throw new InvalidOperationException(string.Join(" ", result.Errors.Select(x => x.Description)));
            identity.AddRoleToAccountByGuid(result.Entity.Guid, "Administrator");
        }
    }

    /// <summary>Adds the seed file's list of that name, read as records of the given class.</summary>
    private static void Add<T>(JObject seed, string name, IRepository<T> repository, Type record) where T : class
    {
        // ToObject builds a List of the concrete record class at run time, so each JSON item
        // becomes that class before the cast to the repository's T.
        foreach (var item in (System.Collections.IEnumerable)seed[name].ToObject(typeof(List<>).MakeGenericType(record)))
            repository.Add((T)item);
    }
}
