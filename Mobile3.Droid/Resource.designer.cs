#pragma warning disable 1591

namespace Mobile3.Droid {
	
	
	[global::System.CodeDom.Compiler.GeneratedCodeAttribute("Xamarin.Android.Build.Tasks", "1.0.0.0")]
	public partial class Resource {
		
		static Resource() {
			global::Android.Runtime.ResourceIdManager.UpdateIdValues();
		}
		
		public static void UpdateIdValues() {
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.alpha = global::Mobile3.Droid.Resource.Attribute.alpha;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.font = global::Mobile3.Droid.Resource.Attribute.font;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderAuthority = global::Mobile3.Droid.Resource.Attribute.fontProviderAuthority;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderCerts = global::Mobile3.Droid.Resource.Attribute.fontProviderCerts;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderFetchStrategy = global::Mobile3.Droid.Resource.Attribute.fontProviderFetchStrategy;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderFetchTimeout = global::Mobile3.Droid.Resource.Attribute.fontProviderFetchTimeout;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderPackage = global::Mobile3.Droid.Resource.Attribute.fontProviderPackage;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontProviderQuery = global::Mobile3.Droid.Resource.Attribute.fontProviderQuery;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontStyle = global::Mobile3.Droid.Resource.Attribute.fontStyle;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontVariationSettings = global::Mobile3.Droid.Resource.Attribute.fontVariationSettings;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.fontWeight = global::Mobile3.Droid.Resource.Attribute.fontWeight;
			global::Microsoft.AppCenter.Push.Android.Resource.Attribute.ttcIndex = global::Mobile3.Droid.Resource.Attribute.ttcIndex;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.notification_action_color_filter = global::Mobile3.Droid.Resource.Color.notification_action_color_filter;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.notification_icon_bg_color = global::Mobile3.Droid.Resource.Color.notification_icon_bg_color;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.notification_material_background_media_default_color = global::Mobile3.Droid.Resource.Color.notification_material_background_media_default_color;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.primary_text_default_material_dark = global::Mobile3.Droid.Resource.Color.primary_text_default_material_dark;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.ripple_material_light = global::Mobile3.Droid.Resource.Color.ripple_material_light;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.secondary_text_default_material_dark = global::Mobile3.Droid.Resource.Color.secondary_text_default_material_dark;
			global::Microsoft.AppCenter.Push.Android.Resource.Color.secondary_text_default_material_light = global::Mobile3.Droid.Resource.Color.secondary_text_default_material_light;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_button_inset_horizontal_material = global::Mobile3.Droid.Resource.Dimension.compat_button_inset_horizontal_material;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_button_inset_vertical_material = global::Mobile3.Droid.Resource.Dimension.compat_button_inset_vertical_material;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_button_padding_horizontal_material = global::Mobile3.Droid.Resource.Dimension.compat_button_padding_horizontal_material;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_button_padding_vertical_material = global::Mobile3.Droid.Resource.Dimension.compat_button_padding_vertical_material;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_control_corner_material = global::Mobile3.Droid.Resource.Dimension.compat_control_corner_material;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_notification_large_icon_max_height = global::Mobile3.Droid.Resource.Dimension.compat_notification_large_icon_max_height;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.compat_notification_large_icon_max_width = global::Mobile3.Droid.Resource.Dimension.compat_notification_large_icon_max_width;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_action_icon_size = global::Mobile3.Droid.Resource.Dimension.notification_action_icon_size;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_action_text_size = global::Mobile3.Droid.Resource.Dimension.notification_action_text_size;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_big_circle_margin = global::Mobile3.Droid.Resource.Dimension.notification_big_circle_margin;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_content_margin_start = global::Mobile3.Droid.Resource.Dimension.notification_content_margin_start;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_large_icon_height = global::Mobile3.Droid.Resource.Dimension.notification_large_icon_height;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_large_icon_width = global::Mobile3.Droid.Resource.Dimension.notification_large_icon_width;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_main_column_padding_top = global::Mobile3.Droid.Resource.Dimension.notification_main_column_padding_top;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_media_narrow_margin = global::Mobile3.Droid.Resource.Dimension.notification_media_narrow_margin;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_right_icon_size = global::Mobile3.Droid.Resource.Dimension.notification_right_icon_size;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_right_side_padding_top = global::Mobile3.Droid.Resource.Dimension.notification_right_side_padding_top;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_small_icon_background_padding = global::Mobile3.Droid.Resource.Dimension.notification_small_icon_background_padding;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_small_icon_size_as_large = global::Mobile3.Droid.Resource.Dimension.notification_small_icon_size_as_large;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_subtext_size = global::Mobile3.Droid.Resource.Dimension.notification_subtext_size;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_top_pad = global::Mobile3.Droid.Resource.Dimension.notification_top_pad;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.notification_top_pad_large_text = global::Mobile3.Droid.Resource.Dimension.notification_top_pad_large_text;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.subtitle_corner_radius = global::Mobile3.Droid.Resource.Dimension.subtitle_corner_radius;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.subtitle_outline_width = global::Mobile3.Droid.Resource.Dimension.subtitle_outline_width;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.subtitle_shadow_offset = global::Mobile3.Droid.Resource.Dimension.subtitle_shadow_offset;
			global::Microsoft.AppCenter.Push.Android.Resource.Dimension.subtitle_shadow_radius = global::Mobile3.Droid.Resource.Dimension.subtitle_shadow_radius;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.ic_stat_notify_dot = global::Mobile3.Droid.Resource.Drawable.ic_stat_notify_dot;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_action_background = global::Mobile3.Droid.Resource.Drawable.notification_action_background;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg = global::Mobile3.Droid.Resource.Drawable.notification_bg;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg_low = global::Mobile3.Droid.Resource.Drawable.notification_bg_low;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg_low_normal = global::Mobile3.Droid.Resource.Drawable.notification_bg_low_normal;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg_low_pressed = global::Mobile3.Droid.Resource.Drawable.notification_bg_low_pressed;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg_normal = global::Mobile3.Droid.Resource.Drawable.notification_bg_normal;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_bg_normal_pressed = global::Mobile3.Droid.Resource.Drawable.notification_bg_normal_pressed;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_icon_background = global::Mobile3.Droid.Resource.Drawable.notification_icon_background;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_template_icon_bg = global::Mobile3.Droid.Resource.Drawable.notification_template_icon_bg;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_template_icon_low_bg = global::Mobile3.Droid.Resource.Drawable.notification_template_icon_low_bg;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notification_tile_bg = global::Mobile3.Droid.Resource.Drawable.notification_tile_bg;
			global::Microsoft.AppCenter.Push.Android.Resource.Drawable.notify_panel_notification_icon_bg = global::Mobile3.Droid.Resource.Drawable.notify_panel_notification_icon_bg;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.action0 = global::Mobile3.Droid.Resource.Id.action0;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.action_container = global::Mobile3.Droid.Resource.Id.action_container;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.action_divider = global::Mobile3.Droid.Resource.Id.action_divider;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.action_image = global::Mobile3.Droid.Resource.Id.action_image;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.action_text = global::Mobile3.Droid.Resource.Id.action_text;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.actions = global::Mobile3.Droid.Resource.Id.actions;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.async = global::Mobile3.Droid.Resource.Id.async;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.blocking = global::Mobile3.Droid.Resource.Id.blocking;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.cancel_action = global::Mobile3.Droid.Resource.Id.cancel_action;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.chronometer = global::Mobile3.Droid.Resource.Id.chronometer;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.end_padder = global::Mobile3.Droid.Resource.Id.end_padder;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.forever = global::Mobile3.Droid.Resource.Id.forever;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.icon = global::Mobile3.Droid.Resource.Id.icon;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.icon_group = global::Mobile3.Droid.Resource.Id.icon_group;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.info = global::Mobile3.Droid.Resource.Id.info;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.italic = global::Mobile3.Droid.Resource.Id.italic;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.line1 = global::Mobile3.Droid.Resource.Id.line1;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.line3 = global::Mobile3.Droid.Resource.Id.line3;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.media_actions = global::Mobile3.Droid.Resource.Id.media_actions;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.normal = global::Mobile3.Droid.Resource.Id.normal;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.notification_background = global::Mobile3.Droid.Resource.Id.notification_background;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.notification_main_column = global::Mobile3.Droid.Resource.Id.notification_main_column;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.notification_main_column_container = global::Mobile3.Droid.Resource.Id.notification_main_column_container;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.right_icon = global::Mobile3.Droid.Resource.Id.right_icon;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.right_side = global::Mobile3.Droid.Resource.Id.right_side;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.status_bar_latest_event_content = global::Mobile3.Droid.Resource.Id.status_bar_latest_event_content;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.tag_transition_group = global::Mobile3.Droid.Resource.Id.tag_transition_group;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.tag_unhandled_key_event_manager = global::Mobile3.Droid.Resource.Id.tag_unhandled_key_event_manager;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.tag_unhandled_key_listeners = global::Mobile3.Droid.Resource.Id.tag_unhandled_key_listeners;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.text = global::Mobile3.Droid.Resource.Id.text;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.text2 = global::Mobile3.Droid.Resource.Id.text2;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.time = global::Mobile3.Droid.Resource.Id.time;
			global::Microsoft.AppCenter.Push.Android.Resource.Id.title = global::Mobile3.Droid.Resource.Id.title;
			global::Microsoft.AppCenter.Push.Android.Resource.Integer.cancel_button_image_alpha = global::Mobile3.Droid.Resource.Integer.cancel_button_image_alpha;
			global::Microsoft.AppCenter.Push.Android.Resource.Integer.google_play_services_version = global::Mobile3.Droid.Resource.Integer.google_play_services_version;
			global::Microsoft.AppCenter.Push.Android.Resource.Integer.status_bar_notification_info_maxnum = global::Mobile3.Droid.Resource.Integer.status_bar_notification_info_maxnum;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_action = global::Mobile3.Droid.Resource.Layout.notification_action;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_action_tombstone = global::Mobile3.Droid.Resource.Layout.notification_action_tombstone;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_media_action = global::Mobile3.Droid.Resource.Layout.notification_media_action;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_media_cancel_action = global::Mobile3.Droid.Resource.Layout.notification_media_cancel_action;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_big_media = global::Mobile3.Droid.Resource.Layout.notification_template_big_media;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_big_media_custom = global::Mobile3.Droid.Resource.Layout.notification_template_big_media_custom;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_big_media_narrow = global::Mobile3.Droid.Resource.Layout.notification_template_big_media_narrow;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_big_media_narrow_custom = global::Mobile3.Droid.Resource.Layout.notification_template_big_media_narrow_custom;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_custom_big = global::Mobile3.Droid.Resource.Layout.notification_template_custom_big;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_icon_group = global::Mobile3.Droid.Resource.Layout.notification_template_icon_group;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_lines_media = global::Mobile3.Droid.Resource.Layout.notification_template_lines_media;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_media = global::Mobile3.Droid.Resource.Layout.notification_template_media;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_media_custom = global::Mobile3.Droid.Resource.Layout.notification_template_media_custom;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_part_chronometer = global::Mobile3.Droid.Resource.Layout.notification_template_part_chronometer;
			global::Microsoft.AppCenter.Push.Android.Resource.Layout.notification_template_part_time = global::Mobile3.Droid.Resource.Layout.notification_template_part_time;
			global::Microsoft.AppCenter.Push.Android.Resource.String.common_google_play_services_unknown_issue = global::Mobile3.Droid.Resource.String.common_google_play_services_unknown_issue;
			global::Microsoft.AppCenter.Push.Android.Resource.String.fcm_fallback_notification_channel_label = global::Mobile3.Droid.Resource.String.fcm_fallback_notification_channel_label;
			global::Microsoft.AppCenter.Push.Android.Resource.String.library_name = global::Mobile3.Droid.Resource.String.library_name;
			global::Microsoft.AppCenter.Push.Android.Resource.String.status_bar_notification_info_overflow = global::Mobile3.Droid.Resource.String.status_bar_notification_info_overflow;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Info = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Info;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Info_Media = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Info_Media;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Line2 = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Line2;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Line2_Media = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Line2_Media;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Media = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Media;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Time = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Time;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Time_Media = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Time_Media;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Title = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Title;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.TextAppearance_Compat_Notification_Title_Media = global::Mobile3.Droid.Resource.Style.TextAppearance_Compat_Notification_Title_Media;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.Widget_Compat_NotificationActionContainer = global::Mobile3.Droid.Resource.Style.Widget_Compat_NotificationActionContainer;
			global::Microsoft.AppCenter.Push.Android.Resource.Style.Widget_Compat_NotificationActionText = global::Mobile3.Droid.Resource.Style.Widget_Compat_NotificationActionText;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.ColorStateListItem = global::Mobile3.Droid.Resource.Styleable.ColorStateListItem;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.ColorStateListItem_android_color = global::Mobile3.Droid.Resource.Styleable.ColorStateListItem_android_color;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.ColorStateListItem_android_alpha = global::Mobile3.Droid.Resource.Styleable.ColorStateListItem_android_alpha;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.ColorStateListItem_alpha = global::Mobile3.Droid.Resource.Styleable.ColorStateListItem_alpha;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily = global::Mobile3.Droid.Resource.Styleable.FontFamily;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderAuthority = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderAuthority;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderCerts = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderCerts;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderFetchStrategy = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderFetchStrategy;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderFetchTimeout = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderFetchTimeout;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderPackage = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderPackage;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamily_fontProviderQuery = global::Mobile3.Droid.Resource.Styleable.FontFamily_fontProviderQuery;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_android_font = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_android_font;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_android_fontStyle = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_android_fontStyle;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_android_fontVariationSettings = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_android_fontVariationSettings;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_android_fontWeight = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_android_fontWeight;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_android_ttcIndex = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_android_ttcIndex;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_font = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_font;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_fontStyle = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_fontStyle;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_fontVariationSettings = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_fontVariationSettings;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_fontWeight = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_fontWeight;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.FontFamilyFont_ttcIndex = global::Mobile3.Droid.Resource.Styleable.FontFamilyFont_ttcIndex;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor = global::Mobile3.Droid.Resource.Styleable.GradientColor;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_startColor = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_startColor;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_endColor = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_endColor;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_type = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_type;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_centerX = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_centerX;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_centerY = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_centerY;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_gradientRadius = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_gradientRadius;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_tileMode = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_tileMode;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_centerColor = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_centerColor;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_startX = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_startX;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_startY = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_startY;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_endX = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_endX;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColor_android_endY = global::Mobile3.Droid.Resource.Styleable.GradientColor_android_endY;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColorItem = global::Mobile3.Droid.Resource.Styleable.GradientColorItem;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColorItem_android_color = global::Mobile3.Droid.Resource.Styleable.GradientColorItem_android_color;
			global::Microsoft.AppCenter.Push.Android.Resource.Styleable.GradientColorItem_android_offset = global::Mobile3.Droid.Resource.Styleable.GradientColorItem_android_offset;
			global::Xamarin.Forms.Platform.Android.Resource.Attribute.actionBarSize = global::Mobile3.Droid.Resource.Attribute.actionBarSize;
			global::ZXing.Mobile.Resource.Id.contentFrame = global::Mobile3.Droid.Resource.Id.contentFrame;
			global::NGraphics.Android.Resource.String.library_name = global::Mobile3.Droid.Resource.String.library_name;
			global::ModernHttpClient.Resource.String.library_name = global::Mobile3.Droid.Resource.String.library_name;
			global::ZXing.Mobile.Resource.Layout.zxingscanneractivitylayout = global::Mobile3.Droid.Resource.Layout.zxingscanneractivitylayout;
			global::ZXing.Mobile.Resource.Layout.zxingscannerfragmentlayout = global::Mobile3.Droid.Resource.Layout.zxingscannerfragmentlayout;
			global::SQLite.Net.Platform.XamarinAndroid.Resource.String.ApplicationName = global::Mobile3.Droid.Resource.String.ApplicationName;
			global::SQLite.Net.Platform.XamarinAndroid.Resource.String.Hello = global::Mobile3.Droid.Resource.String.Hello;
		}
		
		public partial class Animation {
			
			// aapt resource value: 0x7f010000
			public const int abc_fade_in = 2130771968;
			
			// aapt resource value: 0x7f010001
			public const int abc_fade_out = 2130771969;
			
			// aapt resource value: 0x7f010002
			public const int abc_grow_fade_in_from_bottom = 2130771970;
			
			// aapt resource value: 0x7f010003
			public const int abc_popup_enter = 2130771971;
			
			// aapt resource value: 0x7f010004
			public const int abc_popup_exit = 2130771972;
			
			// aapt resource value: 0x7f010005
			public const int abc_shrink_fade_out_from_bottom = 2130771973;
			
			// aapt resource value: 0x7f010006
			public const int abc_slide_in_bottom = 2130771974;
			
			// aapt resource value: 0x7f010007
			public const int abc_slide_in_top = 2130771975;
			
			// aapt resource value: 0x7f010008
			public const int abc_slide_out_bottom = 2130771976;
			
			// aapt resource value: 0x7f010009
			public const int abc_slide_out_top = 2130771977;
			
			// aapt resource value: 0x7f01000a
			public const int abc_tooltip_enter = 2130771978;
			
			// aapt resource value: 0x7f01000b
			public const int abc_tooltip_exit = 2130771979;
			
			// aapt resource value: 0x7f01000c
			public const int design_bottom_sheet_slide_in = 2130771980;
			
			// aapt resource value: 0x7f01000d
			public const int design_bottom_sheet_slide_out = 2130771981;
			
			// aapt resource value: 0x7f01000e
			public const int design_snackbar_in = 2130771982;
			
			// aapt resource value: 0x7f01000f
			public const int design_snackbar_out = 2130771983;
			
			static Animation() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animation() {
			}
		}
		
		public partial class Animator {
			
			// aapt resource value: 0x7f020000
			public const int design_appbar_state_list_animator = 2130837504;
			
			// aapt resource value: 0x7f020001
			public const int design_fab_hide_motion_spec = 2130837505;
			
			// aapt resource value: 0x7f020002
			public const int design_fab_show_motion_spec = 2130837506;
			
			// aapt resource value: 0x7f020003
			public const int mtrl_btn_state_list_anim = 2130837507;
			
			// aapt resource value: 0x7f020004
			public const int mtrl_btn_unelevated_state_list_anim = 2130837508;
			
			// aapt resource value: 0x7f020005
			public const int mtrl_chip_state_list_anim = 2130837509;
			
			// aapt resource value: 0x7f020006
			public const int mtrl_fab_hide_motion_spec = 2130837510;
			
			// aapt resource value: 0x7f020007
			public const int mtrl_fab_show_motion_spec = 2130837511;
			
			// aapt resource value: 0x7f020008
			public const int mtrl_fab_transformation_sheet_collapse_spec = 2130837512;
			
			// aapt resource value: 0x7f020009
			public const int mtrl_fab_transformation_sheet_expand_spec = 2130837513;
			
			static Animator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Animator() {
			}
		}
	}
}
#pragma warning restore 1591
