/*
 * Grid model for media collections that adds caption, view count, last viewed date and rating as
 * grid columns five to eight, each also defined as a list-of-values column. ToModel copies these
 * four values before the base class maps the rest.
 */
using ElviLor.Data.Directory.Entities;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class MediaCollectionDTO : BaseComponentDTO<IMediaCollection>
    {
        /// <summary>
        /// For Caption, the list-of-values width is 80 against 120 in the grid. The other three
        /// properties use equal widths in both.
        /// </summary>
        [GridColumn(5, "Caption", Width = 120)]
        [GridSourceColumn("string")]
        [ListOfValuesColumn(5, "Caption", Width = 80)]
        public string Caption { get; set; }

        [GridColumn(6, "View Count", Width = 80)]
        [GridSourceColumn("int")]
        [ListOfValuesColumn(6, "View Count", Width = 80)]
        public int ViewCount { get; set; }

        [GridColumn(7, "Last Viewed Date", Width = 80)]
        [GridSourceColumn("date")]
        [ListOfValuesColumn(7, "Last Viewed Date", Width = 80)]
        public System.DateTime? LastViewedDate { get; set; }

        /// <summary>
        /// The property is decimal, while its source column type is given as "double".
        /// </summary>
        [GridColumn(8, "Rating", Width = 120)]
        [GridSourceColumn("double")]
        [ListOfValuesColumn(8, "Rating", Width = 120)]
        public decimal Rating { get; set; }

        /// <summary>
        /// A null entity throws at the first read, before the base call.
        /// </summary>
        public override void ToModel(IMediaCollection entity)
        {
            Caption = entity.Caption;
            ViewCount = entity.ViewCount;
            LastViewedDate = entity.LastViewedDate;
            Rating = entity.Rating;
            base.ToModel(entity);
        }
    }
}
