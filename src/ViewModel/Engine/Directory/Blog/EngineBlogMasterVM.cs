/*
 * Pairs the blog list with the blog edit model, both obtained from the service locator, and keeps
 * them in step. A successful add, save or remove on the edit side queues a list refresh, and
 * commands raised by either model are forwarded to the other.
 */
#region Using Directives

using ElviLor.Abstractions.Managers;
using ElviLor.Utils;
using ElviLor.Web.ViewModel.Base;

#endregion

namespace ElviLor.Web.ViewModel.Engine.Directory.Blog
{
    public class EngineBlogMasterVM : MasterVM<BaseVM>
    {
        #region Constructors and Destructors

        public EngineBlogMasterVM()
            : base()
        {
            var list = ServiceLocator.Current.GetInstance<EngineBlogListVM>();
            var edit = ServiceLocator.Current.GetInstance<EngineBlogEditVM>();

            edit.OnRemoveSuccess += () => { list.Refresh = true; };
            edit.OnAddSuccess += () => { list.Refresh = true; };
            edit.OnSaveSuccess += () => { list.Refresh = true; };

            list.OnCommand += (sender, args) =>
            {
                edit.ExecuteVMCommand(args);
            };

            edit.OnCommand += (sender, args) =>
            {
                list.ExecuteVMCommand(args);
            };

            // Each inner model is registered under its runtime type name.
            InnerModels.Add(list.GetType().Name, list);
            InnerModels.Add(edit.GetType().Name, edit);

            // Binds the list's selected key to the edit model's SelectedGuid.
            Binding.Create(() => list.Key == edit.SelectedGuid);
        }

        #endregion
    }
}
