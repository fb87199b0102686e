// Stand-in for the Resource classes of the libraries the app is built with: the app's generated
// Resource.UpdateIdValues hands each its resource ids at start, as on Android.

namespace Microsoft.AppCenter.Push.Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public static int alpha;
            public static int font;
            public static int fontProviderAuthority;
            public static int fontProviderCerts;
            public static int fontProviderFetchStrategy;
            public static int fontProviderFetchTimeout;
            public static int fontProviderPackage;
            public static int fontProviderQuery;
            public static int fontStyle;
            public static int fontVariationSettings;
            public static int fontWeight;
            public static int ttcIndex;
        }
        public partial class Color
        {
            public static int notification_action_color_filter;
            public static int notification_icon_bg_color;
            public static int notification_material_background_media_default_color;
            public static int primary_text_default_material_dark;
            public static int ripple_material_light;
            public static int secondary_text_default_material_dark;
            public static int secondary_text_default_material_light;
        }
        public partial class Dimension
        {
            public static int compat_button_inset_horizontal_material;
            public static int compat_button_inset_vertical_material;
            public static int compat_button_padding_horizontal_material;
            public static int compat_button_padding_vertical_material;
            public static int compat_control_corner_material;
            public static int compat_notification_large_icon_max_height;
            public static int compat_notification_large_icon_max_width;
            public static int notification_action_icon_size;
            public static int notification_action_text_size;
            public static int notification_big_circle_margin;
            public static int notification_content_margin_start;
            public static int notification_large_icon_height;
            public static int notification_large_icon_width;
            public static int notification_main_column_padding_top;
            public static int notification_media_narrow_margin;
            public static int notification_right_icon_size;
            public static int notification_right_side_padding_top;
            public static int notification_small_icon_background_padding;
            public static int notification_small_icon_size_as_large;
            public static int notification_subtext_size;
            public static int notification_top_pad;
            public static int notification_top_pad_large_text;
            public static int subtitle_corner_radius;
            public static int subtitle_outline_width;
            public static int subtitle_shadow_offset;
            public static int subtitle_shadow_radius;
        }
        public partial class Drawable
        {
            public static int ic_stat_notify_dot;
            public static int notification_action_background;
            public static int notification_bg;
            public static int notification_bg_low;
            public static int notification_bg_low_normal;
            public static int notification_bg_low_pressed;
            public static int notification_bg_normal;
            public static int notification_bg_normal_pressed;
            public static int notification_icon_background;
            public static int notification_template_icon_bg;
            public static int notification_template_icon_low_bg;
            public static int notification_tile_bg;
            public static int notify_panel_notification_icon_bg;
        }
        public partial class Id
        {
            public static int action0;
            public static int action_container;
            public static int action_divider;
            public static int action_image;
            public static int action_text;
            public static int actions;
            public static int async;
            public static int blocking;
            public static int cancel_action;
            public static int chronometer;
            public static int end_padder;
            public static int forever;
            public static int icon;
            public static int icon_group;
            public static int info;
            public static int italic;
            public static int line1;
            public static int line3;
            public static int media_actions;
            public static int normal;
            public static int notification_background;
            public static int notification_main_column;
            public static int notification_main_column_container;
            public static int right_icon;
            public static int right_side;
            public static int status_bar_latest_event_content;
            public static int tag_transition_group;
            public static int tag_unhandled_key_event_manager;
            public static int tag_unhandled_key_listeners;
            public static int text;
            public static int text2;
            public static int time;
            public static int title;
        }
        public partial class Integer
        {
            public static int cancel_button_image_alpha;
            public static int google_play_services_version;
            public static int status_bar_notification_info_maxnum;
        }
        public partial class Layout
        {
            public static int notification_action;
            public static int notification_action_tombstone;
            public static int notification_media_action;
            public static int notification_media_cancel_action;
            public static int notification_template_big_media;
            public static int notification_template_big_media_custom;
            public static int notification_template_big_media_narrow;
            public static int notification_template_big_media_narrow_custom;
            public static int notification_template_custom_big;
            public static int notification_template_icon_group;
            public static int notification_template_lines_media;
            public static int notification_template_media;
            public static int notification_template_media_custom;
            public static int notification_template_part_chronometer;
            public static int notification_template_part_time;
        }
        public partial class String
        {
            public static int common_google_play_services_unknown_issue;
            public static int fcm_fallback_notification_channel_label;
            public static int library_name;
            public static int status_bar_notification_info_overflow;
        }
        public partial class Style
        {
            public static int TextAppearance_Compat_Notification;
            public static int TextAppearance_Compat_Notification_Info;
            public static int TextAppearance_Compat_Notification_Info_Media;
            public static int TextAppearance_Compat_Notification_Line2;
            public static int TextAppearance_Compat_Notification_Line2_Media;
            public static int TextAppearance_Compat_Notification_Media;
            public static int TextAppearance_Compat_Notification_Time;
            public static int TextAppearance_Compat_Notification_Time_Media;
            public static int TextAppearance_Compat_Notification_Title;
            public static int TextAppearance_Compat_Notification_Title_Media;
            public static int Widget_Compat_NotificationActionContainer;
            public static int Widget_Compat_NotificationActionText;
        }
        public partial class Styleable
        {
            public static int[] ColorStateListItem;
            public static int ColorStateListItem_android_color;
            public static int ColorStateListItem_android_alpha;
            public static int ColorStateListItem_alpha;
            public static int[] FontFamily;
            public static int FontFamily_fontProviderAuthority;
            public static int FontFamily_fontProviderCerts;
            public static int FontFamily_fontProviderFetchStrategy;
            public static int FontFamily_fontProviderFetchTimeout;
            public static int FontFamily_fontProviderPackage;
            public static int FontFamily_fontProviderQuery;
            public static int[] FontFamilyFont;
            public static int FontFamilyFont_android_font;
            public static int FontFamilyFont_android_fontStyle;
            public static int FontFamilyFont_android_fontVariationSettings;
            public static int FontFamilyFont_android_fontWeight;
            public static int FontFamilyFont_android_ttcIndex;
            public static int FontFamilyFont_font;
            public static int FontFamilyFont_fontStyle;
            public static int FontFamilyFont_fontVariationSettings;
            public static int FontFamilyFont_fontWeight;
            public static int FontFamilyFont_ttcIndex;
            public static int[] GradientColor;
            public static int GradientColor_android_startColor;
            public static int GradientColor_android_endColor;
            public static int GradientColor_android_type;
            public static int GradientColor_android_centerX;
            public static int GradientColor_android_centerY;
            public static int GradientColor_android_gradientRadius;
            public static int GradientColor_android_tileMode;
            public static int GradientColor_android_centerColor;
            public static int GradientColor_android_startX;
            public static int GradientColor_android_startY;
            public static int GradientColor_android_endX;
            public static int GradientColor_android_endY;
            public static int[] GradientColorItem;
            public static int GradientColorItem_android_color;
            public static int GradientColorItem_android_offset;
        }
    }
}

namespace ModernHttpClient
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }
}

namespace NGraphics.Android
{
    public partial class Resource
    {
        public partial class String
        {
            public static int library_name;
        }
    }
}

namespace SQLite.Net.Platform.XamarinAndroid
{
    public partial class Resource
    {
        public partial class String
        {
            public static int ApplicationName;
            public static int Hello;
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public partial class Resource
    {
        public partial class Attribute
        {
            public static int actionBarSize;
        }
    }
}

namespace ZXing.Mobile
{
    public partial class Resource
    {
        public partial class Id
        {
            public static int contentFrame;
        }
        public partial class Layout
        {
            public static int zxingscanneractivitylayout;
            public static int zxingscannerfragmentlayout;
        }
    }
}
