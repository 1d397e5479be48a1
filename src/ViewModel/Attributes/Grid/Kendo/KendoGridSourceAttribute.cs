/*
 * Grid source settings for Kendo grids, adding a server-side paging switch that starts true.
 */
namespace ElviLor.Web.ViewModel.Attributes.Grid.Kendo
{
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class KendoGridSourceAttribute : GridSourceAttribute
    {
        public bool ServerSidePaging { get; set; }

        /// <summary>
        /// There is no detail-template constructor here, so DetailTemplate can only be given as a
        /// named argument.
        /// </summary>
        public KendoGridSourceAttribute() : this("Guid", 25)
        {
        }

        public KendoGridSourceAttribute(string idField) : this(idField, 25)
        {
        }

        public KendoGridSourceAttribute(string idField, int pageSize) : base(idField, pageSize)
        {
            this.ServerSidePaging = true;
        }
    }
}
