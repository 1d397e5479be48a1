/*
 * Editable view model for data form fields. It adds nothing beyond an empty parameterless
 * constructor, so its state, tracking, and save or remove behavior all come from the EditableVM
 * base class.
 */
using System.Dynamic;

using Autofac;

using ElviLor.Abstractions.IServices;
using ElviLor.Abstractions.Managers;
using ElviLor.Abstractions.Types;
using ElviLor.Data.Directory.Entities;
using ElviLor.Data.Directory.Services;
using ElviLor.Features.Directory;
using ElviLor.Managers.Engine;
using ElviLor.Utils.Extensions;
using ElviLor.Web.ViewModel.Base.Lookup;

namespace ElviLor.Web.ViewModel.Engine.Directory.DataForm
{
    public class EngineDataFormFieldsEditVM : Web.ViewModel.Base.EditableVM<EngineDataFormFieldsEditVM>
    {        
        public EngineDataFormFieldsEditVM()
        {
        }
    }
}
