using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using ElviLor.Utils;
using ElviLor.Web.ChangeTracking;
using ElviLor.Web.Interfaces;

namespace ElviLor.Web.ViewModel.Base.Tracking
{
    /// <summary>
    /// Provides a base class for view models that track changes to their properties, enabling detection of modified
    /// (dirty) fields and state management for scenarios such as editing or validation.
    /// </summary>
    /// <remarks>ChangeTrackerVM<TModel> extends BaseVM to offer built-in change tracking and dirty property
    /// management. It maintains a list of properties that have been modified and exposes methods to reset, start, and
    /// stop tracking. This class is designed for use in data entry or domain-driven scenarios where knowing which
    /// properties have changed is important, such as for implementing unsaved changes detection or conditional
    /// validation. Derived classes should use the provided tracking mechanisms to monitor and update property states as
    /// needed.</remarks>
    /// <typeparam name="TModel">The type of the model being tracked. Must derive from BaseVM.</typeparam>
    public class ChangeTrackerVM<TModel> : BaseVM where TModel : BaseVM
    {
        /// <summary>
        /// Shadow copies of the last values passed to Set. They let the setters skip a Set when
        /// nothing changed.
        /// </summary>
        private bool _isDirty = false;
        private List<string> _dirtyProperties = null;

        /// <summary>
        /// Initializes a new instance of the ChangeTrackerVM<TModel> class, setting up change tracking and dirty
        /// property management.
        /// </summary>
        /// <remarks>This constructor configures the view model to monitor changes to its properties and
        /// maintain a collection of dirty (modified) properties. Use this class as a base for scenarios that require
        /// tracking unsaved changes, such as form editing or data validation.</remarks>
        public ChangeTrackerVM()
        {
            ChangeTracker = new ChangeTracker<TModel>();
            // _dirtyProperties is still null here, so this first assignment always reaches Set.
            DirtyProperties = new List<string>();
        }

        /// <summary>
        /// Gets or sets a value indicating whether the object has unsaved changes.
        /// </summary>
        public bool IsDirty
        {
            get => Get<bool>();
            set
            {
                if (_isDirty != value)
                {
                    Set(value);
                    _isDirty = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the collection of property names that have been modified and are considered dirty.
        /// </summary>
        public List<string> DirtyProperties
        {
            get { return Get<List<string>>(); }
            set
            {
                // Compared as sets: order and duplicates are ignored, so ["A","B"] followed by
                // ["B","A"] causes no Set. After the first non-null assignment, assigning null
                // throws from value.Any.
                if (_dirtyProperties == null || value.Any(x => !_dirtyProperties.Contains(x)) || _dirtyProperties.Any(x => !value.Contains(x)))
                {
                    Set(value);
                    _dirtyProperties = value;
                }
            }
        }

        /// <summary>
        /// Gets the change tracker instance used to monitor modifications to the model.
        /// </summary>
        [JsonIgnore]
        private ChangeTracker<TModel> ChangeTracker { get; }

        /// <summary>
        /// Resets the change tracker state using the specified view model instance.
        /// </summary>
        /// <param name="viewModel">The view model instance to use for resetting the change tracking state.</param>
        public void Reset(TModel viewModel)
        {
            ChangeTracker.Reset(viewModel);
            IsDirty = ChangeTracker.IsDirty;
            DirtyProperties = ChangeTracker.DirtyProperties.Select(x => x.PropertyInfo.Name).ToList();
        }

        /// <summary>
        /// Records that the specified property has been changed to the new value and updates the dirty state
        /// accordingly.
        /// </summary>
        /// <remarks>This method should be called whenever a property value is set to a new value that
        /// should be tracked as a change. The set of dirty properties is cleared or updated based on the tracking
        /// implementation.</remarks>
        /// <param name="propertyName">The name of the property that was changed. Cannot be null or empty.</param>
        /// <param name="newValue">The new value assigned to the property. May be null if the property accepts null values.</param>
        public void Change(string propertyName, object newValue)
        {
            // The tracker must record the change before its IsDirty and DirtyProperties are read,
            // or these properties would lag one change behind.
            ChangeTracker.Change(propertyName, newValue);
            IsDirty = ChangeTracker.IsDirty;
            // Only property names are kept, so the list stays serializable and comparable by the
            // setter above.
            DirtyProperties = ChangeTracker.DirtyProperties.Select(x => x.PropertyInfo.Name).ToList();
        }

        public void Start()
        {
            ChangeTracker.Start();
        }

        public void Stop()
        {
            ChangeTracker.Stop();
        }
    }
}
