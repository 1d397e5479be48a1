using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Model;

namespace ElviLor.Data.Directory;

/// <summary>The directory database: the classes of ElviLor.Data.Directory.Model.</summary>
public class DirectoryDbContext : EntityDbContext, IDirectoryDbContext
{
    public DirectoryDbContext(string connectionString) : base(connectionString, typeof(Country).Namespace)
    {
    }

    public IRepository<ICountry> CountryRepository => new Repository<ICountry, Country>(this);

    public IRepository<ICulture> CultureRepository => new Repository<ICulture, Culture>(this);

    public IRepository<ICurrency> CurrencyRepository => new Repository<ICurrency, Currency>(this);

    public IRepository<ITimeZone> TimeZoneRepository => new Repository<ITimeZone, Model.TimeZone>(this);
}
