using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationRewrite : IEntity
{
    GuidString ApplicationGuid { get; }

    string Regex { get; }

    string Replacement { get; }

    int Sequence { get; }
}
