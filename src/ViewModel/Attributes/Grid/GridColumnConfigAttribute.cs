/*
 * Attaches a free key and value pair to a property. AllowMultiple lets one property carry any
 * number of these pairs.
 */
namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(validOn: AttributeTargets.Property, AllowMultiple = true)]
    public class GridColumnConfigAttribute : Attribute
    {
        public GridColumnConfigAttribute(string key, string value)
        {
            Key = key;
            Value = value;
        }
        
        public string Key { get; set; }
        public string Value { get; set; }
        
    }
}
