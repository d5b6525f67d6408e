/*
 * Supplies colors for a Syncfusion SfDataGrid by overriding DataGridStyle getters. Each getter
 * looks up a color resource through the application context on every call, with no caching, and
 * wraps the packed int in an Android Color.
 */
using Android.Content.Res;
using Android.Graphics;
using Android.Util;
using Syncfusion.SfDataGrid;

namespace DORRIVIK.Droid
{
    public class DORRIVIKDataGridStyle : DataGridStyle
    {
        public DORRIVIKDataGridStyle() : base()
        {
        }

        public override Color GetHeaderBackgroundColor()
        {
            // This uses the GetColor overload that takes a theme, with null passed, so the
            // resource is resolved without any theme.
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.grid_header_background, (Resources.Theme)null));
        }

        public override Color GetHeaderForegroundColor()
        {
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.paper));
        }

        public override Color GetRecordBackgroundColor()
        {
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.paper_solid));
        }

        public override Color GetRecordForegroundColor()
        {
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.paper));
        }

        public override Color GetSelectionBackgroundColor()
        {
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.grid_select_background, (Resources.Theme)null));
        }

        public override Color GetSelectionForegroundColor()
        {
            // Selected rows swap the record colors: text takes paper_solid, which is the record
            // background.
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.paper_solid));
        }

        public override Color GetBordercolor()
        {
            // The border uses the same paper resource as the header and record text.
            return new Color(Android.App.Application.Context.Resources.GetColor(Resource.Color.paper));
        }

    }
}
