/*
 * Describes one back-stack entry as a DataContract: the target fragment type, the string
 * parameters and the saved fragment state are serialized, but the live FragmentBase instance is
 * not. The type is stored as its assembly-qualified name and resolved again through Type.GetType
 * when it is deserialized.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using Android.Runtime;

namespace Zendanix.Belmerel.Android
{
    [DataContract]
    public class FragmentDescriptor
    {
        private Type _targetType;

        [DataMember]
        public string TargetTypeName
        {
            get
            {
                if (_targetType != null)
                    return _targetType.AssemblyQualifiedName;
                return null;
            }
            set
            {
                // If Type.GetType cannot find the name, the type becomes null; a null name throws,
                // and the throw leaves the type unchanged.
                try
                {
                    _targetType = Type.GetType(value);
                }
                catch
                {
                }
            }
        }

        public Type TargetType
        {
            get
            {
                return _targetType;
            }
            set
            {
                _targetType = value;
            }
        }

        [DataMember]
        public Dictionary<string, string> TargetParameters { get; set; }
        [DataMember]
        public string FragmentState { get; set; }

        public FragmentBase Fragment { get; set; }
    }
}
