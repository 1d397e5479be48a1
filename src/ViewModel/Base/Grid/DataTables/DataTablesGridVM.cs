/*
 * Builds the DataTables client configuration for a grid whose model type carries attributes. The
 * DataSource getter reads the type-level source attribute for the table options and adds a fixed
 * set of export buttons. It turns each property marked as a source column into a column definition
 * and appends the action column when that is enabled. It then sorts the columns and maps the
 * sort-marked properties to column indexes. The whole result is rebuilt by reflection on every
 * read, and it is null when the model type has no source attribute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElviLor.Abstractions;
using ElviLor.Data.Entities.Base;
using ElviLor.Extensions;
using ElviLor.Models;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Base.Commands;
using ElviLor.Web.ViewModel.Base.Route;
using ElviLor.Web.ViewModel.Commands;
using ElviLor.Web.ViewModel.Engine.Directory.Component;
using ElviLor.Web.ViewModel.Enums;
using ElviLor.Web.ViewModel.Response;
using Newtonsoft.Json.Linq;

namespace ElviLor.Web.ViewModel.Base.Grid.DataTables;

public abstract class DataTablesGridVM<TModel, TEntity> : GridVM<TModel, TEntity, DatatablesPageInfo, DataTablesSourceDef, DataTablesColumnDef>, IDataTablesGridVM
	where TModel : EntityModel<TEntity>, new()
	where TEntity : IEntity
{
	protected DataTablesGridVM() : base() { }

	internal DataTablesGridSourceAttribute DataSourceAttribute
	{
		get
		{
			// The attribute is read from the model type, not the instance; FirstOrDefault gives
			// null when it is absent, and DataSource then returns null.
			return Attribute.GetCustomAttributes(typeof(TModel), typeof(DataTablesGridSourceAttribute)).FirstOrDefault() as DataTablesGridSourceAttribute;
		}
	}

	public override DataTablesSourceDef DataSource
	{
		get
		{
			var cfg = this.DataSourceAttribute;
			if (cfg == null)
				return null;

			var result = new DataTablesSourceDef()
			{
				AllowPageLengthChange = cfg.PageChange,
				AllowOrdering = cfg.Orderable,
				AllowPaging = cfg.Pagable,
				AllowSearching = cfg.Filterable,
				PageLength = cfg.PageSize,
				RowId = cfg.IdField,
				TableDom = cfg.TableDom,
				LengthMenu = cfg.LengthMenu,
				PagingType = cfg.PagingType,
				Language = cfg.Language
			};

			result.Buttons = new List<DataTablesButtonDef>()
			{
				new DataTablesButtonDef()
				{
					// The copy button exports only the rows on the current page, while the other
					// buttons keep the DataTables defaults.
					Extend = "copy",
					Text = "Copy",
					ExportOptions = new DataTablesButtonExportOptions()
					{
						Modifier = new DataTablesButtonExportModifier()
						{
							Page = "current"
						}
					}
				},
				new DataTablesButtonDef()
				{
					Extend = "csv",
					Text = "CSV"
				},
				new DataTablesButtonDef()
				{
					Extend = "excel",
					Text = "Excel"
				},
				new DataTablesButtonDef()
				{
					Extend = "pdf",
					Download = "open",
					Text = "PDF"
				},
				new DataTablesButtonDef()
				{
					Extend = "print",
					Text = "Print"
				}
			};

			var sourceFields = typeof(TModel).GetProperties()
				.Where(x => Attribute.IsDefined(x,typeof(GridSourceColumnAttribute)));

			int col = 0;

			foreach(var sourceField in sourceFields)
			{
				var cols = (GridSourceColumnAttribute)Attribute.GetCustomAttribute(sourceField, typeof(GridSourceColumnAttribute));
				// A column already in Columns with the same Field is reused and filled in, so its
				// own title and order win over the fallbacks below.
				DataTablesColumnDef colCfg = Columns
					.FirstOrDefault(x => x.Field == sourceField.Name)
					??
					new DataTablesColumnDef
					{
						Field = sourceField.Name,
					};

				colCfg.DataField = sourceField.Name;
				colCfg.Type = cols.Type;
				colCfg.Title = colCfg.Title ?? sourceField.Name;
				// A column with no explicit order takes its position among the source properties;
				// for example, the third marked property gets 2 even if an earlier one was given
				// 5.
				colCfg.Order = colCfg.Order ?? col;

				result.Columns.Add(colCfg);
				col++;
			}

			if (IncludeActions)
			{
				var actionCol = this.ActionColumnDef;
				// The action column is placed one past the highest order so it sorts after the
				// data columns; with orders 0, 1 and 2 it gets 3.
				actionCol.Order = result.Columns.Max(x => x.Order) + 1;

				result.Columns.Add(actionCol);
			}

			// Columns that have an order come first, ascending, and any without one follow at the
			// end.
			result.Columns = result
				.Columns
				.OrderByDescending(x => x.Order.HasValue)
				.ThenBy(x => x.Order)
				.ToList();

			#region Sort Cols
			var sortFields = typeof(TModel).GetProperties()
				.Where(x => Attribute.IsDefined(x, typeof(GridSortColumnAttribute)));

			List<DatatablesSort> sortCols = new List<DatatablesSort>();

			foreach(var sortField in sortFields)
			{
				var cols = (GridSortColumnAttribute)Attribute.GetCustomAttribute(sortField, typeof(GridSortColumnAttribute));
				// The index comes from the already sorted list, so this region must run after the
				// sort above; otherwise the DataTables order would point at the wrong column.
				int colIndex = result.Columns.IndexOf(x => x.Field == sortField.Name);

				sortCols.Add(new DatatablesSort
				{
					Column = colIndex,
					Direction = cols.Direction.ToString()
				});
			}

			// When no property is marked for sorting, Order stays the empty list created by the
			// constructor.
			if (sortCols.Count > 0)
				result.Order = sortCols;
			#endregion

			return result;
		}
	}
}
