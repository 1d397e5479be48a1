/*
 * Declares a per-application regex and replacement pair, each carrying an integer Sequence beside
 * it.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;

namespace ElviLor.Data.Directory.Entities;

public interface IApplicationRewrite : IEntity
{
    GuidString ApplicationGuid { get; set; }

    string Regex { get; set; }

    string Replacement { get; set; }

    int Sequence { get; set; }
}
