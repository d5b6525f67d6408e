/*
 * Typed form of TagContent, holding a T so readers get it back without casting.
 */
using System;
namespace Zendanix.Belmerel.Android
{
    public class TagContent<T> : Java.Lang.Object
    {
        public TagContent()
        {
        }

        public TagContent(T content)
        {
            this.Content = content;
        }

        public T Content { get; set; }
    }
}
