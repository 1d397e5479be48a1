using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationProxy : IEntity
{
    GuidString ApplicationGuid { get; }

    string ReverseRoute { get; }

    string Route { get; }
}
