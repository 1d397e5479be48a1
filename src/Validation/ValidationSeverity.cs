/*
 * Validation severities: Error is the zero default, then Warning and Info.
 */
namespace ElviLor.Web.Validation;

public enum ValidationSeverity
{
    Error,
    Warning,
    Info
}
