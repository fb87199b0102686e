/*
 * Makes the custom time picker label open the platform time dialog in 24-hour mode when tapped,
 * then writes the chosen hour and minute back to the element.
 */
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Mobile3.Droid.Renders;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;
using TPicker = Android.App.TimePickerDialog;
using TimePicker = Android.Widget.TimePicker;


[assembly: ExportRenderer(typeof(Mobile3.View.HubTimePicker), typeof(HubTimePickerRenderer))]
namespace Mobile3.Droid.Renders
{
	public class HubTimePickerRenderer : LabelRenderer, Android.Views.View.IOnClickListener, TPicker.IOnTimeSetListener
	{
		protected override void OnElementChanged(ElementChangedEventArgs<Label> e)
		{
			base.OnElementChanged(e);
			Control.SetOnClickListener(this);
		}

		public void OnClick(Android.Views.View v)
		{
			var time = DateTime.Now;
			// With no time set, the dialog starts at the current hour and minute with seconds
			// dropped. For example, at 14:37:52 it opens at 14:37.
			var value = (Element as Mobile3.View.HubTimePicker).Time ?? new TimeSpan(time.Hour, time.Minute, 0);
			// `this` receives OnTimeSet, and the final true selects the 24-hour view.
			var timePickerDialog = new TPicker(Context, this, value.Hours, value.Minutes, true);
			timePickerDialog.Show();
		}


		/// <summary>
		/// Seconds are always zero. Time is set before Update is called on the element.
		/// </summary>
		public void OnTimeSet(TimePicker view, int hourOfDay, int minute)
		{
			(Element as Mobile3.View.HubTimePicker).Time = new TimeSpan(hourOfDay, minute, 0);
			(Element as Mobile3.View.HubTimePicker).Update();
		}

	}
}
