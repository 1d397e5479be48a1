/*
 * Unpaged list of stored queries for lookups: the base list reads IQuery records through
 * GetContext, which returns the directory feature's query repository. The constructor turns paging
 * off and marks the list loaded.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Managers;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Lookup;

namespace ElviLor.Web.ViewModel.Engine.Directory.Query;

public class EngineQueryLookupVM : EngineDirectoryListVM<IQuery>
{
    #region Constructors

    public EngineQueryLookupVM()
    {
        IsPaged = false;
        IsLoaded = true;
    }

    #endregion

    #region Methods

    public override IDirectoryRepository<IQuery> GetContext()
        => ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<ElviLor.Features.Directory.IDirectoryCarbonFeature>().GetContext().QueryRepository;

    #endregion
}
