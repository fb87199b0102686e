/*
 * Replaces the thumb of every Xamarin.Forms Switch on Android with a flat colour fill chosen by
 * state: a fixed RGB colour when checked, gray when disabled and light gray otherwise. Any failure
 * while styling is ignored and leaves the default thumb.
 */
using System;
using Android.OS;
using Android.Content.Res;
using Xamarin.Forms.Platform.Android;
using Xamarin.Forms;
using Mobile3.Droid.Renders;
using Android.Content;
using Android.Graphics.Drawables;
using Android.Graphics;
using Android.Support.V4.Content;
using Mobile3.Droid.Services;

[assembly: ExportRenderer(typeof(Xamarin.Forms.Switch), typeof(Mobile3.Droid.Renders.HubSwitchRenderer))]
namespace Mobile3.Droid.Renders
{
    public class  HubSwitchRenderer : SwitchRenderer
    {
        protected override void OnElementChanged(Xamarin.Forms.Platform.Android.ElementChangedEventArgs<Xamarin.Forms.Switch> e)
        {
            base.OnElementChanged(e);
            if (Control != null)
            {
                try
                {
                    Android.Graphics.Color onColor = Android.Graphics.Color.Rgb(54, 141, 46);
                    Android.Graphics.Color offColor = Android.Graphics.Color.LightGray;
                    Android.Graphics.Color disabledColor = Android.Graphics.Color.Gray;
                    var sld = new StateListDrawable();
                    // StateListDrawable uses the first entry that matches, so a switch that is
                    // both checked and disabled still shows the checked colour.
                    sld.AddState(new[] { Android.Resource.Attribute.StateChecked }, new ColorDrawable(onColor));
                    // A negated attribute matches when the view is not enabled.
                    sld.AddState(new[] { -Android.Resource.Attribute.StateEnabled }, new ColorDrawable(disabledColor));
                    // The empty state set matches everything, so it has to stay last as the
                    // fallback.
                    sld.AddState(new int[] { }, new ColorDrawable(offColor));
                    Control.ThumbDrawable = sld;

                }
                catch
                {

                }
            }
        }
    }
}
