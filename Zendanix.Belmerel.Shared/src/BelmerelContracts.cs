using System;
using System.Runtime.Serialization.Json;
using System.Runtime.Serialization.Formatters;
using System.Windows.Input;

namespace Zendanix.Belmerel.Shared
{
    /// <summary>
    /// Command contract with an enable switch and a plain action to run.
    /// </summary>
    public interface IBelmerelCommand : ICommand
    {
        Boolean Enabled { get; set; }
        Action Action { get; set; }
    }

    /// <summary>
    /// Same as IBelmerelCommand, but the action receives a parameter of type T.
    /// </summary>
    public interface IBelmerelCommand<T> : ICommand
    {
        Boolean Enabled { get; set; }
        Action<T> Action { get; set; }
    }

    public interface IApplicationDataContext
    {
        void Initialize();
        void Shutdown();

        /// <summary>
        /// returns true if consistency check passes, returns false otherwise
        /// </summary>
        /// <returns></returns>
        Boolean CheckConsistency();

        /// <summary>
        /// whipes applicationdatacontext's content
        /// </summary>
        void Clear();

    }

    /// <summary>
    /// Declared in this namespace, so code that imports both it and System must qualify the name to
    /// avoid ambiguity.
    /// </summary>
    public interface ICloneable
    {
        Object Clone();
    }

    public interface ISyncable
    {
        void Sync(Object other);
    }

    /// <summary>
    /// Typed two-way conversion; ConvertBack is meant to undo Convert.
    /// </summary>
    public interface IValueConverter<TFrom, TTo>
    {
        TTo Convert(TFrom value, object parameter, string language);
        TFrom ConvertBack(TTo value, object parameter, string language);
    }

}
