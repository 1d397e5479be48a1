using ElviLor.Abstractions;

namespace ElviLor.Models;

/// <summary>The model of a record that keeps who made and changed it.</summary>
public class AuditableModel<TEntity> : EntityModel<TEntity> where TEntity : IEntity
{
}
