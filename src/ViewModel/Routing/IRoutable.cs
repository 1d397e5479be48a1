/*
 * Marks objects that carry a readable and writable routing state.
 */
using ElviLor.Data;
using Microsoft.AspNetCore.Http;

namespace ElviLor.Web.ViewModel.Routing;

public interface IRoutable
{
    RoutingState RoutingState
    {
        get;
        set;
    } 
}
