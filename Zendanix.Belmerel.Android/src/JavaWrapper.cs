using System;
namespace Zendanix.Belmerel.Android
{
	/// <summary>
	/// Boxes a managed value in a Java.Lang.Object so it can be passed through Java-typed Android
	/// APIs. Instances are made only through FromT, because the constructor is protected.
	/// </summary>
	public class JavaWrapper<TWrapped> : Java.Lang.Object
	{
		public readonly TWrapped WrappedValue;

		protected JavaWrapper(TWrapped towrap)
		{
			WrappedValue = towrap;
		}

		/// <summary>
		/// Converts the contained value to the Java wrapper.
		/// </summary>
		/// <returns>The converted.</returns>
		/// <param name="value">Value.</param>
		/// <typeparam name="T">The 1st type parameter.</typeparam>
		public static JavaWrapper<T> FromT<T>(T value)
		{
			return new JavaWrapper<T>(value);
		}
	}
}
