#region Using Directives

using System;

#endregion

namespace DORRIVIK.Shared
{
    /// <summary>
    /// Attribute to indicate a given property is a reference to some other entity
    /// </summary>
    public class ReferenceFieldAttribute : Attribute
    {
        #region Public Vars
        
        /// <summary>
        /// Gets or sets the lookup type
        /// </summary>
        public LookUpTypeEnum? LookUpType { get; protected set; }

        /// <summary>
        /// Gets or sets the html reference type
        /// </summary>
        public ReferenceFieldType ReferenceType { get; protected set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Creates a new instance of the <see cref="ReferenceFieldAttribute">ReferenceFieldAttribute</see> class.
        /// </summary>
        /// <param name="refType"><see cref="ReferenceFieldType">HTML ReferenceType</see></param>
        public ReferenceFieldAttribute(ReferenceFieldType refType)
        {
            ReferenceType = refType;
            // A null LookUpType marks a reference that is not a lookup.
            LookUpType = null;
        }

        /// <summary>
        /// Creates a new instance of the <see cref="ReferenceFieldAttribute">ReferenceFieldAttribute</see> class.
        /// </summary>
        /// <param name="lookUpType"><see cref="LookUpTypeEnum">Typ des Lookups</see></param>
        public ReferenceFieldAttribute(LookUpTypeEnum lookUpType)
        {
            // A lookup always carries ReferenceType LookUp. Through these constructors, LookUpType
            // is non-null exactly when ReferenceType is LookUp.
            ReferenceType = ReferenceFieldType.LookUp;
            LookUpType = lookUpType;
        }

        #endregion
    }
}
