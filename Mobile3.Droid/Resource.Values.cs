#pragma warning disable 1591

namespace Mobile3.Droid {
	public partial class Resource {
		public partial class Attribute {
			// aapt resource value: 0x7f030000
			public const int actionBarSize = 2130903040;

			// aapt resource value: 0x7f030001
			public const int alpha = 2130903041;

			// aapt resource value: 0x7f030002
			public const int font = 2130903042;

			// aapt resource value: 0x7f030003
			public const int fontProviderAuthority = 2130903043;

			// aapt resource value: 0x7f030004
			public const int fontProviderCerts = 2130903044;

			// aapt resource value: 0x7f030005
			public const int fontProviderFetchStrategy = 2130903045;

			// aapt resource value: 0x7f030006
			public const int fontProviderFetchTimeout = 2130903046;

			// aapt resource value: 0x7f030007
			public const int fontProviderPackage = 2130903047;

			// aapt resource value: 0x7f030008
			public const int fontProviderQuery = 2130903048;

			// aapt resource value: 0x7f030009
			public const int fontStyle = 2130903049;

			// aapt resource value: 0x7f03000a
			public const int fontVariationSettings = 2130903050;

			// aapt resource value: 0x7f03000b
			public const int fontWeight = 2130903051;

			// aapt resource value: 0x7f03000c
			public const int ttcIndex = 2130903052;

			static Attribute() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Attribute() {
			}
		}

		public partial class Color {
			// aapt resource value: 0x7f040000
			public const int notification_action_color_filter = 2130968576;

			// aapt resource value: 0x7f040001
			public const int notification_icon_bg_color = 2130968577;

			// aapt resource value: 0x7f040002
			public const int notification_material_background_media_default_color = 2130968578;

			// aapt resource value: 0x7f040003
			public const int primary_text_default_material_dark = 2130968579;

			// aapt resource value: 0x7f040004
			public const int ripple_material_light = 2130968580;

			// aapt resource value: 0x7f040005
			public const int secondary_text_default_material_dark = 2130968581;

			// aapt resource value: 0x7f040006
			public const int secondary_text_default_material_light = 2130968582;

			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Color() {
			}
		}

		public partial class Dimension {
			// aapt resource value: 0x7f050000
			public const int compat_button_inset_horizontal_material = 2131034112;

			// aapt resource value: 0x7f050001
			public const int compat_button_inset_vertical_material = 2131034113;

			// aapt resource value: 0x7f050002
			public const int compat_button_padding_horizontal_material = 2131034114;

			// aapt resource value: 0x7f050003
			public const int compat_button_padding_vertical_material = 2131034115;

			// aapt resource value: 0x7f050004
			public const int compat_control_corner_material = 2131034116;

			// aapt resource value: 0x7f050005
			public const int compat_notification_large_icon_max_height = 2131034117;

			// aapt resource value: 0x7f050006
			public const int compat_notification_large_icon_max_width = 2131034118;

			// aapt resource value: 0x7f050007
			public const int notification_action_icon_size = 2131034119;

			// aapt resource value: 0x7f050008
			public const int notification_action_text_size = 2131034120;

			// aapt resource value: 0x7f050009
			public const int notification_big_circle_margin = 2131034121;

			// aapt resource value: 0x7f05000a
			public const int notification_content_margin_start = 2131034122;

			// aapt resource value: 0x7f05000b
			public const int notification_large_icon_height = 2131034123;

			// aapt resource value: 0x7f05000c
			public const int notification_large_icon_width = 2131034124;

			// aapt resource value: 0x7f05000d
			public const int notification_main_column_padding_top = 2131034125;

			// aapt resource value: 0x7f05000e
			public const int notification_media_narrow_margin = 2131034126;

			// aapt resource value: 0x7f05000f
			public const int notification_right_icon_size = 2131034127;

			// aapt resource value: 0x7f050010
			public const int notification_right_side_padding_top = 2131034128;

			// aapt resource value: 0x7f050011
			public const int notification_small_icon_background_padding = 2131034129;

			// aapt resource value: 0x7f050012
			public const int notification_small_icon_size_as_large = 2131034130;

			// aapt resource value: 0x7f050013
			public const int notification_subtext_size = 2131034131;

			// aapt resource value: 0x7f050014
			public const int notification_top_pad = 2131034132;

			// aapt resource value: 0x7f050015
			public const int notification_top_pad_large_text = 2131034133;

			// aapt resource value: 0x7f050016
			public const int subtitle_corner_radius = 2131034134;

			// aapt resource value: 0x7f050017
			public const int subtitle_outline_width = 2131034135;

			// aapt resource value: 0x7f050018
			public const int subtitle_shadow_offset = 2131034136;

			// aapt resource value: 0x7f050019
			public const int subtitle_shadow_radius = 2131034137;

			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Dimension() {
			}
		}

		public partial class Drawable {
			// aapt resource value: 0x7f060000
			public const int ic_stat_notify_dot = 2131099648;

			// aapt resource value: 0x7f060001
			public const int notification_action_background = 2131099649;

			// aapt resource value: 0x7f060002
			public const int notification_bg = 2131099650;

			// aapt resource value: 0x7f060003
			public const int notification_bg_low = 2131099651;

			// aapt resource value: 0x7f060004
			public const int notification_bg_low_normal = 2131099652;

			// aapt resource value: 0x7f060005
			public const int notification_bg_low_pressed = 2131099653;

			// aapt resource value: 0x7f060006
			public const int notification_bg_normal = 2131099654;

			// aapt resource value: 0x7f060007
			public const int notification_bg_normal_pressed = 2131099655;

			// aapt resource value: 0x7f060008
			public const int notification_icon_background = 2131099656;

			// aapt resource value: 0x7f060009
			public const int notification_template_icon_bg = 2131099657;

			// aapt resource value: 0x7f06000a
			public const int notification_template_icon_low_bg = 2131099658;

			// aapt resource value: 0x7f06000b
			public const int notification_tile_bg = 2131099659;

			// aapt resource value: 0x7f06000c
			public const int notify_panel_notification_icon_bg = 2131099660;

			// aapt resource value: 0x7f06000d
			public const int Clip = 2131099661;

			// aapt resource value: 0x7f06000e
			public const int Clip_Grey_Tuned = 2131099662;

			// aapt resource value: 0x7f06000f
			public const int Left = 2131099663;

			// aapt resource value: 0x7f060010
			public const int Left_Grey_Tuned = 2131099664;

			// aapt resource value: 0x7f060011
			public const int Right = 2131099665;

			// aapt resource value: 0x7f060012
			public const int Right_Grey_Tuned = 2131099666;

			// aapt resource value: 0x7f060013
			public const int Share = 2131099667;

			// aapt resource value: 0x7f060014
			public const int Share_Grey_Tuned = 2131099668;

			// aapt resource value: 0x7f060015
			public const int ic_arrow_back_pagination = 2131099669;

			// aapt resource value: 0x7f060016
			public const int ic_arrow_back_pagination_inactive = 2131099670;

			// aapt resource value: 0x7f060017
			public const int ic_arrow_fwd_pagination = 2131099671;

			// aapt resource value: 0x7f060018
			public const int ic_arrow_fwd_pagination_inactive = 2131099672;

			// aapt resource value: 0x7f060019
			public const int ic_clip = 2131099673;

			// aapt resource value: 0x7f06001a
			public const int ic_clip_inactive = 2131099674;

			// aapt resource value: 0x7f06001b
			public const int ic_send = 2131099675;

			// aapt resource value: 0x7f06001c
			public const int ic_send_inactive = 2131099676;

			static Drawable() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Drawable() {
			}
		}

		public partial class Id {
			// aapt resource value: 0x7f070000
			public const int action0 = 2131165184;

			// aapt resource value: 0x7f070001
			public const int action_container = 2131165185;

			// aapt resource value: 0x7f070002
			public const int action_divider = 2131165186;

			// aapt resource value: 0x7f070003
			public const int action_image = 2131165187;

			// aapt resource value: 0x7f070004
			public const int action_text = 2131165188;

			// aapt resource value: 0x7f070005
			public const int actions = 2131165189;

			// aapt resource value: 0x7f070006
			public const int async = 2131165190;

			// aapt resource value: 0x7f070007
			public const int blocking = 2131165191;

			// aapt resource value: 0x7f070008
			public const int cancel_action = 2131165192;

			// aapt resource value: 0x7f070009
			public const int chronometer = 2131165193;

			// aapt resource value: 0x7f07000a
			public const int contentFrame = 2131165194;

			// aapt resource value: 0x7f07000b
			public const int end_padder = 2131165195;

			// aapt resource value: 0x7f07000c
			public const int forever = 2131165196;

			// aapt resource value: 0x7f07000d
			public const int icon = 2131165197;

			// aapt resource value: 0x7f07000e
			public const int icon_group = 2131165198;

			// aapt resource value: 0x7f07000f
			public const int info = 2131165199;

			// aapt resource value: 0x7f070010
			public const int italic = 2131165200;

			// aapt resource value: 0x7f070011
			public const int line1 = 2131165201;

			// aapt resource value: 0x7f070012
			public const int line3 = 2131165202;

			// aapt resource value: 0x7f070013
			public const int media_actions = 2131165203;

			// aapt resource value: 0x7f070014
			public const int normal = 2131165204;

			// aapt resource value: 0x7f070015
			public const int notification_background = 2131165205;

			// aapt resource value: 0x7f070016
			public const int notification_main_column = 2131165206;

			// aapt resource value: 0x7f070017
			public const int notification_main_column_container = 2131165207;

			// aapt resource value: 0x7f070018
			public const int right_icon = 2131165208;

			// aapt resource value: 0x7f070019
			public const int right_side = 2131165209;

			// aapt resource value: 0x7f07001a
			public const int status_bar_latest_event_content = 2131165210;

			// aapt resource value: 0x7f07001b
			public const int tag_transition_group = 2131165211;

			// aapt resource value: 0x7f07001c
			public const int tag_unhandled_key_event_manager = 2131165212;

			// aapt resource value: 0x7f07001d
			public const int tag_unhandled_key_listeners = 2131165213;

			// aapt resource value: 0x7f07001e
			public const int text = 2131165214;

			// aapt resource value: 0x7f07001f
			public const int text2 = 2131165215;

			// aapt resource value: 0x7f070020
			public const int time = 2131165216;

			// aapt resource value: 0x7f070021
			public const int title = 2131165217;

			// aapt resource value: 0x7f070022
			public const int button_clip = 2131165218;

			// aapt resource value: 0x7f070023
			public const int button_next = 2131165219;

			// aapt resource value: 0x7f070024
			public const int button_prev = 2131165220;

			// aapt resource value: 0x7f070025
			public const int button_share = 2131165221;

			// aapt resource value: 0x7f070026
			public const int imageButtonDocuments = 2131165222;

			// aapt resource value: 0x7f070027
			public const int imageButtonNext = 2131165223;

			// aapt resource value: 0x7f070028
			public const int imageButtonPrev = 2131165224;

			// aapt resource value: 0x7f070029
			public const int imageButtonShare = 2131165225;

			// aapt resource value: 0x7f07002a
			public const int layout_pdf_adapter_image = 2131165226;

			// aapt resource value: 0x7f07002b
			public const int layout_preview_file_not_available = 2131165227;

			// aapt resource value: 0x7f07002c
			public const int layout_preview_file_not_available_text = 2131165228;

			// aapt resource value: 0x7f07002d
			public const int layout_preview_file_not_available_title = 2131165229;

			// aapt resource value: 0x7f07002e
			public const int layout_preview_rendering_image = 2131165230;

			// aapt resource value: 0x7f07002f
			public const int layout_preview_rendering_loading = 2131165231;

			// aapt resource value: 0x7f070030
			public const int layout_preview_rendering_pdf = 2131165232;

			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Id() {
			}
		}

		public partial class Integer {
			// aapt resource value: 0x7f080000
			public const int cancel_button_image_alpha = 2131230720;

			// aapt resource value: 0x7f080001
			public const int google_play_services_version = 2131230721;

			// aapt resource value: 0x7f080002
			public const int status_bar_notification_info_maxnum = 2131230722;

			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Integer() {
			}
		}

		public partial class Layout {
			// aapt resource value: 0x7f090000
			public const int notification_action = 2131296256;

			// aapt resource value: 0x7f090001
			public const int notification_action_tombstone = 2131296257;

			// aapt resource value: 0x7f090002
			public const int notification_media_action = 2131296258;

			// aapt resource value: 0x7f090003
			public const int notification_media_cancel_action = 2131296259;

			// aapt resource value: 0x7f090004
			public const int notification_template_big_media = 2131296260;

			// aapt resource value: 0x7f090005
			public const int notification_template_big_media_custom = 2131296261;

			// aapt resource value: 0x7f090006
			public const int notification_template_big_media_narrow = 2131296262;

			// aapt resource value: 0x7f090007
			public const int notification_template_big_media_narrow_custom = 2131296263;

			// aapt resource value: 0x7f090008
			public const int notification_template_custom_big = 2131296264;

			// aapt resource value: 0x7f090009
			public const int notification_template_icon_group = 2131296265;

			// aapt resource value: 0x7f09000a
			public const int notification_template_lines_media = 2131296266;

			// aapt resource value: 0x7f09000b
			public const int notification_template_media = 2131296267;

			// aapt resource value: 0x7f09000c
			public const int notification_template_media_custom = 2131296268;

			// aapt resource value: 0x7f09000d
			public const int notification_template_part_chronometer = 2131296269;

			// aapt resource value: 0x7f09000e
			public const int notification_template_part_time = 2131296270;

			// aapt resource value: 0x7f09000f
			public const int zxingscanneractivitylayout = 2131296271;

			// aapt resource value: 0x7f090010
			public const int zxingscannerfragmentlayout = 2131296272;

			// aapt resource value: 0x7f090011
			public const int layout_preview_pdf_adapter = 2131296273;

			// aapt resource value: 0x7f090012
			public const int layout_preview_rendering = 2131296274;

			// aapt resource value: 0x7f090013
			public const int layout_toolbar_carousel_page = 2131296275;

			// aapt resource value: 0x7f090014
			public const int toolbar_view = 2131296276;

			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Layout() {
			}
		}

		public partial class String {
			// aapt resource value: 0x7f0a0000
			public const int ApplicationName = 2131361792;

			// aapt resource value: 0x7f0a0001
			public const int Hello = 2131361793;

			// aapt resource value: 0x7f0a0002
			public const int click_back_again = 2131361794;

			// aapt resource value: 0x7f0a0003
			public const int common_google_play_services_unknown_issue = 2131361795;

			// aapt resource value: 0x7f0a0004
			public const int fcm_fallback_notification_channel_label = 2131361796;

			// aapt resource value: 0x7f0a0005
			public const int file_permission_missing = 2131361797;

			// aapt resource value: 0x7f0a0006
			public const int library_name = 2131361798;

			// aapt resource value: 0x7f0a0007
			public const int preview_not_available = 2131361799;

			// aapt resource value: 0x7f0a0008
			public const int status_bar_notification_info_overflow = 2131361800;

			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private String() {
			}
		}

		public partial class Style {
			// aapt resource value: 0x7f0b0000
			public const int TextAppearance_Compat_Notification = 2131427328;

			// aapt resource value: 0x7f0b0001
			public const int TextAppearance_Compat_Notification_Info = 2131427329;

			// aapt resource value: 0x7f0b0002
			public const int TextAppearance_Compat_Notification_Info_Media = 2131427330;

			// aapt resource value: 0x7f0b0003
			public const int TextAppearance_Compat_Notification_Line2 = 2131427331;

			// aapt resource value: 0x7f0b0004
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131427332;

			// aapt resource value: 0x7f0b0005
			public const int TextAppearance_Compat_Notification_Media = 2131427333;

			// aapt resource value: 0x7f0b0006
			public const int TextAppearance_Compat_Notification_Time = 2131427334;

			// aapt resource value: 0x7f0b0007
			public const int TextAppearance_Compat_Notification_Time_Media = 2131427335;

			// aapt resource value: 0x7f0b0008
			public const int TextAppearance_Compat_Notification_Title = 2131427336;

			// aapt resource value: 0x7f0b0009
			public const int TextAppearance_Compat_Notification_Title_Media = 2131427337;

			// aapt resource value: 0x7f0b000a
			public const int Widget_Compat_NotificationActionContainer = 2131427338;

			// aapt resource value: 0x7f0b000b
			public const int Widget_Compat_NotificationActionText = 2131427339;

			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}

			private Style() {
			}
		}

		public partial class Styleable {
			public static int[] ColorStateListItem = new int[] {
					16843173, 
					16843551, 
					2130903041};

			// aapt resource value: 0
			public const int ColorStateListItem_android_color = 0;

			// aapt resource value: 1
			public const int ColorStateListItem_android_alpha = 1;

			// aapt resource value: 2
			public const int ColorStateListItem_alpha = 2;

			public static int[] FontFamily = new int[] {
					2130903043, 
					2130903044, 
					2130903045, 
					2130903046, 
					2130903047, 
					2130903048};

			// aapt resource value: 0
			public const int FontFamily_fontProviderAuthority = 0;

			// aapt resource value: 1
			public const int FontFamily_fontProviderCerts = 1;

			// aapt resource value: 2
			public const int FontFamily_fontProviderFetchStrategy = 2;

			// aapt resource value: 3
			public const int FontFamily_fontProviderFetchTimeout = 3;

			// aapt resource value: 4
			public const int FontFamily_fontProviderPackage = 4;

			// aapt resource value: 5
			public const int FontFamily_fontProviderQuery = 5;

			public static int[] FontFamilyFont = new int[] {
					16844082, 
					16844083, 
					16844084, 
					16844085, 
					16844086, 
					2130903042, 
					2130903049, 
					2130903050, 
					2130903051, 
					2130903052};

			// aapt resource value: 0
			public const int FontFamilyFont_android_font = 0;

			// aapt resource value: 1
			public const int FontFamilyFont_android_fontStyle = 1;

			// aapt resource value: 2
			public const int FontFamilyFont_android_fontWeight = 2;

			// aapt resource value: 3
			public const int FontFamilyFont_android_fontVariationSettings = 3;

			// aapt resource value: 4
			public const int FontFamilyFont_android_ttcIndex = 4;

			// aapt resource value: 5
			public const int FontFamilyFont_font = 5;

			// aapt resource value: 6
			public const int FontFamilyFont_fontStyle = 6;

			// aapt resource value: 7
			public const int FontFamilyFont_fontVariationSettings = 7;

			// aapt resource value: 8
			public const int FontFamilyFont_fontWeight = 8;

			// aapt resource value: 9
			public const int FontFamilyFont_ttcIndex = 9;

			public static int[] GradientColor = new int[] {
					16842828, 
					16843165, 
					16843166, 
					16843169, 
					16843170, 
					16843171, 
					16843172, 
					16843275, 
					16844048, 
					16844049, 
					16844050, 
					16844051};

			// aapt resource value: 0
			public const int GradientColor_android_tileMode = 0;

			// aapt resource value: 1
			public const int GradientColor_android_startColor = 1;

			// aapt resource value: 2
			public const int GradientColor_android_endColor = 2;

			// aapt resource value: 3
			public const int GradientColor_android_type = 3;

			// aapt resource value: 4
			public const int GradientColor_android_centerX = 4;

			// aapt resource value: 5
			public const int GradientColor_android_centerY = 5;

			// aapt resource value: 6
			public const int GradientColor_android_gradientRadius = 6;

			// aapt resource value: 7
			public const int GradientColor_android_centerColor = 7;

			// aapt resource value: 8
			public const int GradientColor_android_startX = 8;

			// aapt resource value: 9
			public const int GradientColor_android_startY = 9;

			// aapt resource value: 10
			public const int GradientColor_android_endX = 10;

			// aapt resource value: 11
			public const int GradientColor_android_endY = 11;

			public static int[] GradientColorItem = new int[] {
					16843173, 
					16844052};

			// aapt resource value: 0
			public const int GradientColorItem_android_color = 0;

			// aapt resource value: 1
			public const int GradientColorItem_android_offset = 1;

		}
	}
}
#pragma warning restore 1591
