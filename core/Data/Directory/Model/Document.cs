/*
 * A document component holding two byte arrays, Content and CookedContent.
 */
using ElviLor.Abstractions;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;

namespace ElviLor.Data.Directory.Model;

public class Document : ComponentRecord, IDocument
{
    public byte[] Content { get; set; }

    public byte[] CookedContent { get; set; }
}
