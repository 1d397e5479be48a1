/*
 * Grid view model that serves contacts to a DataTables grid. Entities gives the base class the
 * repository's full query, and RemoveRecord deletes one contact by guid. Both go through
 * GetContext, which looks up the contact repository through the engine manager's directory feature
 * on every call.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services.Base;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Linq;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;


namespace ElviLor.Web.ViewModel.Engine.Directory.Contact
{
    public class EngineContactGridVM : DataTablesGridVM<ContactDTO, IContact>
    {
        public EngineContactGridVM() : base() { IsLoaded = true; }

        public IDirectoryRepository<IContact> GetContext()
        {
            return ElviLor.Abstractions.Managers.BaseManager<ElviLor.Managers.Engine.ICarbonManagerAdapter, ElviLor.Managers.Engine.DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ContactRepository;
        }
        /// <summary>
        /// Builds a new GetAll query on each read; no filter or order is applied here.
        /// </summary>
        public override IQueryable<IContact> Entities => GetContext().GetAll();

        /// <summary>
        /// Deletes by guid and saves. An unknown guid does nothing, and an exception from lookup,
        /// remove or save reaches the caller.
        /// </summary>
        public override void RemoveRecord(GuidString guid)
        {
            try
            {
                var repository = GetContext();
                // Only the first contact whose guid matches is removed; no match leaves the
                // repository unsaved.
                var entity = repository.FirstOrDefault(o => o.Guid == guid);

                if (entity != null)
                {
                    repository.Remove(entity);
                    repository.Save();
                }
            }
            catch (Exception)
            {
                throw;
            }
        }
    }
}
