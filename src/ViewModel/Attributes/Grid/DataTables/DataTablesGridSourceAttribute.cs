/*
 * Extends the grid source settings with DataTables options: paging style, layout string, length
 * menu and interface text. Every constructor reaches the id-and-page-size one. The base defaults
 * and the DataTables defaults below are therefore applied before any detail template or named
 * argument.
 */
using System.Collections.Generic;
using ElviLor.Web.ViewModel.Base.Grid.DataTables;

namespace ElviLor.Web.ViewModel.Attributes.Grid.DataTables
{
    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class DataTablesGridSourceAttribute : GridSourceAttribute
    {
        /// <summary>
        /// full_numbers, simple_numbers, full, simple, 
        /// </summary>
        public string PagingType { get; set; }

        public string TableDom { get; set; }
        public bool Pagable { get; set; }
        public bool PageChange { get; set; }

        public List<List<string>> LengthMenu { get; set; }
        public DataTablesLanguageDef Language { get; set; }

        /// <summary>
        /// Defaults to an id field named Guid and 25 rows per page.
        /// </summary>
        public DataTablesGridSourceAttribute() : this("Guid", 25)
        {
        }

        public DataTablesGridSourceAttribute(string idField) : this(idField, 25)
        {
        }

        public DataTablesGridSourceAttribute(string idField, int pageSize) : base(idField, pageSize)
        {
            // Paging and page-length changes are on by default, with numbered page buttons.
            this.Pagable = true;
            this.PageChange = true;
            this.PagingType = "full_numbers";
            this.TableDom = "<'row'<'col-md-8 col-sm-12'li><'col-md-4 col-sm-12'<'table-group-actions pull-right'p>>r><'table-responsive't><'row'<'col-md-8 col-sm-12'li><'col-md-4 col-sm-12'<'pull-right'p>>>";
            // The first row holds page-size values and the second their labels. DataTables reads
            // -1 as all rows, which is shown as All.
            this.LengthMenu = new List<List<string>>()
            {
                new List<string> {"10", "25", "50", "-1"},
                new List<string> {"10", "25", "50", "All"}
            };

            // _TOTAL_ and _MENU_ are DataTables placeholders for the record count and the
            // page-size selector.
            Language = new DataTablesLanguageDef
            {
                Info = "<span class='seperator'>|</span>Found total _TOTAL_ records.",
                InfoEmpty = "<span class='seperator'>|</span>No records found to show.",
                EmptyTable = "No data available in table.",
                ZeroRecords = "No matching records found!",
                LengthMenu = "View _MENU_ records",

                Paginate = new DataTablesLanguagePaginate()
                {
                    Previous = "Prev",
                    Next = "Next",
                    Last = "Last",
                    First = "First",
                    Page = "Page",
                    PageOf = "of"
                }
            };
        }

        public DataTablesGridSourceAttribute(string idField, string detailTemplate) : this(idField, 25, detailTemplate)
        {
        }

        /// <summary>
        /// DetailTemplate is the inherited property. It is set after the two-argument chain has
        /// filled in every other default.
        /// </summary>
        public DataTablesGridSourceAttribute(string idField, int pageSize, string detailTemplate) : this(idField,
            pageSize)
        {
            this.DetailTemplate = detailTemplate;
        }
    }
}
