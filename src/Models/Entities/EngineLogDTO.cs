/*
 * Turns a logged engine entry into a grid model that exposes date, level, logger, thread, message
 * and reason as columns one to six. Each property reads and writes through the base model's Get
 * and Set. ToModel fills the properties from the entity and then hands the entity to the base
 * class.
 */
using System;
using ElviLor.Data.Logging.Entities;
using ElviLor.Models;
using ElviLor.Web.ViewModel.Attributes;
using ElviLor.Web.ViewModel.Attributes.Grid;
using ElviLor.Web.ViewModel.Attributes.Grid.DataTables;
using ElviLor.Web.ViewModel.Attributes.Grid.Kendo;

namespace ElviLor.Web.Models.Entities
{
    [DataTablesGridSource]
    [KendoGridSource]
    public class EngineLogDTO : AuditableModel<ICarbonLog>
    {
        /// <summary>
        /// The GridColumn numbers run from 1 to 6, from LogDate to Reason. GridSourceColumn tags
        /// this value as "datetime" and the other five as "string".
        /// </summary>
        [GridColumn(1, "LogDate")]
        [GridSourceColumn("datetime")]
        public DateTime LogDate
        {
            get => base.Get<DateTime>();

            set => base.Set(value);
        }

        [GridColumn(2, "Level")]
        [GridSourceColumn("string")]
        public string Level
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        [GridColumn(3, "Logger")]
        [GridSourceColumn("string")]
        public string Logger
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        [GridColumn(4, "Thread")]
        [GridSourceColumn("string")]
        public string Thread
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        [GridColumn(5, "Message")]
        [GridSourceColumn("string")]
        public string Message
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        [GridColumn(6, "Reason")]
        [GridSourceColumn("string")]
        public string Reason
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        /// <summary>
        /// A null entity throws at its first read, before any field changes. The base class
        /// receives the entity only after all six fields are copied.
        /// </summary>
        public override void ToModel(ICarbonLog entity)
        {
            LogDate = entity.LogDate;
            Level = entity.Level;
            Logger = entity.Logger;
            Thread = entity.Thread;
            Message = entity.Message;
            Reason = entity.Reason;

            base.ToModel(entity);
        }
    }
}
