/*
 * Models the user's task list for the header: a count, the task items and badge settings, where
 * each task has a name and an optional due date.
 */
using System;
using System.Collections.Generic;
using ElviLor.Web.Models.Base;

namespace ElviLor.Web.Models
{
    [Serializable()]
    public class TaskItemModel
    {
        public virtual string Name { get; set; }
        
        public virtual DateTime? DueDate { get; set; }

        public virtual string DueDateString
        {
            get
            {
                // Gives a two-digit day, month and year joined by the current culture's date
                // separator, or null when no due date is set.
                return DueDate?.ToString("dd/MM/yy");
            }
        }
    }

    [Serializable()]
    public class UserTasksModel : BaseModel
    {
        /// <summary>
        /// Count is set independently of Items; nothing here keeps the two equal.
        /// </summary>
        public virtual int Count { get; set; }
        
        public virtual  IList<TaskItemModel> Items { get; set; } = new List<TaskItemModel>();

        public virtual string HtmlID { get; set; }

        public virtual bool ShowBadge { get; set; }

        public UserTasksModel() : base()
        {
            this.ShowBadge = true;
        }
    }
}
