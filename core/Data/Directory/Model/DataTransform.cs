/*
 * A data transform component that links a from data model to a to data model by Guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class DataTransform : ComponentRecord, IDataTransform
{
    public GuidString FromDataModelGuid { get; set; }

    public GuidString ToDataModelGuid { get; set; }
}
