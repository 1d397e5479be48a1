using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationIPFilter : IEntity
{
    GuidString ApplicationGuid { get; }

    string Blacklist { get; }

    string Whitelist { get; }
}
