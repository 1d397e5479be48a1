using ElviLor.Abstractions;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory;

/// <summary>One unit of work on the directory database, with a repository for each kind of record.</summary>
public interface IDirectoryDbContext : IDisposable
{
    IRepository<ICountry> CountryRepository { get; }

    IRepository<ICulture> CultureRepository { get; }

    IRepository<ICurrency> CurrencyRepository { get; }

    IRepository<ITimeZone> TimeZoneRepository { get; }

    int SaveChanges();
}
