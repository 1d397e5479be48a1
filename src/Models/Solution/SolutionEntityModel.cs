/*
 * Pairs an entity type name with an optional Guid; the one-argument constructor leaves Guid null,
 * and the two-argument one also sets it.
 */
using ElviLor.Abstractions.Types;
using System;

namespace ElviLor.Web.Models.Solution
{
    [Serializable]
    public class SolutionEntityModel
    {
        public virtual GuidString? Guid { get; set; }

        public virtual string EntityType { get; set; }

        public SolutionEntityModel(string entityType)
        {
            EntityType = entityType;
        }

        public SolutionEntityModel(string entityType, GuidString entityGuid) : this(entityType)
        {
            Guid = entityGuid;
        }
    }
}
