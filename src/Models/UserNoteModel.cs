/*
 * Wraps a stored user note as an observable view model. Name, body and guid are copied once at
 * construction, so later changes to the note do not reach the model, and each value is kept
 * through the Observable base's Get and Set.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.ViewModel;


namespace ElviLor.Web.Models
{
    [System.Serializable()]
    public class UserNoteModel : Observable
    {
        public UserNoteModel(IUserNote note)
        {
            this.Name = note.Name;
            this.Body = note.Body;
            this.Guid = note.Guid;
        }
        
        public virtual GuidString Guid
        {
            get { return Get<GuidString>(); }
            set { Set(value); }
        }
        
        public virtual string Name
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
        
        public virtual string Body
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
	}
}
