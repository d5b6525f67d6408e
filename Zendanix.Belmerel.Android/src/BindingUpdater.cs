/*
 * Keeps a view bound to the end of a dotted property path whose intermediate objects may change.
 * It walks every segment except the last, remembers each object along with the property it was
 * left through, and listens to change events on those objects. When one of them reports a change
 * to that property, the whole chain is rebuilt. A fresh binding is then created through the
 * supplied delegate for the object that owns the final property.
 */
using System;
using Android.Views;
using Zendanix.Belmerel.Shared.Extensions;
using System.ComponentModel;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;

namespace Zendanix.Belmerel.Android
{
    public class BindingUpdater<TView> : IBindingUpdater, IDisposable
        where TView: global::Android.Views.View
    {
        protected Func<TView, object, string, BindingBase> _bindingUpdateDelegate;

        public View View { get; protected set; }

        public object DataObject { get; protected set; }

        public string PropertyPath { get; protected set; }

        protected BindingBase _binding { get; set; }

        /// <summary>
        /// Maps each object on the path to the property name followed out of it; PropertyChanged
        /// uses this map to decide whether a change affects the path.
        /// </summary>
        Dictionary<object, string> _objectChain = new Dictionary<object, string>();

        public BindingUpdater(TView view, object dataObject, string propertyPath, Func<TView, object, string, BindingBase> bindingUpdateDelegate)
        {
            DataObject = dataObject;
            PropertyPath = propertyPath;
            View = view;
            _bindingUpdateDelegate = bindingUpdateDelegate;

            this.UpdateBinding();
        }

        /// <summary>
        /// Example: the path Customer.Address.City records DataObject under Customer and the
        /// customer under Address, then passes the address and City to the delegate. A
        /// single-segment path binds DataObject directly and subscribes to nothing.
        /// </summary>
        void UpdateBinding()
        {
            // A missing object or path still produces a binding through the delegate, which
            // decides what to show.
            if(this.DataObject == null || string.IsNullOrEmpty(this.PropertyPath))
            {
                this._binding = this._bindingUpdateDelegate((TView)this.View, this.DataObject, this.PropertyPath);
                return;
            }
            if(this._binding != null)
            {
                this._binding.Dispose();
            }

            foreach (var item in this._objectChain.Where(x => x.Value != null && x.Key is INotifyPropertyChanged))
            {
                (item.Key as INotifyPropertyChanged).PropertyChanged -= PropertyChanged;
            }

            this._objectChain.Clear();

            var comps = PropertyPath.Split('.');
            var propname = comps[comps.Length - 1];

            if (comps.Length < 2)
            {
                this._binding = this._bindingUpdateDelegate((TView)this.View, this.DataObject, propname);
                return;
            }

            var v = DataObject;
            var i = 1;
            foreach (var pa in comps.FirstX(comps.Length - 1))
            {
                this._objectChain.Add(v, pa);
                var prop = v.GetType().GetRuntimeProperty(pa);
                v = prop.GetValue(v);
                if (v == null)
                {
                    // Walking stops at the first null value, so the chain holds only objects that
                    // exist.
                    break;
                }                
                i += 1;
            }

            foreach (var item in this._objectChain.Where(x => x.Value != null && x.Key is INotifyPropertyChanged))
            {
                (item.Key as INotifyPropertyChanged).PropertyChanged += PropertyChanged;
            }

            var vprop = this._objectChain.Keys.Last().GetType().GetRuntimeProperty(comps[comps.Length - 2]);
            if (vprop != null)
            {
                // A binding is created only when the object holding the final property implements
                // INotifyPropertyChanged.
                var o = vprop.GetValue(this._objectChain.Keys.Last()) as INotifyPropertyChanged;
                if (o != null)
                {
                    this._binding = this._bindingUpdateDelegate((TView)this.View, o, propname);
                }
            }
        }

        /// <summary>
        /// Changes to any other property, and changes from objects outside the current chain, are
        /// ignored.
        /// </summary>
        void PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!(sender is INotifyPropertyChanged))
                return;
            var obj = (INotifyPropertyChanged) sender;
            if (this._objectChain.Keys.Contains(obj) && _objectChain[obj] == e.PropertyName)
            {
                this.UpdateBinding();
            }
        }

        #region IDisposable implementation

        public void Dispose()
        {
            OnDispose();
        }

        /// <summary>
        /// Disposes the current binding and removes every handler UpdateBinding attached, so the
        /// data objects stop holding references to this updater.
        /// </summary>
        protected virtual void OnDispose()
        {
            if (this._binding != null)
            {
                this._binding.Dispose();
            }

            foreach (var item in this._objectChain.Where(x => x.Value != null && x.Key is INotifyPropertyChanged))
            {
                (item.Key as INotifyPropertyChanged).PropertyChanged -= PropertyChanged;
            }

            _objectChain.Clear();
        }
        #endregion
    }
}
