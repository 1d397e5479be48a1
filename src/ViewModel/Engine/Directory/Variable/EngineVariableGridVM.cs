/*
 * Grid view model that feeds the variable repository to a DataTables-based grid. Entities exposes
 * the repository's full query, and RemoveRecord deletes a single variable by guid.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Events;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;
using System;
using System.Linq;

namespace ElviLor.Web.ViewModel.Engine.Directory.Variable
{
    public class EngineVariableGridVM : DataTablesGridVM<VariableDTO, IVariable>
    {
        public EngineVariableGridVM() : base()
        {
            IsLoaded = true;
        }

        public ElviLor.Data.Directory.Services.Base.IDirectoryRepository<IVariable> GetContext()
        {
            return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().VariableRepository;
        }

        /// <summary>
        /// The repository is resolved again on every access to Entities.
        /// </summary>
        public override IQueryable<IVariable> Entities => GetContext().GetAll();

        public override void RemoveRecord(GuidString guid)
        {
            try
            {
                var variableRepository = GetContext();

                // A guid with no matching variable removes nothing, saves nothing and raises no
                // error.
                var entity = variableRepository.FirstOrDefault(x => x.Guid == guid);

                if (entity != null)
                {
                    variableRepository.Remove(entity);
                    variableRepository.Save();
                }
            }
            catch (Exception)
            {
                // Exceptions from the lookup, Remove or Save reach the caller unchanged.
                throw;
            }
        }
    }
}
