/*
 * Attaches a named validation rule to a property, with an untyped value and an optional message.
 * Because AllowMultiple is set, one property can hold several rules.
 */
namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(validOn: AttributeTargets.Property, AllowMultiple = true)]
    public class GridColumnValidationAttribute : Attribute
    {
        public GridColumnValidationAttribute(string ruleName, object value)
        {
            RuleName = ruleName;
            Value = value;
        }
        
        public string RuleName { get; set; }
        public object Value { get; set; }
        public string? Message { get; set; }
        
    }
}
