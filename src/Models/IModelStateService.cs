/*
 * Keeps model errors per key: an indexer lists a name's errors, with add, remove, clear and
 * first-error lookup.
 */
using System.Collections.Generic;

namespace ElviLor.Web.Models
{
    public interface IModelStateService
    {
        List<ModelStateError> this [string name] { get; }

        int Count { get; }
        
        IEnumerable<string> Keys { get; }

        void AddModelError(string key, string errorMessage);
        
        void RemoveModelError(string key);

        void Clear();
        
        string GetFirstError();
    }
}
