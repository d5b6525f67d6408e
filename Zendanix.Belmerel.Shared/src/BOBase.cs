/*
 * Gives data-contract business objects change tracking, plus copying and merging through
 * reflection. OnPropertyChanged notifies listeners and sets IsChanged, except while the object is
 * being deserialized; AcceptChanges clears the flag. Clone and Merge walk the runtime properties
 * and fields marked DataMember. A member holding an ISyncable is updated through Sync on the
 * target's own instance. A byte array is copied into a new array. Any other value is assigned as
 * is, so other reference types end up shared between the two objects.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;

namespace Zendanix.Belmerel.Shared
{
    [DataContract]
    public abstract class BOBase : INotifyPropertyChanged, ICloneable
    {
        private bool _isChanged;
        [DataMember]
        public bool IsChanged
        {
            get { return this._isChanged; }
            protected set
            {
                this._isChanged = value;
            }
        }

        /// <summary>
        /// Clears the backing field directly, so no PropertyChanged is raised for IsChanged going
        /// back to false.
        /// </summary>
        public void AcceptChanges()
        {
            this._isChanged = false;
        }

        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// When no name is passed, the compiler fills in the caller's member name. Handlers run
        /// before IsChanged is set, so during the first change they still read false.
        /// </summary>
        protected virtual void OnPropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            PropertyChangedEventArgs args = new PropertyChangedEventArgs(propertyName);
            PropertyChanged?.Invoke(this, args);
            if (this._deserializing == false)
            {
                this.IsChanged = true;
            }
        }

        /// <summary>
        /// True between the OnDeserializing and OnDeserialized callbacks, so setters run while
        /// members are read back don't mark the object changed. IsChanged is itself a DataMember
        /// and gets its stored value.
        /// </summary>
        private bool _deserializing = false;

        [OnDeserializing]
        internal void OnDeserializingMethod(StreamingContext context)
        {
            this._deserializing = true;
        }

        [OnDeserialized]
        internal void OnDeserializedMethod(StreamingContext context)
        {
            this._deserializing = false;
        }

        /// <summary>
        /// Activator.CreateInstance builds the copy, so the runtime type needs a parameterless
        /// constructor. For an ISyncable member, the new instance must already hold its own
        /// non-null object, which then receives the source value through Sync.
        /// </summary>
        public virtual object Clone()
        {
            Type t = this.GetType();
            BOBase newBO = (BOBase)Activator.CreateInstance(t);

            object currentValue;
            // GetRuntimeProperties also returns non-public properties, so protected or private
            // DataMember properties are copied too. Properties without a setter are skipped.
            var pis =  t.GetRuntimeProperties();    
            foreach (PropertyInfo pi in pis)
            {
                if (pi.GetCustomAttributes(typeof(DataMemberAttribute), true).Count() == 0 || !pi.CanWrite)
                    continue;

                if (!pi.PropertyType.Equals(typeof(byte[])))
                {
                    // Clone is not implemented for collection of Indexed properties (e.g. this[i])
                    if (!(pi.PropertyType.GetType() is ICloneable) && pi.GetIndexParameters().Count() > 0)
                        continue;
                }

                currentValue = pi.GetValue(this, null);
                if (currentValue is ISyncable)
                {
                    ((ISyncable)pi.GetValue(newBO, null)).Sync(currentValue);
                }
                else
                {
                    if (currentValue is byte[])
                    {
                        var tb = (byte[])currentValue;
                        if (tb == null)
                            pi.SetValue(newBO, null, null);
                        else
                        {
                            // For example, a 3-byte source array yields a new 3-byte array with
                            // the same contents, so later edits to one object's bytes don't reach
                            // the other.
                            var v = new byte[tb.Length];
                            tb.CopyTo(v, 0);
                            pi.SetValue(newBO, v, null);
                        }
                    }
                    else
                    {
                        currentValue = pi.GetValue(this, null);
                        // Assigned by reference: for a list or another reference type, both
                        // objects then share one instance.
                        pi.SetValue(newBO, currentValue, null);
                    }
                }
            }

            var fis = t.GetRuntimeFields();
            foreach (FieldInfo fi in fis)
            {

                if (fi.GetCustomAttributes(typeof(DataMemberAttribute), true).Count() == 0)
                    continue;

                currentValue = fi.GetValue(this);
                if (currentValue is ISyncable)
                {
                    ((ISyncable)fi.GetValue(newBO)).Sync(currentValue);
                }
                else
                {
                    if (fi.FieldType.Equals(typeof(byte[])))
                    {
                        var tb = (byte[])fi.GetValue(this);
                        if (tb == null)
                            fi.SetValue(newBO, null);
                        else
                        {
                            var v = new byte[tb.Length];
                            tb.CopyTo(v, 0);
                            fi.SetValue(newBO, v);
                        }
                    }
                    else
                    {
                        currentValue = fi.GetValue(this);
                        fi.SetValue(newBO, currentValue);
                    }
                }
            }
            // Setters called above may have raised OnPropertyChanged and marked the copy changed.
            // Copying the flag last makes the clone report the source's state.
            newBO._isChanged = this._isChanged;
            return newBO;
        }

        /// <summary>
        /// Overwrites this object's DataMember members with those of other, using Clone's
        /// per-member rules in the reverse direction. Runtime types must match exactly, so a
        /// derived or base instance throws ArgumentException.
        /// </summary>
        public virtual void Merge(object other)
        {
            if (this.GetType().Equals(other.GetType()) == false)
            {
                throw new ArgumentException("Parameter 'other' must be same type as merged object.");
            }

            Type t = this.GetType();
            object otherValue;

            var pis = t.GetRuntimeProperties();
            foreach (PropertyInfo pi in pis)
            {
                if (pi.GetCustomAttributes(typeof(DataMemberAttribute), true).Count() == 0 || !pi.CanWrite)
                    continue;

                if(!pi.PropertyType.Equals(typeof(byte[])))
                {
                    if (pi.GetIndexParameters().Count() > 0)
                        continue;
                }

                object original = pi.GetValue(this, null);
                otherValue = pi.GetValue(other, null);
                
                // The ISyncable test looks at this object's own value, which takes other's value
                // through Sync and stays the same instance. If this side is null, the member is
                // assigned directly instead.
                if (original is ISyncable)
                {
                    ((ISyncable)original).Sync(otherValue);
                }
                else
                {
                    // A null value in other isn't a byte[], so it falls through to the plain
                    // assignment and sets the member to null.
                    if (otherValue is byte[])
                    {
                        var tb = (byte[])otherValue;
                        if (tb == null)
                            pi.SetValue(this, null, null);
                        else
                        {
                            var v = new byte[tb.Length];
                            tb.CopyTo(v, 0);
                            pi.SetValue(this, v, null);
                        }
                    }
                    else
                    {
                        otherValue = pi.GetValue(other, null);
                        pi.SetValue(this, otherValue, null);
                    }
                }
            }

            var fis = t.GetRuntimeFields();
            foreach (FieldInfo fi in fis)
            {
                if (fi.GetCustomAttributes(typeof(DataMemberAttribute), true).Count() == 0)
                    continue;

                object original = fi.GetValue(this);
                otherValue = fi.GetValue(other);

                if (original is ISyncable)
                {
                    ((ISyncable)original).Sync(otherValue);
                }
                else
                {
                    if (otherValue is byte[])
                    {
                        var tb = (byte[])fi.GetValue(other);
                        if (tb == null)
                            fi.SetValue(this, null);
                        else
                        {
                            var v = new byte[tb.Length];
                            tb.CopyTo(v, 0);
                            fi.SetValue(this, v);
                        }
                    }
                    else
                    {
                        otherValue = fi.GetValue(other);
                        fi.SetValue(this, otherValue);
                    }
                }
            }
        }
    }
}
