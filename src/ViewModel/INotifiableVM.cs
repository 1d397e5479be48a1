/*
 * Event-handler callbacks that let a view model react to items being changed, added or removed.
 */
using ElviLor.Web.Events;

namespace ElviLor.Web.ViewModel
{
    public interface INotifiableVM
    {
        void OnItemChanged(object sender, VMItemChangedEventArgs args);

        void OnItemAdded(object sender, VMItemAddedEventArgs args);

        void OnItemRemoved(object sender, VMItemRemovedEventArgs args);
    }
}
