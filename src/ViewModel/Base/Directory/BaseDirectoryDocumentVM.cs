/*
 * Adds no behaviour to BaseDirectoryComponentVM; it only re-exposes that class's four constructors
 * as public, each passing its arguments straight through.
 */
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Web.ViewModel.Base.Directory;

public abstract class BaseDirectoryDocumentVM<TModel, TEntity, TComponent> : BaseDirectoryComponentVM<TModel, TEntity, TComponent>
	where TModel: BaseVM
	where TEntity: IDirectoryComponent
	where TComponent: ICarbonComponent
{
	public BaseDirectoryDocumentVM(string id, TEntity entity) : base(id, entity)
	{
	}

	public BaseDirectoryDocumentVM(string id) : base(id)
	{
	}

	public BaseDirectoryDocumentVM(TEntity entity) : base(entity)
	{
	}

	public BaseDirectoryDocumentVM() : base()
	{
	}
}
