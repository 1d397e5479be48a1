/*
 * Presents a stored file in the grids, with mime type, compression flag, compression label and a
 * readable content size as columns, plus View, Edit and Delete buttons on each row. ToModel copies
 * the file's metadata, turns the compression enum into a label and replaces a missing size with
 * zero before the base class maps the rest.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Utils.Extensions;
using ElviLor.Web.Models.Entities.Base;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    /// <summary>
    /// The ActionsHtml value is a JavaScript string expression. It splices each row's full.Guid
    /// into calls to viewItem, editItem and removeItem.
    /// </summary>
    [DataTablesGridSource(
        ActionsHtml =
            "\"<div class='btn-group'><a href='#' onclick='viewItem(&#39;\" + full.Guid + \"&#39;)' class='btn btn-sm btn-secondary'><i class='fa fa-edit'></i> View</a><a href='#' onclick='editItem(&#39;\" + full.Guid + \"&#39;)' class='btn btn-sm btn-secondary'><i class='fa fa-edit'></i> Edit</a><a href='#' onclick='removeItem(&#39;\" + full.Guid + \"&#39;)' class='btn btn-sm btn-danger'><i class='fa fa-times'></i> Delete</a></div>\"")]
    [KendoGridSource]
    public class FileDTO : BaseComponentDTO<IFile>
    {
        [GridColumn(4, "Mime Type")]
        [GridSourceColumn("string")]
        [ListOfValuesColumn(3,Width = 150)]
        public string MimeType { get; set; }

        /// <summary>
        /// This value is copied from the entity but is not shown as a column. Unlike ContentSize,
        /// it stays null when the entity has no value.
        /// </summary>
        public long? OriginalContentSize { get; set; }

        [GridColumn(5, "Compress?")]
        [GridSourceColumn("bool")]
        public bool? CompressFlag { get; set; }

        [GridColumn(6, "Compression Type")]
        [GridSourceColumn("string")]
        public string CompressionTypeAsString { get; set; }

        public CompressionType CompressionType { get; set; }

        /// <summary>
        /// ToModel does not set IsImage, IsVideo, IsAudio or ContentAsString, so they keep their
        /// defaults unless other code fills them.
        /// </summary>
        public bool IsImage { get; set; }

        public bool IsVideo { get; set; }

        public bool IsAudio { get; set; }

        public string ContentAsString { get; set; }

        public long ContentSize { get; set; }

        /// <summary>
        /// This is computed on each read from ContentSize with the "#.#" pattern, so it always
        /// reflects the current ContentSize.
        /// </summary>
        [GridColumn(7, "Content Size")]
        [GridSourceColumn("string")]
        public string ContentSizeAsString => ByteSize.FromBytes(ContentSize).ToString("#.#");

        /// <summary>
        /// A null entity skips every field copy here but is still passed to base.ToModel.
        /// </summary>
        public override void ToModel(IFile entity)
        {
            if (entity != null)
            {
                MimeType = entity.MimeType;
                CompressFlag = entity.CompressFlag;
                CompressionType = entity.CompressionType;



                // A CompressionType outside these four cases leaves CompressionTypeAsString at its
                // previous value, which is null on a fresh instance.
                switch (CompressionType)
                {
                    case CompressionType.Gzip:
                        CompressionTypeAsString = "Gzip";
                        break;
                    case CompressionType.None:
                        CompressionTypeAsString = "None";
                        break;
                    case CompressionType._7Zip:
                        CompressionTypeAsString = "7Zip";
                        break;
                    case CompressionType.Zip:
                        CompressionTypeAsString = "Zip";
                        break;
                }

                
                OriginalContentSize = entity.OriginalContentSize;

                // A null ContentSize maps to 0, so ContentSizeAsString always has a number to
                // format.
                if (entity.ContentSize.HasValue)
                    ContentSize = entity.ContentSize.Value;
                else
                    ContentSize = 0;
            }

            base.ToModel(entity);
        }
    }
}
