// Stand-in for Mono.Android (Android.Content.Res.Resources): the app's colours, dimensions and drawables by resource id,
// read from its values files (colors.xml, dimens.xml) and drawable folder; android.R.color gives the framework colours.
using System;
using System.Globalization;
using System.Linq;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace Android.Content.Res
{
    public partial class Resources
    {
        public partial class Theme : Java.Lang.Object
        {
        }

        public Color GetColor(int id)
        {
            return GetColor(id, null);
        }

        public Color GetColor(int id, Theme theme)
        {
            if (Android.Resource.Color.Values.TryGetValue(id, out var framework))
                return new Color(framework);
            var value = Android.App.AndroidHost.ResourceIndex.GetValue("color", id);
            if (value == null)
                throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
            return ParseColor(value);
        }

        /// <summary>A dimension in pixels: dp by the screen density, sp by the scaled density, px as written.</summary>
        public float GetDimension(int id)
        {
            var value = Android.App.AndroidHost.ResourceIndex.GetValue("dimension", id);
            if (value == null)
                throw new NotFoundException("Dimension resource ID #0x" + id.ToString("x"));
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.' || c == '-').ToArray());
            var n = float.Parse(number, CultureInfo.InvariantCulture);
            var unit = value.Substring(number.Length).Trim();
            var screen = Android.App.AndroidHost.Screen;
            return unit == "px" ? n : unit == "sp" ? n * screen.ScaledDensity : n * screen.Density;
        }

        public Drawable GetDrawable(int id)
        {
            return GetDrawable(id, null);
        }

        /// <summary>A colour resource gives a ColorDrawable; a drawable resource a drawable that names it.</summary>
        public Drawable GetDrawable(int id, Theme theme)
        {
            var index = Android.App.AndroidHost.ResourceIndex;
            if (index.GetName("color", id) != null || Android.Resource.Color.Values.ContainsKey(id))
                return new ColorDrawable(GetColor(id, theme));
            var name = index.GetName("drawable", id);
            if (name == null)
                throw new NotFoundException("Drawable resource ID #0x" + id.ToString("x"));
            return new ResourceDrawable(id, name);
        }

        /// <summary>"#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB".</summary>
        internal static Color ParseColor(string value)
        {
            var hex = value.Trim().TrimStart('#');
            if (hex.Length == 3 || hex.Length == 4)
                hex = string.Concat(hex.Select(c => new string(c, 2)));
            if (hex.Length == 6)
                hex = "FF" + hex;
            return new Color(unchecked((int)uint.Parse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture)));
        }
    }

    /// <summary>A drawable of the app's resources, known by its id and name.</summary>
    public partial class ResourceDrawable : Drawable
    {
        public ResourceDrawable(int resourceId, string name)
        {
            ResourceId = resourceId;
            Name = name;
        }

        public int ResourceId { get; }

        public string Name { get; }
    }
}

namespace Android
{
    public sealed partial class Resource
    {
        public static partial class Color
        {
            public const int Black = 17170444;
            public const int White = 17170443;
            public const int Transparent = 17170445;

            internal static readonly System.Collections.Generic.Dictionary<int, int> Values = new System.Collections.Generic.Dictionary<int, int>
            {
                { Black, unchecked((int)0xFF000000) },
                { White, unchecked((int)0xFFFFFFFF) },
                { Transparent, 0 },
            };
        }
    }
}
