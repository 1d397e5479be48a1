/*
 * Configures a class as a grid data source: id field, page size, height, detail template, feature
 * switches and an actions column. Constructors chain to the id-and-page-size one. That constructor
 * turns on grouping, sorting, resizing, filtering, ordering and actions, sets the height to 550,
 * and fills in the default actions markup and header. The attribute may be applied several times
 * to one class.
 */
using System;

namespace ElviLor.Web.ViewModel.Attributes.Grid
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class GridSourceAttribute : Attribute
    {
        public int PageSize { get; set; }
        public int TableHeight { get; set; }
        public string IdField { get; set; }
        public string DetailTemplate { get; set; }
        public bool Groupable { get; set; }
        public bool Sortable { get; set; }
        public bool Resizable { get; set; }
        public bool Filterable { get; set; }
        public bool Orderable { get; set; }

        public bool IncludeActions { get; set; }
        public string ActionsHtml { get; set; }
        public string ActionsHeaderText { get; set; }

        /// <summary>
        /// With no arguments, the id field is Guid and 25 rows are shown per page.
        /// </summary>
        public GridSourceAttribute() : this("Guid", 25)
        {
        }

        public GridSourceAttribute(string idField) : this(idField, 25)
        {
        }

        public GridSourceAttribute(string idField, int pageSize)
        {
            this.IdField = idField;
            this.PageSize = pageSize;
            this.Groupable = true;
            this.Sortable = true;
            this.Resizable = true;
            this.Filterable = true;
            this.Orderable = true;
            this.IncludeActions = true;
            this.TableHeight = 550;
            // This is a quoted script expression, not plain HTML. The row id always comes from
            // full.Guid, whatever IdField is set to. Each &#39; becomes a quote around that id
            // inside onclick.
            this.ActionsHtml = "\"<div class='btn-group'><a href='#' onclick='editItem(&#39;\" + full.Guid + \"&#39;)' class='btn btn-sm btn-secondary'><i class='fa fa-edit'></i> Edit</a><a href='#' onclick='removeItem(&#39;\" + full.Guid + \"&#39;)' class='btn btn-sm btn-danger'><i class='fa fa-times'></i> Delete</a></div>\"";
            this.ActionsHeaderText = "Actions";
        }

        public GridSourceAttribute(string idField, string detailTemplate) : this(idField, 25, detailTemplate)
        {
        }

        /// <summary>
        /// The detail template is set after the defaults, so it is the only value this form adds.
        /// </summary>
        public GridSourceAttribute(string idField, int pageSize, string detailTemplate) : this(idField, pageSize)
        {
            this.DetailTemplate = detailTemplate;
        }
    }
    
}
