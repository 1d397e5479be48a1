/*
 * Declares a directory component that links a source data model and a target data model by guid.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities.Base;

namespace ElviLor.Data.Directory.Entities;

public interface IDataTransform : IDirectoryComponent
{
    GuidString FromDataModelGuid { get; set; }

    GuidString ToDataModelGuid { get; set; }
}
