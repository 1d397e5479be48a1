namespace ElviLor.Web.Models.Entities.Base;

using ElviLor.Abstractions;
using ElviLor.Models;
using Data.Directory.Entities.Base;
using ViewModel.Attributes.Grid;

/// <summary>
/// Base for named directory models with name, description and notes, each kept in the model's value
/// store under its property name.
/// </summary>
public class BaseDirectoryDTO<TEntity> : AuditableModel<TEntity>
    where TEntity : INamed, IDirectoryEntity
{
    /// <summary>
    /// The display name of this directory entity.
    /// </summary> 
    [GridColumn(1, "Name", Template = "\"<a href='\" + pageRoute + \"/edit/\" + full.Guid + \"'>\" + data + \"</a>\"", Width = 200)]
    [GridSourceColumn("string")]
    [GridColumnValidation("required", true)]
    [GridSortColumn(SortDirection.asc)]
    [ListOfValuesColumn(0, Width = 200)] 
    public virtual string? Name { get { return base.Get<string?>("Name"); } set { base.Set(value, "Name"); } }

    /// <summary>
    /// The description of this directory entity.
    /// </summary>
    public virtual string? Description { get { return base.Get<string?>("Description"); } set { base.Set(value, "Description"); } }

    /// <summary>
    /// Text notes on this directory entity.
    /// </summary>
    public virtual string? Notes { get { return base.Get<string?>("Notes"); } set { base.Set(value, "Notes"); } }

    /// <summary>
    /// Fills the name fields first, then runs the auditable base mapping.
    /// </summary>
    public override void ToModel(TEntity entity)
    {
        Name = entity.Name;
        Description = entity.Description;
        Notes = entity.Notes;
        base.ToModel(entity);
    }
}
