/*
 * Grid model for jobs that adds a Group column and two row commands, run and schedule. The
 * commands name the client functions runJob and scheduleJob.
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
    public class JobDTO : BaseComponentDTO<IJob>
    {
        [GridColumn(3, "Group")]
        [GridSourceColumn("string")]
        [ListOfValuesColumn(3, "Group", Width = 150)]
        public string JobGroup
        {
            get => base.Get<string>();

            set => base.Set(value);
        }

        /// <summary>
        /// ToModel sets neither bool. The GridCommand attribute supplies the command name, the icon
        /// markup and the client function.
        /// </summary>
        [GridCommand("run", "<i class='fa fa-play'></i>", CommandFunction = "runJob")]
        public bool RunCommand { get; set; }
        [GridCommand("schedule", "<i class='fa fa-clock'></i>", CommandFunction = "scheduleJob")]
        public bool ScheduleCommand { get; set; }

        /// <summary>
        /// A null entity throws here. JobGroup is copied before the base class maps the rest.
        /// </summary>
        public override void ToModel(IJob entity)
        {
            JobGroup = entity.JobGroup;

           

            base.ToModel(entity);
        }
    }
}
