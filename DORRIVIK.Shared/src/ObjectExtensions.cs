/*
 * Helpers that read conventional properties such as ID, GlobalID, BewohnerID and IsActive by name
 * from any object, and call methods by name. The readers return null when the object is null or
 * the property is not found.
 */
using System;
using System.Linq;
using Zendanix.Belmerel.Shared.Extensions;
using DORRIVIK.Shared.Backend.RR;
using DORRIVIK.Shared;
using System.Linq.Expressions;

namespace DORRIVIK.Shared
{
    public static class ObjectExtensions
    {
        public static int? ExtractID(this object o)
        {
            if (o == null)
                return null;

            if (o.HasProperty("ID"))
                return o.GetValuePropertyStructValue<int>("ID");

             
            return null;
        }

        public static Guid? ExtractRowGuid(this object o)
        {
            if (o == null)
                return null;

            if (o.HasProperty("GlobalID"))
                return o.GetValuePropertyStructValue<Guid>("GlobalID");


            return null;
        }

        public static int? ExtractBewohnerID(this object o)
        {
            if (o == null)
                return null;

            // Business objects and resource representations carry BewohnerID themselves, and any
            // failure reading it gives null.
            if (o is EDKMBOBase)
            {
                try
                {
                    return o.GetValuePropertyStructValue<int>("BewohnerID");
                }
                catch
                {
                    return null;
                }
            }

            if (o is ResourceRepresentationBase)
            {
                try
                {
                    return o.GetValuePropertyStructValue<int>("BewohnerID");
                }
                catch
                {
                    return null;
                }
            }

            // Other objects are checked for a wrapped BO. The recursive call lands in the
            // EDKMBOBase branch, so it goes only one level deep, and any exception gives null.
            try
            {
                EDKMBOBase bo = o.GetReferencePropertyValue<EDKMBOBase>("BO");
                if (bo == null)
                    return null;
                return bo.ExtractBewohnerID();
            }
            catch
            {
                return null;
            }
        }

        public static bool? ExtractIsActiv(this object o)
        {
            if (o == null)
                return null;

            if (o.HasProperty("IsActive"))
                return o.GetValuePropertyStructValue<bool>("IsActive");

            return null;

        }

        public static object InvokeMethod(this object o, string methodName, params object[] args)
        {
            if (o == null)
                throw new ArgumentNullException("o");

            // Methods are matched by name only, so for an overloaded method the first one found is
            // invoked whatever the argument types.
            var mi = o.GetType().GetAllMethods().FirstOrDefault(x => x.Name == methodName);
            if (mi == null)
                throw new System.MissingMethodException();

            // Exceptions thrown inside the target method arrive wrapped in a
            // TargetInvocationException.
            return mi.Invoke(o, args);
        }



    }   
}
