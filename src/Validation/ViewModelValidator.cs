/*
 * Base FluentValidation validator for view models deriving from BaseVM; it defines no rules of its
 * own.
 */
using ElviLor.Web.ViewModel.Base;
using FluentValidation;

namespace ElviLor.Web.Validation
{
    public class ViewModelValidator<TModel> : AbstractValidator<TModel> where TModel : BaseVM
    {
        public ViewModelValidator()
        {
        }
    }
}
