using ElviLor.Data.Directory.Model;
using ElviLor.Features.Directory;
using Newtonsoft.Json.Linq;

namespace ElviLor.Host;

/// <summary>Loads the seed data file into an empty database.</summary>
public static class Seed
{
    public static void Load(IDirectoryCarbonFeature directory, string path)
    {
        using var context = directory.GetContext();
        if (context.CountryRepository.Any())
            return;
        var seed = JObject.Parse(System.IO.File.ReadAllText(path));
        foreach (var item in seed["Countries"].ToObject<List<Country>>())
            context.CountryRepository.Add(item);
        foreach (var item in seed["Cultures"].ToObject<List<Culture>>())
            context.CultureRepository.Add(item);
        foreach (var item in seed["Currencies"].ToObject<List<Currency>>())
            context.CurrencyRepository.Add(item);
        foreach (var item in seed["TimeZones"].ToObject<List<ElviLor.Data.Directory.Model.TimeZone>>())
            context.TimeZoneRepository.Add(item);
        context.SaveChanges();
    }
}
