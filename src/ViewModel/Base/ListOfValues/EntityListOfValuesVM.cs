/*
 * Serves a list of values over every entity the repository's GetAll returns, showing the Name
 * field and marking itself loaded at construction, since Entities queries the repository each time
 * it is read.
 */
using ElviLor.Abstractions;
using ElviLor.Models;
using ElviLor.ViewModel.Enums;
using ElviLor.Web.Events;
using System.Linq;
using System.Linq.Expressions;

namespace ElviLor.Web.ViewModel.Base.ListOfValues;

public class EntityListOfValuesVM<TModel, TInterface> : 
    ListOfValuesVM<TModel, TInterface, string>
    where TModel : EntityModel<TInterface>, new()
    where TInterface : class, IEntity
{
    private readonly IRepository<TInterface> _repository;

    public EntityListOfValuesVM(IRepository<TInterface> repository)
    {
        _repository = repository;
        IsLoaded = true;
    }

    public override IQueryable<TInterface> Entities => _repository.GetAll();
    public override string TextField => "Name";
}
