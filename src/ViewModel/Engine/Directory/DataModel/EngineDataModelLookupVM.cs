/*
 * Lookup list of data models for picking a record. Paging is switched off and IsLoaded is set in
 * the constructor. GetContext hands the inherited list logic the data model repository, reached
 * through the manager, directory feature and context.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.ViewModel.Base.Grid;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataModel
{
    public class EngineDataModelLookupVM : EngineDirectoryListVM<IDataModel>
    {
        public EngineDataModelLookupVM()
        {
            IsPaged = false;
            IsLoaded = true;
        }

        public override IDirectoryRepository<IDataModel> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().DataModelRepository;
        }
    }
}
