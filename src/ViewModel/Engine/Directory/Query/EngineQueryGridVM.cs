/*
 * Grid of stored queries: the base grid shows QueryDTO rows for IQuery records, and GetContext
 * supplies the query repository from the directory feature's context. The constructor marks the
 * grid loaded when it is created.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Directory;
using ElviLor.Web.ViewModel.Base.Lookup;

namespace ElviLor.Web.ViewModel.Engine.Directory.Query;

public class EngineQueryGridVM : EngineDirectoryGridVM<QueryDTO, IQuery>
{
    #region Constructors

    public EngineQueryGridVM()
    {
        IsLoaded = true;
    }

    #endregion

    #region Methods

    public override IDirectoryRepository<IQuery> GetContext()
        => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().QueryRepository;

    #endregion
}
