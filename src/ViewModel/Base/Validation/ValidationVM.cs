using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Threading;
using System.Threading.Tasks;
using ElviLor.ViewModel.Attributes;
using ElviLor.Web.Validation;
using FluentValidation;
using Newtonsoft.Json;

namespace ElviLor.Web.ViewModel.Base.Validation
{
    /// <summary>
    /// Provides a base class for view models that support validation using a fluent interface and validation rules
    /// defined in accordance with the FluentValidation framework. This class wraps a validator instance and exposes
    /// methods and properties to configure validation rules, perform synchronous and asynchronous validation, and
    /// retrieve validation results.
    /// </summary>
    /// <typeparam name="TModel">The type of the model being validated. Must derive from <see cref="BaseVM"/>.</typeparam>
    public class ValidationVM<TModel> : BaseVM where TModel : BaseVM
    {
        /// <summary>
        /// Excluded from JSON so the validator and its rules never travel with the serialized view
        /// model state.
        /// </summary>
        [JsonIgnore]
        private ViewModelValidator<TModel> Validator { get; set; }

        /// <summary>
        /// Initializes a new instance of the ValidationVM class, preparing it for validation operations.
        /// </summary>
        public ValidationVM()
        {
            if (Validator == null)
            {
                // Each instance gets its own validator, so rules added through RuleFor, RuleSet,
                // When and the other builders apply only to this instance.
                Validator = new ViewModelValidator<TModel>();
            }
        }


        /// <summary>
        /// Gets the result of the most recent validation operation, providing details on errors or warnings that were
        /// detected.
        /// </summary>
        public EngineValidationResult ValidationResult
        {
            get => Get<EngineValidationResult>();
            set => Set(value);
        }

        /// <summary>
        /// Gets a value indicating whether the current state is valid according to the defined validation rules.
        /// </summary>
        public bool IsValid
        {
            get => Get<bool>();
            set => Set(value);
        }

        /// <summary>
        /// Includes another validator in addition to those associated with TModel. Useful if you need to separate 
        /// rules into different validation classes.
        /// </summary>
        public void Include(IValidator<TModel> validator)
        {
            Validator.Include(validator);
        }

        /// <summary>
        /// Starts building a validation rule for the property specified in the lambda expression.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property being validated. This type parameter cannot be inferred. It must be specified explicitly.</typeparam>
        /// <param name="rule">A member expression representing the property to validate for this rule.</param>
        /// <returns>A rule-builder that can be used to configure validation rules for the specified property.</returns>
        public IRuleBuilderInitial<TModel, TProperty> RuleFor<TProperty>(Expression<Func<TModel, TProperty>> rule)
        {
            // Each call registers another rule on this instance's validator. Rules are typically
            // declared once, for example in a derived constructor, before the first Validate call.
            return Validator.RuleFor(rule);
        }

        /// <summary>
        /// Starts building a validation rule for each element in the collection property specified in the lambda
        /// expression.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property being validated.</typeparam>
        /// <param name="rule">A member expression representing the property to validate for this rule.</param>
        /// <returns>A rule-builder that can be used to configure validation rules for the specified property.</returns>
        public IRuleBuilderInitialCollection<TModel, TProperty> RuleForEach<TProperty>(Expression<Func<TModel, IEnumerable<TProperty>>> rule)
        {
            return Validator.RuleForEach(rule);
        }

        /// <summary>
        /// Starts a named rule-set to be declared.
        /// </summary>
        /// <param name="ruleSetName">The name of this RuleSet</param>
        /// <param name="action">An action that defines the rules that should belong to this RuleSet</param>
        public void RuleSet(string ruleSetName, Action action)
        {
            Validator.RuleSet(ruleSetName, action);
        }

        /// <summary>
        /// Defines a condition that applies to several rules
        /// </summary>
        /// <param name="predicate">The condition that should be applied to the rules</param>
        /// <param name="action">Action that encapsulates the rules.</param>
        public void Unless(Func<TModel, bool> predicate, Action action)
        {
            Validator.Unless(predicate, action);
        }

        /// <summary>
        /// Defines an asynchronous condition that applies to several rules
        /// </summary>
        /// <param name="predicate">The asynchronous condition that should be applied to the rules</param>
        /// <param name="action">Action that encapsulates the rules.</param>
        public void UnlessAsync(Func<TModel, CancellationToken, Task<bool>> predicate, Action action)
        {
            Validator.UnlessAsync(predicate, action);
        }

        /// <summary>
        /// Defines a condition that applies to several rules.
        /// </summary>
        /// <param name="predicate">The condition that should be applied to the rules</param>
        /// <param name="action">Action that encapsulates the rules</param>
        public void When(Func<TModel, bool> predicate, Action action)
        {
            Validator.When(predicate, action);
        }

        /// <summary>
        /// Defines an asynchronous condition that applies to several rules
        /// </summary>
        /// <param name="predicate">The asynchronous condition that should be applied to the rules</param>
        /// <param name="action">Action that encapsulates the rules.</param>
        public void WhenAsync(Func<TModel, CancellationToken, Task<bool>> predicate, Action action)
        {
            Validator.WhenAsync(predicate, action);
        }

        /// <summary>
        /// Attempts to validate the specified model and returns a value indicating whether the validation succeeded,
        /// along with the validation result.
        /// </summary>
        /// <param name="model">The model object to be validated.</param>
        /// <param name="result">When this method returns, contains the engine validation result if validation was performed; otherwise,
        /// null.</param>
        /// <returns>true if validation was performed and the model is valid; otherwise, false.</returns>
        public bool TryValidate(TModel model, out EngineValidationResult result)
        {
            // Runs the synchronous path, so IsValid and the change notifications are updated as
            // well.
            Validate(model);
            result = ValidationResult;
            // A null ValidationResult counts as invalid, so callers get false rather than an
            // exception.
            return ValidationResult?.IsValid ?? false;
        }

        /// <summary>
        /// Performs validation on the specified model instance for this validatable view model.
        /// </summary>
        /// <param name="model">The model instance to validate. Must not be null.</param>
        public void Validate(TModel model)
        {
            // The model passed in is validated, not necessarily this instance. TModel is only
            // constrained to BaseVM.
            var result = Validator.Validate(model);
            ValidationResult = result.ToEngineValidationResult();
            IsValid = result.IsValid;

            // Both values are stored before either notification is raised, so a listener reacting
            // to one already sees the other updated.
            Changed(() => ValidationResult);
            Changed(() => IsValid);
        }

        /// <summary>
        /// Validates the specified model asynchronously and returns an engine validation result containing any
        /// validation errors or warnings.
        /// </summary>
        /// <param name="model">The model instance to validate. Cannot be null.</param>
        /// <param name="cancellation">A cancellation token that can be used to cancel the validation operation.</param>
        /// <returns>An engine validation result that describes whether the model is valid and includes all validation errors or
        /// warnings.</returns>
        public async Task<EngineValidationResult> ValidateAsync(TModel model, CancellationToken cancellation = default)
        {
            var result = await Validator.ValidateAsync(model, cancellation);
            ValidationResult = result.ToEngineValidationResult();
            IsValid = result.IsValid;

            Changed(() => ValidationResult);
            Changed(() => IsValid);
            return ValidationResult;
        }
    }

    /// <summary>
    /// Extensions for ValidationVM. The constraint requires TModel to be a ValidatableVM of itself,
    /// which is narrower than the class constraint.
    /// </summary>
    public static class ValidationVMExtensions
    {
        /// <summary>
        /// Forwards to the instance Include and returns the same view model, so the call can be
        /// chained.
        /// </summary>
        public static ValidationVM<TModel> Include<TModel>(this ValidationVM<TModel> validationVM, IValidator<TModel> validator) where TModel : ValidatableVM<TModel>
        {
            validationVM.Include(validator);
            return validationVM;
        }
    }
}
