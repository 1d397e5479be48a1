/*
 * Makes a view model act as an observable list by forwarding every list member to a wrapped
 * ObservableList<T>. CollectionChanged subscriptions go straight onto that inner list, so
 * listeners see every change made through either object. AddItem and RemoveItem accept a JSON
 * string, deserialize it to T, add or remove the item, then mark the whole view model as changed.
 * Their getters return only what the base store holds, because their setters never call Set.
 */
using ElviLor.Collections;
using ElviLor.Logging;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq.Expressions;
using System.Runtime.Serialization;

namespace ElviLor.Web.ViewModel.Base
{
    [Serializable, DataContract(IsReference = true), JsonObject(MemberSerialization.OptOut)]
    public class ListVM<T> : NotifiableVM<ListVM<T>>, IObservableList<T>
    {
        /// <summary>
        /// The ObservableList constructor assigns the given list; the id constructor assigns an
        /// empty one.
        /// </summary>
        private ObservableList<T> _internal;

        public ListVM(string id) : base(id)
        {
            _internal = new ObservableList<T>();
        }

        /// <summary>
        /// The passed list is stored by reference, not copied, so later edits made through that
        /// list also show up here. This constructor uses the parameterless base constructor, which
        /// still wires up the notification handlers.
        /// </summary>
        public ListVM(ObservableList<T> @internal) 
        { 
            _internal = @internal;
        }

        public T this[int index] { get => _internal[index]; set => _internal[index] = value; }

        public int Count => _internal.Count;

        public bool IsReadOnly => ((ICollection<T>)_internal).IsReadOnly;

        /// <summary>
        /// The add and remove accessors forward to the inner list's event, so this object never
        /// raises CollectionChanged itself.
        /// </summary>
        public event NotifyCollectionChangedEventHandler CollectionChanged { add => _internal.CollectionChanged += value; remove => _internal.CollectionChanged -= value; }
     
        public virtual string AddItem
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // With T as int, the value "5" deserializes to 5 and is appended. With T as
                // string, the JSON text "\"abc\"" yields the item abc.
                try
                {
                    // Deserialise JSON
                    T response = JsonConvert.DeserializeObject<T>(value);

                    // Call required interface method
                    Add(response);

                    // Call overloaded method to notify receipt of message from browser via SignalR
                    Changed(() => this);
                }
                catch (Exception ex)
                {
                    // Exceptions are logged and not rethrown. A payload that fails to deserialize
                    // therefore leaves the list unchanged, and the caller sees no error.
                    CarbonLogger.CreateFromException(ex).Log();
                }
            }
        }
               

        public string RemoveItem
        {
            get
            {
                return Get<string>();
            }
            set
            {
                // A freshly deserialized object is a new instance, so for class types whether
                // anything is removed depends on how the wrapped list tests equality, not on
                // identity.
                try
                {
                    // Deserialise JSON
                    T response = JsonConvert.DeserializeObject<T>(value);

                    // Call required interface method
                    Remove(response);

                    // Call overloaded method to notify receipt of message from browser via SignalR
                    Changed(() => this);
                }
                catch (Exception ex)
                {
                    CarbonLogger.CreateFromException(ex).Log();
                }
            }
        }
       
        /// <summary>
        /// Adds an item to the list.
        /// </summary>
        /// <param name="item">The item.</param>
        public void Add(T item)
        {
            _internal.Add(item);
        }

        public void AddRange(IEnumerable<T> items)
        {
            _internal.AddRange(items);
        }

        public void Clear()
        {
            _internal.Clear();
        }

        public bool Contains(T item)
        {
            return _internal.Contains(item);
        }

        public void CopyTo(T[] array, int arrayIndex)
        {
            _internal.CopyTo(array, arrayIndex);
        }

        public IEnumerator<T> GetEnumerator()
        {
            return _internal.GetEnumerator();
        }

        public int IndexOf(T item)
        {
            return _internal.IndexOf(item);
        }

        public void Insert(int index, T item)
        {
            _internal.Insert(index, item);
        }

        public bool Remove(T item)
        {
            return _internal.Remove(item);
        }

        public void RemoveAt(int index)
        {
            _internal.RemoveAt(index);
        }

        /// <summary>
        /// The non-generic enumerator is the same enumerator the inner list hands out, so both loop
        /// forms see identical items.
        /// </summary>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            return _internal.GetEnumerator();
        }
    }
}
