using ElviLor.Web.Compilation;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace ElviLor.Web.ViewModel.Base
{
    /// <summary>
    /// Master View Model that consolidates multiple models. An example
    /// of this would be to include a User Record, and a Dashboard Record
    /// for a page.
    /// </summary>
    public abstract class MasterVM<TModel> : NotifiableVM<TModel>
        where TModel : BaseVM
    {
        #region Constructor
        /// <summary>
        /// Models are keyed by their runtime type name, so two inner models of the same type throw
        /// ArgumentException from Dictionary.Add.
        /// </summary>
        public MasterVM(params TModel[] innerModels)
        {
            InnerModels = new Dictionary<string, TModel>();

            foreach (TModel vm in innerModels)
                InnerModels.Add(vm.GetType().Name, vm);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets/sets dictionary of inner models
        /// </summary>
        [Ignore, JsonIgnore]
        public IDictionary<string, TModel> InnerModels
        {
            get
            {
                // The getter asks for a Dictionary, so a different IDictionary given to the setter
                // may not come back from it.
                return Get<Dictionary<string, TModel>>();
            }
            set
            {
                Set(value);
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Looks up the inner model whose type name matches before falling back to the base lookup,
        /// so an inner model hides a base sub-model of that name.
        /// </summary>
        public override BaseVM GetSubVM(string vmTypeName)
        {
            if (InnerModels.TryGetValue(vmTypeName, out TModel foundInnerModel))
                return foundInnerModel;
            
            return base.GetSubVM(vmTypeName);
        }
        #endregion
    }
}
