/*
 * Builds the Kendo grid configuration for a model type by reflecting over its property attributes.
 * Columns turns each marked property into a column with its template, editor, aggregates and extra
 * attributes, then adds one command column for properties marked as commands. DataSource builds
 * the schema, paging flags, field types and validation, aggregates and initial sort from the
 * source attribute and the property attributes. Both getters rebuild their results on every read.
 * Toolbar emits the add and export button bar, which links to PageRoute and shows PageTitle.
 */
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.ViewModel.Base.Grid.Kendo;

public abstract class KendoGridVM<TModel,TEntity> : GridVM<TModel,TEntity,KendoPageInfo,KendoSourceDef,KendoColumnDef,KendoGridSourceAttribute> where TModel : EntityModel<TEntity>, new() where TEntity : IEntity
{
    //View Vars
    public abstract string PageTitle { get; }
    public abstract string PageRoute { get; }
    /// <summary>
    /// The HTML goes through JsonConvert, so the result is a quoted, escaped JSON string literal
    /// ready to embed in script rather than raw markup; the Add link targets /{PageRoute}/Edit.
    /// </summary>
    public virtual string Toolbar => JsonConvert.SerializeObject(
        "<div class=\"pull-left\"><a class=\"k-button\" href=\"/" + PageRoute + "/Edit\"><span class=\"k-icon k-i-plus\"></span>&nbsp;Add " + PageTitle + "</a></div>" +
        "<div class=\"pull-right\">"+
        	"<a class=\"k-button\" onClick=\"return exportToExcel()\"><span class=\"k-icon k-i-file-excel\"></span>&nbsp;Export to Excel</a>" +
        	"<a class=\"k-button\" onClick=\"return exportToPdf()\"><span class=\"k-icon k-i-file-pdf\"></span>&nbsp;Export to PDF</a>"+
        "</div>");

	/// <summary>
	/// A new default filter setting is created on each read; subclasses override this to change it.
	/// </summary>
	public virtual KendoFilterable Filterable => new();
	
	public override List<KendoColumnDef> Columns
	{
		get
		{
			List<KendoColumnDef> Cols = new List<KendoColumnDef>();
			foreach (PropertyInfo Prop in typeof(TModel).GetProperties().Where(x=>Attribute.IsDefined(x, typeof(GridColumnAttribute))))
			{
				GridColumnAttribute ColumnAttr = (GridColumnAttribute) Attribute.GetCustomAttribute(Prop, typeof(GridColumnAttribute));
				Attribute[] AggregateAttrs = Attribute.GetCustomAttributes(Prop, typeof(GridAggregateColumnAttribute));
				
				KendoColumnDef Column = new KendoColumnDef()
				{
					Order = ColumnAttr.Order, Field = Prop.Name, Title = ColumnAttr.Title,
					Template = ColumnAttr.Template, GroupHeaderTemplate = ColumnAttr.GroupHeaderTemplate,
					Hidden = ColumnAttr.Hidden, EncodeHtml = ColumnAttr.EncodeHtml, Width = ColumnAttr.Width,
					Format = ColumnAttr.Format, Orderable = ColumnAttr.Orderable, Filterable = ColumnAttr.Filterable
				};

				// The editor is set only when the attribute names one, so otherwise the column
				// keeps its default.
				if (!string.IsNullOrEmpty(ColumnAttr.Editor))
				{
					Column.Editor = ColumnAttr.Editor;
				}
				
				// Every aggregate attribute on the property is listed, so one column can show
				// several aggregates.
				if (AggregateAttrs.Length > 0)
				{
					Column.Aggregates = new List<string>();
					
					for (int x = 0; x < AggregateAttrs.Length; x++)
					{
						Column.Aggregates.Add(((GridAggregateColumnAttribute) AggregateAttrs[x]).Aggregate);
					}
				}
				
				Attribute[] Attrs = Attribute.GetCustomAttributes(Prop, typeof(GridColumnConfigAttribute));
				if (Attrs.Length > 0)
				{
					Dictionary<string,string> Conf = new Dictionary<string, string>();
					for (int x = 0; x < Attrs.Length; x++)
					{
						GridColumnConfigAttribute Attr = (GridColumnConfigAttribute) Attrs[x];
						// Dictionary.Add throws if two config attributes on the same property
						// share a key.
						Conf.Add(Attr.Key, Attr.Value);
					}

					Column.Attributes = Conf;
				}
				
				Cols.Add(Column);
			}
			
			IEnumerable<PropertyInfo> Commands = typeof(TModel).GetProperties().Where(x=>Attribute.IsDefined(x, typeof(GridCommandAttribute)));
			
			List<ColumnCommandDef> Cmds = new List<ColumnCommandDef>();
			foreach (PropertyInfo Prop in Commands)
			{
				GridCommandAttribute CommandAttr = (GridCommandAttribute) Attribute.GetCustomAttribute(Prop, typeof(GridCommandAttribute));

				ColumnCommandDef Command = new ColumnCommandDef()
				{
					Order = CommandAttr.Order,
					Name = CommandAttr.Name, Text = CommandAttr.Text,
					ClassName = CommandAttr.ClassName + (CommandAttr.IsHidden ? " hidden" : "") + (CommandAttr.Name == "destroy" ? " k-grid-delete" : "") + (!string.IsNullOrEmpty(CommandAttr.CommandFunction) ? " k-grid-" + CommandAttr.Name.Replace(" ","") : ""),
					IsHidden = CommandAttr.IsHidden
				};
				
				if (!string.IsNullOrEmpty(CommandAttr.CommandFunction))
				{
					Command.ClickCommand = CommandAttr.CommandFunction;
				}
				
				Cmds.Add(Command);
			}

			if (Cmds.Count > 0)
			{
				// Commands that have an order come first, ascending, and unordered ones follow.
				List<ColumnCommandDef> SortedCmds = Cmds.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();
				// The command column sets no Order, so the final sort below places it after every
				// column that has one.
				Cols.Add(new KendoColumnDef()
				{
					Commands = SortedCmds,
					Width = (SortedCmds.Count(x => !x.IsHidden) * 100) + 10
				});
			}
			
			//Order the list by order before returning
			
			return Cols.OrderByDescending(x => x.Order.HasValue).ThenBy(x => x.Order).ToList();
		}
	}
	public override KendoSourceDef DataSource
	{
		get
		{
			// With no source attribute on the model type there is no data source at all.
			if (DataSourceAttribute == null)
				return null;
			
			KendoSourceDef Schema = new KendoSourceDef()
			{
				PageSize = DataSourceAttribute.PageSize
			};
			
			Schema.Schema.Model.IdField = DataSourceAttribute.IdField;
			// The response JSON is expected to carry the rows under "data" and the row count under
			// "total".
			Schema.Schema.Total = "total";
			Schema.Schema.Data = "data";
			
			// Server-side paging also moves sorting and filtering to the server, so the server
			// receives all three.
			if (DataSourceAttribute.ServerSidePaging)
			{
				Schema.ServerPaging = true;
				Schema.ServerSorting = true;
				Schema.ServerFiltering = true;
			}
			
			IEnumerable<PropertyInfo> SourceColumns = typeof(TModel).GetProperties().Where(x => Attribute.IsDefined(x, typeof(GridSourceColumnAttribute)));
			foreach (PropertyInfo Prop in SourceColumns)
			{
				GridSourceColumnAttribute ColumnAttr = (GridSourceColumnAttribute)Attribute.GetCustomAttribute(Prop, typeof(GridSourceColumnAttribute));
				SourceFieldDef Field = new SourceFieldDef()
				{
					Type = ColumnAttr.Type, Editable = ColumnAttr.Editable, DefaultValue = ColumnAttr.DefaultValue
				};
				
				Attribute[] Attrs = Attribute.GetCustomAttributes(Prop, typeof(GridColumnValidationAttribute));
				if (Attrs.Length > 0)
				{
					Dictionary<string,object> Validation = new Dictionary<string, object>();
					for (int x = 0; x < Attrs.Length; x++)
					{
						GridColumnValidationAttribute Attr = (GridColumnValidationAttribute)Attrs[x];
						// Dictionary.Add throws if two validation attributes on the same property
						// share a rule name.
						Validation.Add(Attr.RuleName, Attr.Value);
					}
					Field.Validation = Validation;
				}

				// Keyed by the property name, which matches the Field used for the same property
				// in Columns.
				Schema.Schema.Model.Fields.Add(Prop.Name, Field);
			}

			IEnumerable<PropertyInfo> AggregateColumns = typeof(TModel).GetProperties().Where(x => Attribute.IsDefined(x, typeof(GridAggregateColumnAttribute)));
			
			List<AggregateDef> Aggregates = new List<AggregateDef>();
			foreach (PropertyInfo Prop in AggregateColumns)
			{
				// Only the first aggregate attribute of a property is taken here, while Columns
				// lists all of them; a property with two aggregate attributes gets a single
				// AggregateDef.
				GridAggregateColumnAttribute Aggregate = (GridAggregateColumnAttribute)Attribute.GetCustomAttributes(Prop, typeof(GridAggregateColumnAttribute))[0];
				Aggregates.Add(new AggregateDef()
				{
					Field = Prop.Name, Aggregate = Aggregate.Aggregate
				});
			}
			// Aggregate and Sort are assigned only when there is something to set; otherwise they
			// keep whatever KendoSourceDef starts with.
			if (Aggregates.Count > 0)
			{
				Schema.Aggregate = Aggregates;
			}
				
				
				
			IEnumerable<PropertyInfo> SortColumns = typeof(TModel).GetProperties().Where(x => Attribute.IsDefined(x, typeof(GridSortColumnAttribute)));
			
			List<SortDef> Sorts = new List<SortDef>();
			foreach (PropertyInfo Prop in SortColumns)
			{
				// The direction enum's name becomes the sort direction string sent to Kendo.
				GridSortColumnAttribute Aggregate = (GridSortColumnAttribute)Attribute.GetCustomAttribute(Prop, typeof(GridSortColumnAttribute));
				Sorts.Add(new SortDef()
				{
					Field = Prop.Name, Direction = Aggregate.Direction.ToString()
				});
			}
			if (Sorts.Count > 0)
			{
				Schema.Sort = Sorts;
			}

			return Schema;
		}
	}
}
