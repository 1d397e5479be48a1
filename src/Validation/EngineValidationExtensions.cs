/*
 * Converts FluentValidation results into the engine's own serializable result and error types. It
 * also adds a rule that rejects values that do not parse to a non-empty GuidString.
 * ToEngineValidationResult passes each failure to ToEngineValidationError, which copies its fields
 * and maps its severity through ToEngineValidationSeverity. EngineValidationResult then groups
 * errors by property on demand and reports validity from the error count.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions.Types;
using FluentValidation;
using FluentValidation.Resources;
using FluentValidation.Results;
using FluentValidation.Validators;

namespace ElviLor.Web.Validation
{
    public static class EngineValidationExtensions
    {
        /// <summary>
        /// Attaches GuidStringNotEmptyValidator, so the rule fails on null, on text that does not
        /// parse as a GuidString, and on an empty GuidString.
        /// </summary>
        public static IRuleBuilderOptions<T, TProperty> NotNullOrEmpty<T, TProperty>(this IRuleBuilder<T, TProperty> ruleBuilder) where TProperty : struct
        {
            return ruleBuilder.SetValidator(new GuidStringNotEmptyValidator());
        }

        /// <summary>
        /// Builds a new result and adds one converted error per failure, keeping their order. An
        /// empty Errors list gives a result whose IsValid is true.
        /// </summary>
        internal static EngineValidationResult ToEngineValidationResult(this ValidationResult result)
        {
            var engineResult = new EngineValidationResult();

            foreach (var error in result.Errors)
            {
                engineResult.Errors.Add(error.ToEngineValidationError());
            }

            return engineResult;
        }

        /// <summary>
        /// ResourceName is not set here, so converted errors carry it as null.
        /// </summary>
        internal static EngineValidationError ToEngineValidationError(this ValidationFailure failure)
        {
            return new EngineValidationError(failure.PropertyName, failure.ErrorMessage, failure.AttemptedValue)
            {
                CustomState = failure.CustomState,
                Severity = ToEngineValidationSeverity(failure.Severity),
                ErrorCode = failure.ErrorCode,
                FormattedMessageArguments = failure.FormattedMessageArguments,
                FormattedMessagePlaceholderValues = failure.FormattedMessagePlaceholderValues
            };
        }

        internal static ValidationSeverity ToEngineValidationSeverity(this Severity severity)
        {
            // Severity.Error and any value outside the three named members both map to
            // ValidationSeverity.Error.
            switch (severity)
            {
                case Severity.Info:
                    return ValidationSeverity.Info;
                case Severity.Warning:
                    return ValidationSeverity.Warning;
                case Severity.Error:
                default:
                    return ValidationSeverity.Error;
            }
        }
    }

    [Serializable]
    public class EngineValidationResult
    {
        public IList<EngineValidationError> Errors { get; }

        /// <summary>
        /// Rebuilt on every read by grouping errors by PropertyName. For example, errors on Name,
        /// Age and Name give Name with two entries and Age with one. A null PropertyName makes the
        /// dictionary throw, since it rejects null keys.
        /// </summary>
        public Dictionary<string, List<EngineValidationError>> PropertyErrors
        {
            get
            {
                var errors = new Dictionary<string, List<EngineValidationError>>();

                if (Errors is not null)
                {
                    foreach (var failure in Errors)
                    {
                        if (!errors.ContainsKey(failure.PropertyName))
                        {
                            errors.Add(failure.PropertyName, new List<EngineValidationError>());
                        }

                        errors[failure.PropertyName].Add(failure);
                    }
                }

                return errors;
            }
        }

        /// <summary>
        /// True only when no errors were recorded. Severity is ignored, so a lone Info entry still
        /// makes the result invalid.
        /// </summary>
        public bool IsValid => Errors.Count == 0;

        public EngineValidationResult()
        {
            Errors = new List<EngineValidationError>();
        }

        public EngineValidationResult(IEnumerable<EngineValidationError> failures)
        {
            // Null entries are dropped and the rest go into a new list, so later changes to the
            // source sequence do not alter Errors.
            Errors = failures.Where(failure => failure is not null).ToList();
        }

        public override string ToString()
        {
            return string.Join(Environment.NewLine, Errors.Select(failure => failure.ErrorMessage));
        }
    }

    [Serializable]
    public class EngineValidationError
    {
        public EngineValidationError(string propertyName, string errorMessage) : this(propertyName, errorMessage, null)
        {
        }

        public EngineValidationError(string propertyName, string errorMessage, object attemptedValue)
        {
            PropertyName = propertyName;
            ErrorMessage = errorMessage;
            AttemptedValue = attemptedValue;
        }

        public string PropertyName { get; set; }
        public string ErrorMessage { get; set; }
        public object AttemptedValue { get; set; }
        public object CustomState { get; set; }
        public ValidationSeverity Severity { get; set; }
        public string ErrorCode { get; set; }
        public object[] FormattedMessageArguments { get; set; }
        public Dictionary<string, object> FormattedMessagePlaceholderValues { get; set; }

        public string ResourceName { get; set; }

        public override string ToString()
        {
            return ErrorMessage;
        }
    }

    public class GuidStringNotEmptyValidator : PropertyValidator
    {
        public GuidStringNotEmptyValidator() : base(new LanguageStringSource("GuidStringNotEmptyValidator"))
        {
        }

        /// <summary>
        /// The value is converted with ToString before parsing, so any type whose text form is a
        /// non-empty GuidString passes.
        /// </summary>
        protected override bool IsValid(PropertyValidatorContext context)
        {
            if (context.PropertyValue == null) return false;

            GuidString guid;
            var success = GuidString.TryParse(context.PropertyValue.ToString(), out guid);

            if (!success || guid.IsEmpty) return false;

            return true;
        }
    }
}
