using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationHostBinding : IEntity
{
    GuidString ApplicationGuid { get; }

    string IPV4Address { get; }

    string IPV6Address { get; }

    string Type { get; }
}
