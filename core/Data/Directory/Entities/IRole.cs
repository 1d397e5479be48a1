using ElviLor.Abstractions;

namespace ElviLor.Data.Directory.Entities;

/// <summary>A role that user accounts hold.</summary>
public interface IRole : IEntity
{
    string Name { get; set; }
}
