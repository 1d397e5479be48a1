/*
 * Marks a property with an aggregate name, stored exactly as given. Because AllowMultiple is set,
 * one property can carry several aggregates.
 */
namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(validOn: AttributeTargets.Property, AllowMultiple = true)]
    public class GridAggregateColumnAttribute : Attribute
    {
        public GridAggregateColumnAttribute(string aggregate)
        {
            Aggregate = aggregate;
        }
        
        public string Aggregate { get; set; }
        
    }
}
