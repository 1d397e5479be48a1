/*
 * Hands out view model controllers by key and hub, and removes them by key.
 */
namespace ElviLor.Web.ViewModel;

public interface IViewModelControllerFactory
{
    ViewModelController.VMResponseDelegate ResponseDelegate
    {
        get;
        set;
    }
   
    ViewModelController GetInstance(string key, ViewModelHub hub);

    bool Remove(string key);
}
