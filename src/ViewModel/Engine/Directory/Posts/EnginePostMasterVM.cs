/*
 * Pairs the post list with the post editor. Any successful add, save or remove in the editor marks
 * the list for refresh, and commands raised by either model are run on the other. Both models are
 * registered under their type names.
 */
using ElviLor.Abstractions.Managers;
using ElviLor.Utils;
using ElviLor.Web.Events;
using ElviLor.Web.ViewModel.Base;

namespace ElviLor.Web.ViewModel.Engine.Directory.Posts
{
    public class EnginePostMasterVM : MasterVM<BaseVM>
    {
        public EnginePostMasterVM() : base(new BaseVM[] { })
        {
            var list = ServiceLocator.Current.GetInstance<EnginePostListVM>();
            var edit = ServiceLocator.Current.GetInstance<EnginePostEditVM>();

            edit.OnRemoveSuccess += delegate () { list.Refresh = true; };
            edit.OnAddSuccess += delegate () { list.Refresh = true; };
            edit.OnSaveSuccess += delegate () { list.Refresh = true; };

            list.OnCommand += delegate (object sender, ViewModelCommandEventArgs args) { edit.ExecuteVMCommand(args); };
            edit.OnCommand += delegate (object sender, ViewModelCommandEventArgs args) { list.ExecuteVMCommand(args); };

            InnerModels.Add(list.GetType().Name, list);
            InnerModels.Add(edit.GetType().Name, edit);

            // Keeps the list's selected key and the editor's SelectedGuid in step, so picking a
            // row selects the post to edit.
            Binding.Create(() => list.Key == edit.SelectedGuid);
        }
    }
}
