/*
 * Closes the six-parameter GridVM over the given model, entity, page-info, data-source and column
 * types, supplying GridSourceAttribute as the last type argument so subclasses need not name it.
 */
using ElviLor.Abstractions;
using ElviLor.Models;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Base.Grid.Kendo;

namespace ElviLor.Web.ViewModel.Base.Grid;

public abstract class GridVM<TModel, TEntity, TPageInfo, TDataSourceDef, TColumnDef> :
    GridVM<TModel, TEntity, TPageInfo, TDataSourceDef, TColumnDef, GridSourceAttribute>
    where TModel : EntityModel<TEntity>, new()
    where TEntity : IEntity
    where TPageInfo : PageInfo, new()
    where TDataSourceDef : class
    where TColumnDef : ColumnDef, new()
{
    protected GridVM() : base()
    {
        
    }
}
