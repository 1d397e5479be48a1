/*
 * DataTables grid of client accounts, shown as ClientAccountDTO rows. Entities and RemoveRecord
 * both obtain the directory feature's client account repository through GetContext, with a fresh
 * lookup on each call. Removal is by guid and quietly does nothing when no match is found.
 */
using System;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Web.Models.Entities;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Engine.Directory.ClientAccount
{
	public class EngineClientAccountGridVM : DataTablesGridVM<ClientAccountDTO, Data.Directory.Entities.IClientAccount>
	{
		public EngineClientAccountGridVM()
		{
			IsLoaded = true;
		}

		#region Service

		public Abstractions.IRepository<Data.Directory.Entities.IClientAccount> GetContext()
		{
			return BaseManager<ICarbonManagerAdapter, DefaultManagerAdapter>.GetManager().GetFeature<IDirectoryCarbonFeature>().GetContext().ClientAccountRepository;
		}

		#endregion

		#region Properties

		public override System.Linq.IQueryable<Data.Directory.Entities.IClientAccount> Entities
		{
			// Each read returns a new GetAll query from a newly fetched repository, so the grid's
			// filtering and paging build on that query.
			get { return GetContext().GetAll(); }
		}

		#endregion

		#region Public Methods

		public override void RemoveRecord(GuidString guid)
		{
			try
			{
				var repo = GetContext();
				// Looks up the first entity whose guid matches; an unknown guid leaves entity null
				// and skips both Remove and Save.
				var entity = repo.FirstOrDefault(o => o.Guid == guid);
				if (entity != null)
				{
					repo.Remove(entity);
					repo.Save();
				}
			}
			catch (Exception)
			{
				// Rethrows the original exception unchanged, so callers see the same failure as if
				// there were no catch.
				throw;
			}
		}

		#endregion
	}
}
