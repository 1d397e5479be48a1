/*
 * Describes which slice of a list to fetch, with Take defaulting to 10.
 */
using System;
using ElviLor.Web.Models.Base;

namespace ElviLor.Web.Models
{
    public class PagedRequestModel : BaseModel
    {
        public virtual int Skip { get; set; }
        public virtual int Take { get; set; } = 10;
        public virtual String ExcludeIds { get; set; }
    }
}
