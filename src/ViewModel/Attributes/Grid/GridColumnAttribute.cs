/*
 * Holds a property's grid column settings, given through attribute syntax. Every constructor
 * chains to the parameterless one, so a column starts visible, orderable and filterable, with HTML
 * encoding off. Order stays null, and Width stays zero, unless they are set.
 */
namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(validOn: AttributeTargets.Property)]
    public class GridColumnAttribute : Attribute
    {

        public GridColumnAttribute()
        {
            Hidden = false;
            EncodeHtml = false;
            Orderable = true;
            Filterable = true;
        }

        public GridColumnAttribute(int order) : this()
        {
            Order = order;
        }

        public GridColumnAttribute(string title) : this()
        {
            this.Title = title;
        }

        /// <summary>
        /// Chains through the title constructor, which in turn runs the defaults, so Title and the
        /// defaults are set before Order.
        /// </summary>
        public GridColumnAttribute(int order, string title) : this(title)
        {
            Order = order;
        }

        public int? Order { get; set; }

        public string? ClassName { get; set; }

        public string? Title { get; set; }

        public string? Template { get; set; }

        public string? GroupHeaderTemplate { get; set; }

        public string? Editor { get; set; }

        public bool Hidden { get; set; }
        public bool Orderable { get; set; }
        public bool Filterable { get; set; }

        public bool EncodeHtml { get; set; }

        public int Width { get; set; }

        public string? Format { get; set; }

    }

}
