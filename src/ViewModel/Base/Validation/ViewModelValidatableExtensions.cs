/*
 * Builds FluentValidation validators for view models by walking their type hierarchy. Each
 * GetDefaultValidator overload casts the view model to the next more general type, calls that
 * type's overload, and then adds its own rules. The chain ends at the ValidatableVM overload,
 * which returns a new empty DefaultViewModelValidator. Because extension overloads are chosen from
 * the static type, each call builds a fresh validator whose rules accumulate from the most general
 * level upward.
 */
using ElviLor.Abstractions;
using ElviLor.Components;
using ElviLor.Data.Directory.Entities.Base;
using ElviLor.Web.ViewModel.Base.Directory;
using FluentValidation;
using ElviLor.Web.Validation;

namespace ElviLor.Web.ViewModel.Base.Validation;

/// <summary>
/// The validator starts with no rules; the extension methods below add them.
/// </summary>
public class DefaultViewModelValidator<TModel> : AbstractValidator<TModel>
    where TModel : ValidatableVM<TModel> {
    public DefaultViewModelValidator() { }
}

public static class DefaultViewModelValidatorExtensions {
    /// <summary>
    /// This is the end of every chain: it creates a new validator per call, so rules added by one
    /// caller never reach another.
    /// </summary>
    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel>(this ValidatableVM<TModel> viewModel)
        where TModel : ValidatableVM<TModel> => new();

    /// <summary>
    /// The cast here and in the overloads below only selects the overload; the object passed on is
    /// the same view model.
    /// </summary>
    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel>(this NotifiableVM<TModel> viewModel)
        where TModel : NotifiableVM<TModel> => ((ValidatableVM<TModel>) viewModel).GetDefaultValidator<TModel>();

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel>(this EditableVM<TModel> viewModel)
        where TModel : EditableVM<TModel> => ((NotifiableVM<TModel>) viewModel).GetDefaultValidator<TModel>();

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel>(this ParameterisedVM<TModel> viewModel)
        where TModel : ParameterisedVM<TModel> => ((EditableVM<TModel>) viewModel).GetDefaultValidator<TModel>();

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity>(
        this EditableEntityVM<TModel, TEntity> viewModel)
        where TModel : EditableEntityVM<TModel, TEntity>
        where TEntity : IEntity => ((EditableVM<TModel>) viewModel).GetDefaultValidator<TModel>();

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity>(
        this BaseDirectoryVM<TModel, TEntity> viewModel)
        where TModel : BaseDirectoryVM<TModel, TEntity>
        where TEntity : IDirectoryComponent {
        // Rules on the entity-typed Tenant and Source are appended after whatever the more general
        // levels added.
        var val = ((EditableEntityVM<TModel, TEntity>) viewModel).GetDefaultValidator<TModel, TEntity>();

        val.RuleFor(x => x.Tenant).NotNull().WithMessage("Please select a Tenant.");
        val.RuleFor(x => x.Source).NotNull().WithMessage("Please select a Source.");

        return val;
    }

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity>(
        this BaseNamedDirectoryVM<TModel, TEntity> viewModel)
        where TModel : BaseNamedDirectoryVM<TModel, TEntity>
        where TEntity : IDirectoryComponent {
        // A named directory view model ends with three rules, in order Tenant, Source, then Name.
        var val = ((BaseDirectoryVM<TModel, TEntity>) viewModel).GetDefaultValidator<TModel, TEntity>();

        val.RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");

        return val;
    }


    /// <summary>
    /// This overload adds nothing and passes straight to the EditableEntityVM overload.
    /// </summary>
    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity>(
        this ParameterisedEntityVM<TModel, TEntity> viewModel)
        where TModel : ParameterisedEntityVM<TModel, TEntity>
        where TEntity : IDirectoryComponent =>
        ((EditableEntityVM<TModel, TEntity>) viewModel).GetDefaultValidator<TModel, TEntity>();

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity>(
        this BaseDirectoryParameterisedVM<TModel, TEntity> viewModel)
        where TModel : BaseDirectoryParameterisedVM<TModel, TEntity>
        where TEntity : IDirectoryComponent {
        var val = ((ParameterisedEntityVM<TModel, TEntity>) viewModel).GetDefaultValidator<TModel, TEntity>();
        // These rules check the guid properties TenantGuid and SourceGuid, not the Tenant and
        // Source checked for non-parameterised directory view models.
        val.RuleFor(x => x.TenantGuid).NotNullOrEmpty().WithMessage("Please select a Tenant.");
        val.RuleFor(x => x.SourceGuid).NotNullOrEmpty().WithMessage("Please select a Source.");

        return val;
    }

    public static DefaultViewModelValidator<TModel> GetDefaultValidator<TModel, TEntity, TComponent>(
        this BaseDirectoryComponentVM<TModel, TEntity, TComponent> viewModel)
        where TModel : BaseDirectoryComponentVM<TModel, TEntity, TComponent>
        where TEntity : IDirectoryComponent
        where TComponent : ICarbonComponent {
        // Example: a component view model ends with four rules, in order TenantGuid, SourceGuid,
        // Name, ComponentGuid.
        var val = ((BaseDirectoryParameterisedVM<TModel, TEntity>) viewModel).GetDefaultValidator<TModel, TEntity>();
        val.RuleFor(x => x.Name).NotEmpty().WithMessage("Name is required.");
        val.RuleFor(x => x.ComponentGuid).NotNullOrEmpty().WithMessage("Please select a Component.");
        return val;
    }
}
