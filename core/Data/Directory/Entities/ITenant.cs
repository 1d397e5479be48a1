using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>Who owns directory records.</summary>
public interface ITenant : IEntity
{
    string Name { get; }
}
