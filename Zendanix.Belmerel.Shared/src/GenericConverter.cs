/*
 * Wraps two delegates as an IValueConverter. Convert calls the forward function and ConvertBack
 * the reverse one, and both ignore parameter and language.
 */
namespace Zendanix.Belmerel.Shared
{
    using System;

    public class GenericConverter<TFrom, TTo> : IValueConverter<TFrom, TTo>
    {
        private Func<TFrom, TTo> _cnv;
        private Func<TTo, TFrom> _cnvback;

        public GenericConverter(Func<TFrom, TTo> cnv, Func<TTo, TFrom> cnvback)
        {
            // Neither delegate is checked here, so a null one fails only when its direction is
            // called.
            _cnv = cnv;
            _cnvback = cnvback;
        }

        public TTo Convert(TFrom value, object parameter, string language)
        {
            return _cnv(value);
        }
        
        public TFrom ConvertBack(TTo value, object parameter, string language)
        {
            return _cnvback(value);
        }
    }
}
