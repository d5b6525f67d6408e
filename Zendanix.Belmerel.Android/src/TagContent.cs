/*
 * Wraps any managed value in a Java.Lang.Object so Android APIs expecting Java objects can hold
 * it.
 */
using System;
namespace Zendanix.Belmerel.Android
{
    public class TagContent : Java.Lang.Object
    {
        public TagContent()
        {
        }

        public TagContent(object content)
        {
            this.Content = content;
        }

        public object Content { get; set; }
    }
}
