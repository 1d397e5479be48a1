/*
 * Extends the validatable view model with three public event-handler fields, each subscribed at
 * construction to an overridable handler. Every handler does the same three steps. It stamps a
 * fresh notification GUID, copies the message and success flag from the event args into stored
 * properties, then calls PushUpdates so the new state is sent out together.
 */
using ElviLor.Abstractions.Types;
using ElviLor.Web.Events;
using Newtonsoft.Json;
using System;

namespace ElviLor.Web.ViewModel.Base
{
    /// <summary>
    /// Implements events for detecting when model has been updated and SignalR notification 
    /// required. Options for user to override actions based on item changed, added or removed.
    /// </summary>
    public abstract class NotifiableVM<TModel> : ValidatableVM<TModel>, INotifiableVM
         where TModel : BaseVM
    {
        #region Constructors
        /// <summary>
        /// A null id is passed along so the handler wiring in the id constructor runs for
        /// parameterless construction too.
        /// </summary>
        protected NotifiableVM() : this((string) default) 
        { 
        }

        protected NotifiableVM(string id) : base(id)
        {
            // These are plain delegate fields, so assigning a new delegate with = instead of +=
            // drops these built-in subscriptions.
            ViewModelItemChanged += OnItemChanged;
            ViewModelItemAdded += OnItemAdded;
            ViewModelItemRemoved += OnItemRemoved;
        }
        #endregion

        #region Events
        /// <summary>
        /// Delegates are kept out of JSON so subscribers are never serialized with the model.
        /// </summary>
        [JsonIgnore]
        public EventHandler<VMItemAddedEventArgs> ViewModelItemAdded;

        [JsonIgnore]
        public EventHandler<VMItemChangedEventArgs> ViewModelItemChanged;

        [JsonIgnore]
        public EventHandler<VMItemRemovedEventArgs> ViewModelItemRemoved;
        #endregion

        #region Properties
        public GuidString NotificationGuid
        {
            get
            {
                return Get<GuidString>();
            }
            set
            {
                Set(value);
            }
        }

        public string NotificationMessage
        {
            get
            {
                return Get<string>();
            }  
            set
            {
                Set(value);
            }
        }

        public bool ChangeSuccess
        {
            get
            {
                return Get<bool>();
            }
            set
            {
                Set(value);
            }
        }
        #endregion

        #region Methods
        public virtual void OnItemChanged(object sender, VMItemChangedEventArgs args)
        {
            // A new GUID on every notification lets a client tell two notifications apart even
            // when their message and success flag are identical.
            NotificationGuid = GuidString.NewGuid();
            NotificationMessage = args.Message;
            ChangeSuccess = args.Success;
            
            // Pushing only after all three values are set means the client never receives a
            // half-updated notification.
            PushUpdates();
        }

        public virtual void OnItemAdded(object sender, VMItemAddedEventArgs args)
        {
            NotificationGuid = GuidString.NewGuid();
            NotificationMessage = args.Message;
            ChangeSuccess = args.Success;
            
            PushUpdates();
        }

        public virtual void OnItemRemoved(object sender, VMItemRemovedEventArgs args)
        {
            NotificationGuid = GuidString.NewGuid();
            NotificationMessage = args.Message;
            ChangeSuccess = args.Success;
            
            PushUpdates();
        }
        #endregion
    }
}
