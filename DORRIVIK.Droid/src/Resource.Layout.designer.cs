#pragma warning disable 1591

namespace DORRIVIK.Droid
{
	/// <summary>
	///  Resource mapping to EDKM.Droid
	/// </summary>
	public partial class Resource
	{
		
		public partial class Layout
		{
			
			public const int abc_action_bar_title_item = 2131427512;
			
			public const int abc_action_bar_up_container = 2131427513;
			
			public const int abc_action_menu_item_layout = 2131427514;
			
			public const int abc_action_menu_layout = 2131427515;
			
			public const int abc_action_mode_bar = 2131427516;
			
			public const int abc_action_mode_close_item_material = 2131427517;
			
			public const int abc_activity_chooser_view = 2131427518;
			
			public const int abc_activity_chooser_view_list_item = 2131427519;
			
			public const int abc_alert_dialog_button_bar_material = 2131427520;
			
			public const int abc_alert_dialog_material = 2131427521;
			
			public const int abc_alert_dialog_title_material = 2131427522;
			
			public const int abc_cascading_menu_item_layout = 2131427523;
			
			public const int abc_dialog_title_material = 2131427524;
			
			public const int abc_expanded_menu_layout = 2131427525;
			
			public const int abc_list_menu_item_checkbox = 2131427526;
			
			public const int abc_list_menu_item_icon = 2131427527;
			
			public const int abc_list_menu_item_layout = 2131427528;
			
			public const int abc_list_menu_item_radio = 2131427529;
			
			public const int abc_popup_menu_header_item_layout = 2131427530;
			
			public const int abc_popup_menu_item_layout = 2131427531;
			
			public const int abc_screen_content_include = 2131427532;
			
			public const int abc_screen_simple = 2131427533;
			
			public const int abc_screen_simple_overlay_action_mode = 2131427534;
			
			public const int abc_screen_toolbar = 2131427535;
			
			public const int abc_search_dropdown_item_icons_2line = 2131427536;
			
			public const int abc_search_view = 2131427537;
			
			public const int abc_select_dialog_material = 2131427538;
			
			public const int abc_tooltip = 2131427539;
			
			public const int AboutLayout = 2131427540;
			
			public const int AbsetzenDialogLayout = 2131427541;
			
			public const int AccountEditLayout = 2131427542;
			
			public const int AccountItemLayout = 2131427543;
			
			public const int AccountSelectLayout = 2131427544;
			
			public const int ActionsItemLayout = 2131427545;
			
			public const int ActionsPopupLayout = 2131427546;
			
			public const int AnfallsLeidenEditBerichtAnLayout = 2131427547;
			
			public const int AnfallsLeidenEditGeneralLayout = 2131427548;
			
			public const int AnfallsLeidenEditLayout = 2131427549;
			
			public const int AnfallsLeidenEditOptionsLayout = 2131427550;
			
			public const int AnfallsLeidenItemLayout = 2131427551;
			
			public const int AnfallsLeidenLayout = 2131427552;
			
			public const int annotationlayout = 2131427553;
			
			public const int ArztBefundEditGeneralLayout = 2131427554;
			
			public const int ArztBefundEditLayout = 2131427555;
			
			public const int ArztBefundEditOptionsLayout = 2131427556;
			
			public const int ArztBefundItemLayout = 2131427557;
			
			public const int ArztBefundLayout = 2131427558;
			
			public const int AusscheidungEditGeneralLayout = 2131427559;
			
			public const int AusscheidungEditLayout = 2131427560;
			
			public const int AusscheidungEditOptionsLayout = 2131427561;
			
			public const int AusscheidungItemLayout = 2131427562;
			
			public const int AusscheidungLayout = 2131427563;
			
			public const int BewohnerBrowseDialogLayout = 2131427564;
			
			public const int BewohnerLayout = 2131427565;
			
			public const int BewohnerlistFilterSettingsDialogLayout = 2131427566;
			
			public const int BewohnerListItemLayout = 2131427567;
			
			public const int BewohnerListLayout = 2131427568;
			
			public const int BewohnerMenuGroupItemExpandedLayout = 2131427569;
			
			public const int BewohnerMenuGroupItemLayout = 2131427570;
			
			public const int BewohnerMenuItemExpandedLayout = 2131427571;
			
			public const int BewohnerMenuItemLayout = 2131427572;
			
			public const int BewohnerStatusBigTextItemLayout = 2131427573;
			
			public const int BezugsPersonEditEnhancedLayout = 2131427574;
			
			public const int BezugsPersonEditGeneralLayout = 2131427575;
			
			public const int BezugsPersonEditLayout = 2131427576;
			
			public const int BezugsPersonItemLayout = 2131427577;
			
			public const int BezugsPersonLayout = 2131427578;
			
			public const int BlankLayout = 2131427579;
			
			public const int bookmarkListRow = 2131427580;
			
			public const int bookmarkToolbar = 2131427581;
			
			public const int bottomhomelayout = 2131427582;
			
			public const int BrowseBestellungDetailLayout = 2131427583;
			
			public const int browser_actions_context_menu_page = 2131427584;
			
			public const int browser_actions_context_menu_row = 2131427585;
			
			public const int BwFachpersonEditLayout = 2131427586;
			
			public const int BwFachpersonItemLayout = 2131427587;
			
			public const int BwFachpersonLayout = 2131427588;
			
			public const int CBLookUpItemLayout = 2131427589;
			
			public const int chart_layout = 2131427590;
			
			public const int chart_legend = 2131427591;
			
			public const int chart_legend_item = 2131427592;
			
			public const int colorpickerlayout = 2131427593;
			
			public const int colors_layout = 2131427594;
			
			public const int colorwidthselectorlayout = 2131427595;
			
			public const int ComburTestEditGeneralLayout = 2131427596;
			
			public const int ComburTestEditLayout = 2131427597;
			
			public const int ComburTestEditOptionsLayout = 2131427598;
			
			public const int ComburTestItemLayout = 2131427599;
			
			public const int ComburTestLayout = 2131427600;
			
			public const int custom_dialog = 2131427601;
			
			public const int DataSyncItemLayout = 2131427602;
			
			public const int DataSyncLayout = 2131427603;
			
			public const int DatePopupLayout = 2131427604;
			
			public const int DateTimePopupLayout = 2131427605;
			
			public const int design_bottom_navigation_item = 2131427606;
			
			public const int design_bottom_sheet_dialog = 2131427607;
			
			public const int design_layout_snackbar = 2131427608;
			
			public const int design_layout_snackbar_include = 2131427609;
			
			public const int design_layout_tab_icon = 2131427610;
			
			public const int design_layout_tab_text = 2131427611;
			
			public const int design_menu_item_action_area = 2131427612;
			
			public const int design_navigation_item = 2131427613;
			
			public const int design_navigation_item_header = 2131427614;
			
			public const int design_navigation_item_separator = 2131427615;
			
			public const int design_navigation_item_subheader = 2131427616;
			
			public const int design_navigation_menu = 2131427617;
			
			public const int design_navigation_menu_item = 2131427618;
			
			public const int design_text_input_end_icon = 2131427619;
			
			public const int design_text_input_start_icon = 2131427620;
			
			public const int dialogListViewRow = 2131427621;
			
			public const int DownloadDataBewohnerItemLayout = 2131427622;
			
			public const int DownloadDataLayout = 2131427623;
			
			public const int DownloadedReportLayout = 2131427624;
			
			public const int editannotationlayout = 2131427625;
			
			public const int ExtDokumentEditGeneralLayout = 2131427626;
			
			public const int ExtDokumentEditLayout = 2131427627;
			
			public const int ExtDokumentItemLayout = 2131427628;
			
			public const int ExtDokumentLayout = 2131427629;
			
			public const int formfieldButtonLayout = 2131427630;
			
			public const int FoundDBItemLayout = 2131427631;
			
			public const int FragenAntwortDialogLayout = 2131427632;
			
			public const int FragenAntwortenFilterSettingsDialogLayout = 2131427633;
			
			public const int FragenAntwortenItemLayout = 2131427634;
			
			public const int FragenAntwortenLayout = 2131427635;
			
			public const int FragenEditGeneralLayout = 2131427636;
			
			public const int FragenEditLayout = 2131427637;
			
			public const int FragenEditOptionsLayout = 2131427638;
			
			public const int FragenItemLayout = 2131427639;
			
			public const int FragenLayout = 2131427640;
			
			public const int FreiheitMassnahmeDetailDialogLayout = 2131427641;
			
			public const int FreiheitMassnahmeDetailItemLayout = 2131427642;
			
			public const int FreiheitMassnahmeDetailLayout = 2131427643;
			
			public const int FreiheitMassnahmeEditEnhancedLayout = 2131427644;
			
			public const int FreiheitMassnahmeEditGeneralLayout = 2131427645;
			
			public const int FreiheitMassnahmeEditLayout = 2131427646;
			
			public const int FreiheitMassnahmeEditOptionsLayout = 2131427647;
			
			public const int FreiheitMassnahmeItemLayout = 2131427648;
			
			public const int FreiheitMassnahmeLayout = 2131427649;
			
			public const int GespracheEditGeneralLayout = 2131427650;
			
			public const int GespracheEditLayout = 2131427651;
			
			public const int GespracheEditOptionsLayout = 2131427652;
			
			public const int GespracheItemLayout = 2131427653;
			
			public const int GespracheLayout = 2131427654;
			
			public const int headertoolbar_layout = 2131427655;
			
			public const int ImageCropLayout = 2131427656;
			
			public const int imageeditor_layout = 2131427657;
			
			public const int InjektionEditGeneralLayout = 2131427658;
			
			public const int InjektionEditLayout = 2131427659;
			
			public const int InjektionEditPlanningLayout = 2131427660;
			
			public const int InjektionItemLayout = 2131427661;
			
			public const int InjektionLayout = 2131427662;
			
			public const int InjektionOverViewLayout = 2131427663;
			
			public const int ItemBrowseDialogLayout = 2131427664;
			
			public const int ItemBrowseItemDialogLayout = 2131427665;
			
			public const int listViewRow = 2131427666;
			
			public const int LockLayout = 2131427667;
			
			public const int LoginUserItemLayout = 2131427668;
			
			public const int LoschBemerkungDialogLayout = 2131427669;
			
			public const int MainLayout = 2131427670;
			
			public const int MandantItemLayout = 2131427671;
			
			public const int MandantSelectLayout = 2131427672;
			
			public const int MatErfEditGeneralLayout = 2131427673;
			
			public const int MatErfEditLayout = 2131427674;
			
			public const int MatErfEditOptionsLayout = 2131427675;
			
			public const int MatErfItemLayout = 2131427676;
			
			public const int MatErfLayout = 2131427677;
			
			public const int MedikamentBrowseDialogLayout = 2131427678;
			
			public const int MedikationEditGeneralLayout = 2131427679;
			
			public const int MedikationEditLayout = 2131427680;
			
			public const int MedikationEditOptionsLayout = 2131427681;
			
			public const int MedikationEditPlanningLayout = 2131427682;
			
			public const int MedikationGridBedarfItemLayout = 2131427683;
			
			public const int MedikationGridCustomItemLayout = 2131427684;
			
			public const int MedikationGridIntervallItemLayout = 2131427685;
			
			public const int MedikationGridZeitTabItemLayout = 2131427686;
			
			public const int MedikationItemLayout = 2131427687;
			
			public const int MedikationLayout = 2131427688;
			
			public const int MedikationOverViewLayout = 2131427689;
			
			public const int MenuItemExpandedLayout = 2131427690;
			
			public const int MenuItemLayout = 2131427691;
			
			public const int moreoptionslayout = 2131427692;
			
			public const int mtrl_alert_dialog = 2131427693;
			
			public const int mtrl_alert_dialog_actions = 2131427694;
			
			public const int mtrl_alert_dialog_title = 2131427695;
			
			public const int mtrl_alert_select_dialog_item = 2131427696;
			
			public const int mtrl_alert_select_dialog_multichoice = 2131427697;
			
			public const int mtrl_alert_select_dialog_singlechoice = 2131427698;
			
			public const int mtrl_calendar_day = 2131427699;
			
			public const int mtrl_calendar_day_of_week = 2131427700;
			
			public const int mtrl_calendar_days_of_week = 2131427701;
			
			public const int mtrl_calendar_horizontal = 2131427702;
			
			public const int mtrl_calendar_month = 2131427703;
			
			public const int mtrl_calendar_month_labeled = 2131427704;
			
			public const int mtrl_calendar_month_navigation = 2131427705;
			
			public const int mtrl_calendar_months = 2131427706;
			
			public const int mtrl_calendar_vertical = 2131427707;
			
			public const int mtrl_calendar_year = 2131427708;
			
			public const int mtrl_layout_snackbar = 2131427709;
			
			public const int mtrl_layout_snackbar_include = 2131427710;
			
			public const int mtrl_picker_actions = 2131427711;
			
			public const int mtrl_picker_dialog = 2131427712;
			
			public const int mtrl_picker_fullscreen = 2131427713;
			
			public const int mtrl_picker_header_dialog = 2131427714;
			
			public const int mtrl_picker_header_fullscreen = 2131427715;
			
			public const int mtrl_picker_header_selection_text = 2131427716;
			
			public const int mtrl_picker_header_title_text = 2131427717;
			
			public const int mtrl_picker_header_toggle = 2131427718;
			
			public const int mtrl_picker_text_input_date = 2131427719;
			
			public const int mtrl_picker_text_input_date_range = 2131427720;
			
			public const int MultipleItemSelectionDialogLayout = 2131427721;
			
			public const int MultipleItemSelectionItemDialogLayout = 2131427722;
			
			public const int notification_action = 2131427723;
			
			public const int notification_action_tombstone = 2131427724;
			
			public const int notification_template_custom_big = 2131427725;
			
			public const int notification_template_icon_group = 2131427726;
			
			public const int notification_template_part_chronometer = 2131427727;
			
			public const int notification_template_part_time = 2131427728;
			
			public const int NumericValueDialogLayout = 2131427729;
			
			public const int opacitylayout = 2131427730;
			
			public const int opacityslider = 2131427731;
			
			public const int PasswordAlertDialog = 2131427732;
			
			public const int path_layout = 2131427733;
			
			public const int PersonalienLayout = 2131427734;
			
			public const int PflegeauftragItemLayout = 2131427735;
			
			public const int PflegeauftragLayout = 2131427736;
			
			public const int PflegeberichtEditLayout = 2131427737;
			
			public const int PflegeberichtItemLayout = 2131427738;
			
			public const int PflegeberichtLayout = 2131427739;
			
			public const int PflegeleistungItemLayout = 2131427740;
			
			public const int PflegeleistungLayout = 2131427741;
			
			public const int PflegenachweisCreateGeneralLayout = 2131427742;
			
			public const int PflegenachweisCreateLayout = 2131427743;
			
			public const int PflegenachweisCreateOptionsLayout = 2131427744;
			
			public const int PflegenachweisEditGeneralLayout = 2131427745;
			
			public const int PflegenachweisEditLayout = 2131427746;
			
			public const int PflegenachweisEditOptionsLayout = 2131427747;
			
			public const int PflegenachweisGridHeaderItemLayout = 2131427748;
			
			public const int PflegenachweisGridItemLayout = 2131427749;
			
			public const int PflegenachweisLayout = 2131427750;
			
			public const int PlaningCustomEditLayout = 2131427751;
			
			public const int PlaningCustomEntryDialogLayout = 2131427752;
			
			public const int PlaningCustomItemEditLayout = 2131427753;
			
			public const int PlaningCustomItemLayout = 2131427754;
			
			public const int PlaningIntervalEditLayout = 2131427755;
			
			public const int PlaningOnDemandEditLayout = 2131427756;
			
			public const int PlaningZeitTabelleEditLayout = 2131427757;
			
			public const int PlaningZeitTabelleItemEditLayout = 2131427758;
			
			public const int PlaningZeitTabelleItemLayout = 2131427759;
			
			public const int PNPlaningBrowseDialog = 2131427760;
			
			public const int range_navigator_layout = 2131427761;
			
			public const int ReiterTypBrowsePopupView = 2131427762;
			
			public const int SchmerzprotEditEnhancedLayout = 2131427763;
			
			public const int SchmerzprotEditGeneralLayout = 2131427764;
			
			public const int SchmerzprotEditLayout = 2131427765;
			
			public const int SchmerzprotEditOptionsLayout = 2131427766;
			
			public const int SchmerzprotEditWundMapLayout = 2131427767;
			
			public const int SchmerzprotItemLayout = 2131427768;
			
			public const int SchmerzprotLayout = 2131427769;
			
			public const int SchmerzprotOverViewItemLayout = 2131427770;
			
			public const int SchmerzprotOverViewLayout = 2131427771;
			
			public const int ScrollViewer = 2131427772;
			
			public const int SearchItemBrowseDialogLayout = 2131427773;
			
			public const int searchtoolbar = 2131427774;
			
			public const int select_dialog_item_material = 2131427775;
			
			public const int select_dialog_multichoice_material = 2131427776;
			
			public const int select_dialog_singlechoice_material = 2131427777;
			
			public const int SettingsDialogLayout = 2131427778;
			
			public const int shape_colors_layout = 2131427779;
			
			public const int shapeannotationlayout = 2131427780;
			
			public const int shapes_layout = 2131427781;
			
			public const int signaturepadlayout = 2131427782;
			
			public const int SimpleTextItemLayout = 2131427783;
			
			public const int slider = 2131427784;
			
			public const int SozBetreuEditGeneralLayout = 2131427785;
			
			public const int SozBetreuEditLayout = 2131427786;
			
			public const int SozBetreuEditOptionsLayout = 2131427787;
			
			public const int SozBetreuItemLayout = 2131427788;
			
			public const int SozBetreuLayout = 2131427789;
			
			public const int SozDienstEditGeneralLayout = 2131427790;
			
			public const int SozDienstEditLayout = 2131427791;
			
			public const int SozDienstEditOptionsLayout = 2131427792;
			
			public const int SozDienstItemLayout = 2131427793;
			
			public const int SozDienstLayout = 2131427794;
			
			public const int SplashLayout = 2131427795;
			
			public const int SturzProtokollEditArztLayout = 2131427796;
			
			public const int SturzProtokollEditEnhancedLayout = 2131427797;
			
			public const int SturzProtokollEditGeneralLayout = 2131427798;
			
			public const int SturzProtokollEditLayout = 2131427799;
			
			public const int SturzProtokollEditOptionsLayout = 2131427800;
			
			public const int SturzProtokollItemLayout = 2131427801;
			
			public const int SturzProtokollLayout = 2131427802;
			
			public const int support_simple_spinner_dropdown_item = 2131427803;
			
			public const int TerminEditGeneralLayout = 2131427804;
			
			public const int TerminEditLayout = 2131427805;
			
			public const int TerminEditOptionsLayout = 2131427806;
			
			public const int TerminItemLayout = 2131427807;
			
			public const int TerminLayout = 2131427808;
			
			public const int TerminOverViewItemLayout = 2131427809;
			
			public const int TerminOverViewItemMDLayout = 2131427810;
			
			public const int TerminOverViewLayout = 2131427811;
			
			public const int TerminWiederholungDialogLayout = 2131427812;
			
			public const int test_action_chip = 2131427813;
			
			public const int test_design_checkbox = 2131427814;
			
			public const int test_reflow_chipgroup = 2131427815;
			
			public const int test_toolbar = 2131427816;
			
			public const int test_toolbar_custom_background = 2131427817;
			
			public const int test_toolbar_elevation = 2131427818;
			
			public const int test_toolbar_surface = 2131427819;
			
			public const int text_layout = 2131427820;
			
			public const int text_view_with_line_height_from_appearance = 2131427821;
			
			public const int text_view_with_line_height_from_layout = 2131427822;
			
			public const int text_view_with_line_height_from_style = 2131427823;
			
			public const int text_view_with_theme_line_height = 2131427824;
			
			public const int text_view_without_line_height = 2131427825;
			
			public const int TextBrowseDialogLayout = 2131427826;
			
			public const int textmarkuplayout = 2131427827;
			
			public const int TextPopupLayout = 2131427828;
			
			public const int thicklines = 2131427829;
			
			public const int thickness_layout = 2131427830;
			
			public const int toolbar_layout = 2131427831;
			
			public const int toptoolbar = 2131427832;
			
			public const int transforms_layout = 2131427833;
			
			public const int undoredosave = 2131427834;
			
			public const int UserBrowseDialogLayout = 2131427835;
			
			public const int UserProfileLayout = 2131427836;
			
			public const int VerfugungEditGeneralLayout = 2131427837;
			
			public const int VerfugungEditLayout = 2131427838;
			
			public const int VerfugungItemLayout = 2131427839;
			
			public const int VerfugungLayout = 2131427840;
			
			public const int VerordnungEditGeneralLayout = 2131427841;
			
			public const int VerordnungEditLayout = 2131427842;
			
			public const int VerordnungEditOptionsLayout = 2131427843;
			
			public const int VerordnungEditPlanningLayout = 2131427844;
			
			public const int VerordnungItemLayout = 2131427845;
			
			public const int VerordnungLayout = 2131427846;
			
			public const int VerordnungOverViewLayout = 2131427847;
			
			public const int ViewFooterLayout = 2131427848;
			
			public const int ViewHeaderLayout = 2131427849;
			
			public const int viewmodeoptionslayout = 2131427850;
			
			public const int VitalwerteEditGeneralLayout = 2131427851;
			
			public const int VitalwerteEditLayout = 2131427852;
			
			public const int VitalwerteEditOptionsLayout = 2131427853;
			
			public const int VitalwerteItemLayout = 2131427854;
			
			public const int VitalwerteLayout = 2131427855;
			
			public const int VitalwerteOverviewGridtemLayout = 2131427856;
			
			public const int VitalwerteOverViewLayout = 2131427857;
			
			public const int VorzeitigAbsetzenDialogLayout = 2131427858;
			
			public const int WebQueueDialogLayout = 2131427859;
			
			public const int WebQueueItemLayout = 2131427860;
			
			public const int WebQueueItemUndoDialogLayout = 2131427861;
			
			public const int WebQueueItemUndoItemLayout = 2131427862;
			
			public const int WunddokuEditEnhancedLayout = 2131427863;
			
			public const int WunddokuEditGeneralLayout = 2131427864;
			
			public const int WunddokuEditLayout = 2131427865;
			
			public const int WunddokuEditOptionsLayout = 2131427866;
			
			public const int WunddokuEditPhotosLayout = 2131427867;
			
			public const int WunddokuEditWundMapLayout = 2131427868;
			
			public const int WunddokuItemLayout = 2131427869;
			
			public const int WunddokuLayout = 2131427870;
			
			public const int WunddokuOverViewItemLayout = 2131427871;
			
			public const int WunddokuOverViewLayout = 2131427872;
			
			public const int WunddokuPhotoItemLayout = 2131427873;
			
			public const int ZusatzblattEditGeneralLayout = 2131427874;
			
			public const int ZusatzblattEditLayout = 2131427875;
			
			public const int ZusatzblattEditOptionsLayout = 2131427876;
			
			public const int ZusatzblattItemLayout = 2131427877;
			
			public const int ZusatzblattLayout = 2131427878;
			
			public const int zxingscanneractivitylayout = 2131427879;
			
			public const int zxingscannerfragmentlayout = 2131427880;
			
			public const int _0Activity = 2131427328;
			
			public const int _AboutAboutLayout_Phone = 2131427329;
			
			public const int _AboutErrorLogLayout_Phone = 2131427330;
			
			public const int _AboutLayout_Phone = 2131427331;
			
			public const int _AbsetzenDialogLayout_Phone = 2131427332;
			
			public const int _AccountEditLayout_Phone = 2131427333;
			
			public const int _AccountSelectLayout_Phone = 2131427334;
			
			public const int _ActionsItemLayout_Phone = 2131427335;
			
			public const int _ActionsPopupLayout_Phone = 2131427336;
			
			public const int _AnfallsLeidenEditBerichtAnLayout_Phone = 2131427337;
			
			public const int _AnfallsLeidenEditGeneralLayout_Phone = 2131427338;
			
			public const int _AnfallsLeidenEditLayout_Phone = 2131427339;
			
			public const int _AnfallsLeidenItemLayout_Phone = 2131427340;
			
			public const int _AnfallsLeidenLayout_Phone = 2131427341;
			
			public const int _ArztBefundEditGeneralLayout_Phone = 2131427342;
			
			public const int _ArztBefundEditLayout_Phone = 2131427343;
			
			public const int _ArztBefundItemLayout_Phone = 2131427344;
			
			public const int _ArztBefundLayout_Phone = 2131427345;
			
			public const int _AusscheidungEditGeneralLayout_Phone = 2131427346;
			
			public const int _AusscheidungEditLayout_Phone = 2131427347;
			
			public const int _AusscheidungItemLayout_Phone = 2131427348;
			
			public const int _AusscheidungLayout_Phone = 2131427349;
			
			public const int _BewohnerBrowseDialogLayout_Phone = 2131427350;
			
			public const int _BewohnerLayout_Phone = 2131427351;
			
			public const int _BewohnerlistFilterSettingsDialogLayout_Phone = 2131427352;
			
			public const int _BewohnerListItemLayout_Phone = 2131427353;
			
			public const int _BewohnerListLayout_Phone = 2131427354;
			
			public const int _BezugsPersonEditEnhancedLayout_Phone = 2131427355;
			
			public const int _BezugsPersonEditGeneralLayout_Phone = 2131427356;
			
			public const int _BezugsPersonEditLayout_Phone = 2131427357;
			
			public const int _BezugsPersonItemLayout_Phone = 2131427358;
			
			public const int _BezugsPersonLayout_Phone = 2131427359;
			
			public const int _BrowseBestellungDetailLayout_Phone = 2131427360;
			
			public const int _BwFachpersonEditLayout_Phone = 2131427361;
			
			public const int _BwFachpersonItemLayout_Phone = 2131427362;
			
			public const int _BwFachpersonLayout_Phone = 2131427363;
			
			public const int _ComburTestEditGeneralLayout_Phone = 2131427364;
			
			public const int _ComburTestEditLayout_Phone = 2131427365;
			
			public const int _ComburTestItemLayout_Phone = 2131427366;
			
			public const int _ComburTestLayout_Phone = 2131427367;
			
			public const int _DataSyncItemLayout_Phone = 2131427368;
			
			public const int _DataSyncLayout_Phone = 2131427369;
			
			public const int _DownloadedReportLayout_Phone = 2131427370;
			
			public const int _EditOptionsLayout_Phone = 2131427371;
			
			public const int _ExtDokumentEditGeneralLayout_Phone = 2131427372;
			
			public const int _ExtDokumentEditLayout_Phone = 2131427373;
			
			public const int _ExtDokumentItemLayout_Phone = 2131427374;
			
			public const int _ExtDokumentLayout_Phone = 2131427375;
			
			public const int _FragenAntwortDialogLayout_Phone = 2131427376;
			
			public const int _FragenAntwortenFilterSettingsDialogLayout_Phone = 2131427377;
			
			public const int _FragenAntwortenItemLayout_Phone = 2131427378;
			
			public const int _FragenAntwortenLayout_Phone = 2131427379;
			
			public const int _FragenEditGeneralLayout_Phone = 2131427380;
			
			public const int _FragenEditLayout_Phone = 2131427381;
			
			public const int _FragenItemLayout_Phone = 2131427382;
			
			public const int _FragenLayout_Phone = 2131427383;
			
			public const int _FreiheitMassnahmeDetailDialogLayout_Phone = 2131427384;
			
			public const int _FreiheitMassnahmeDetailItemLayout_Phone = 2131427385;
			
			public const int _FreiheitMassnahmeEditEnhancedLayout_Phone = 2131427386;
			
			public const int _FreiheitMassnahmeEditGeneralLayout_Phone = 2131427387;
			
			public const int _FreiheitMassnahmeEditLayout_Phone = 2131427388;
			
			public const int _FreiheitMassnahmeItemLayout_Phone = 2131427389;
			
			public const int _FreiheitMassnahmeLayout_Phone = 2131427390;
			
			public const int _GespracheEditGeneralLayout_Phone = 2131427391;
			
			public const int _GespracheEditLayout_Phone = 2131427392;
			
			public const int _GespracheItemLayout_Phone = 2131427393;
			
			public const int _GespracheLayout_Phone = 2131427394;
			
			public const int _ImageCropLayout_Phone = 2131427395;
			
			public const int _InjektionEditGeneralLayout_Phone = 2131427396;
			
			public const int _InjektionEditLayout_Phone = 2131427397;
			
			public const int _InjektionEditPlanningLayout_Phone = 2131427398;
			
			public const int _InjektionLayout_Phone = 2131427399;
			
			public const int _InjektionOverViewLayout_Phone = 2131427400;
			
			public const int _ItemBrowseDialogLayout_Phone = 2131427401;
			
			public const int _LoschBemerkungDialogLayout_Phone = 2131427402;
			
			public const int _MainLayout_Phone = 2131427403;
			
			public const int _MandantSelectLayout_Phone = 2131427404;
			
			public const int _MatErfEditGeneralLayout_Phone = 2131427405;
			
			public const int _MatErfEditLayout_Phone = 2131427406;
			
			public const int _MatErfItemLayout_Phone = 2131427407;
			
			public const int _MatErfLayout_Phone = 2131427408;
			
			public const int _MedikamentBrowseDialogLayout_Phone = 2131427409;
			
			public const int _MedikationEditGeneralLayout_Phone = 2131427410;
			
			public const int _MedikationEditLayout_Phone = 2131427411;
			
			public const int _MedikationEditOptionsLayout_Phone = 2131427412;
			
			public const int _MedikationEditPlanningLayout_Phone = 2131427413;
			
			public const int _MedikationGridBedarfItemLayout_Phone = 2131427414;
			
			public const int _MedikationGridCustomItemLayout_Phone = 2131427415;
			
			public const int _MedikationGridIntervallItemLayout_Phone = 2131427416;
			
			public const int _MedikationGridtemLayout_Phone = 2131427417;
			
			public const int _MedikationGridZeitTabItemLayout_Phone = 2131427418;
			
			public const int _MedikationLayout_Phone = 2131427419;
			
			public const int _MedikationOverViewLayout_Phone = 2131427420;
			
			public const int _MultipleItemSelectionDialogLayout_Phone = 2131427421;
			
			public const int _MultipleItemSelectionItemDialogLayout_Phone = 2131427422;
			
			public const int _NumericValueDialogLayout_Phone = 2131427423;
			
			public const int _PersonalienLayout_Phone = 2131427424;
			
			public const int _PflegeberichtEditLayout_Phone = 2131427425;
			
			public const int _PflegeberichtItemLayout_Phone = 2131427426;
			
			public const int _PflegeberichtLayout_Phone = 2131427427;
			
			public const int _PflegeleistungLayout_Phone = 2131427428;
			
			public const int _PflegeleistungOverViewLayout_Phone = 2131427429;
			
			public const int _PflegenachweisCreateGeneralLayout_Phone = 2131427430;
			
			public const int _PflegenachweisCreateLayout_Phone = 2131427431;
			
			public const int _PflegenachweisEditGeneralLayout_Phone = 2131427432;
			
			public const int _PflegenachweisEditLayout_Phone = 2131427433;
			
			public const int _PflegenachweisItemLayout_Phone = 2131427434;
			
			public const int _PflegenachweisLayout_Phone = 2131427435;
			
			public const int _PlaningCustomEditLayout_Phone = 2131427436;
			
			public const int _PlaningCustomEntryDialogLayout_Phone = 2131427437;
			
			public const int _PlaningCustomItemEditLayout_Phone = 2131427438;
			
			public const int _PlaningIntervalEditLayout_Phone = 2131427439;
			
			public const int _PlaningOnDemandEditLayout_Phone = 2131427440;
			
			public const int _PlaningZeitTabelleEditLayout_Phone = 2131427441;
			
			public const int _PlaningZeitTabelleItemEditLayout_Phone = 2131427442;
			
			public const int _PlaningZeitTabelleItemLayout_Phone = 2131427443;
			
			public const int _PNPlaningBrowseDialog_Phone = 2131427444;
			
			public const int _ReiterTypBrowsePopupView_Phone = 2131427445;
			
			public const int _SchmerzprotEditEnhancedLayout_Phone = 2131427446;
			
			public const int _SchmerzprotEditGeneralLayout_Phone = 2131427447;
			
			public const int _SchmerzprotEditLayout_Phone = 2131427448;
			
			public const int _SchmerzprotEditWundMapLayout_Phone = 2131427449;
			
			public const int _SchmerzprotItemLayout_Phone = 2131427450;
			
			public const int _SchmerzprotLayout_Phone = 2131427451;
			
			public const int _SchmerzprotOverViewLayout_Phone = 2131427452;
			
			public const int _SearchItemBrowseDialogLayout_Phone = 2131427453;
			
			public const int _SimpleTextItemLayout_Phone = 2131427454;
			
			public const int _SozBetreuEditGeneralLayout_Phone = 2131427455;
			
			public const int _SozBetreuEditLayout_Phone = 2131427456;
			
			public const int _SozBetreuItemLayout_Phone = 2131427457;
			
			public const int _SozBetreuLayout_Phone = 2131427458;
			
			public const int _SozDienstEditGeneralLayout_Phone = 2131427459;
			
			public const int _SozDienstEditLayout_Phone = 2131427460;
			
			public const int _SozDienstItemLayout_Phone = 2131427461;
			
			public const int _SozDienstLayout_Phone = 2131427462;
			
			public const int _SturzProtokollEditArztLayout_Phone = 2131427463;
			
			public const int _SturzProtokollEditEnhancedLayout_Phone = 2131427464;
			
			public const int _SturzProtokollEditGeneralLayout_Phone = 2131427465;
			
			public const int _SturzProtokollEditLayout_Phone = 2131427466;
			
			public const int _SturzProtokollItemLayout_Phone = 2131427467;
			
			public const int _SturzProtokollLayout_Phone = 2131427468;
			
			public const int _TerminEditGeneralLayout_Phone = 2131427469;
			
			public const int _TerminEditLayout_Phone = 2131427470;
			
			public const int _TerminLayout_Phone = 2131427471;
			
			public const int _TerminOverViewLayout_Phone = 2131427472;
			
			public const int _TerminWiederholungDialogLayout_Phone = 2131427473;
			
			public const int _TextBrowseDialogLayout_Phone = 2131427474;
			
			public const int _TextPopupLayout_Phone = 2131427475;
			
			public const int _UserBrowseDialogLayout_Phone = 2131427476;
			
			public const int _UserProfileLayout_Phone = 2131427477;
			
			public const int _VerfugungDokumenteLayout_Phone = 2131427478;
			
			public const int _VerfugungEditLayout_Phone = 2131427479;
			
			public const int _VerfugungItemLayout_Phone = 2131427480;
			
			public const int _VerfugungLayout_Phone = 2131427481;
			
			public const int _VerfugungVerfugungLayout_Phone = 2131427482;
			
			public const int _VerordnungEditGeneralLayout_Phone = 2131427483;
			
			public const int _VerordnungEditLayout_Phone = 2131427484;
			
			public const int _VerordnungEditPlanningLayout_Phone = 2131427485;
			
			public const int _VerordnungLayout_Phone = 2131427486;
			
			public const int _VerordnungOverViewLayout_Phone = 2131427487;
			
			public const int _ViewFooterLayout_Phone = 2131427488;
			
			public const int _ViewHeaderLayout_Phone = 2131427489;
			
			public const int _VitalwerteEditGeneralLayout_Phone = 2131427490;
			
			public const int _VitalwerteEditLayout_Phone = 2131427491;
			
			public const int _VitalwerteItemLayout_Phone = 2131427492;
			
			public const int _VitalwerteLayout_Phone = 2131427493;
			
			public const int _VorzeitigAbsetzenDialogLayout_Phone = 2131427494;
			
			public const int _WebQueueDialogLayout_Phone = 2131427495;
			
			public const int _WebQueueItemLayout_Phone = 2131427496;
			
			public const int _WebQueueItemUndoDialogLayout_Phone = 2131427497;
			
			public const int _WebQueueItemUndoItemLayout_Phone = 2131427498;
			
			public const int _WunddokuEditEnhancedLayout_Phone = 2131427499;
			
			public const int _WunddokuEditGeneralLayout_Phone = 2131427500;
			
			public const int _WunddokuEditLayout_Phone = 2131427501;
			
			public const int _WunddokuEditPhotosLayout_Phone = 2131427502;
			
			public const int _WunddokuEditWundMapLayout_Phone = 2131427503;
			
			public const int _WunddokuItemLayout_Phone = 2131427504;
			
			public const int _WunddokuLayout_Phone = 2131427505;
			
			public const int _WunddokuOverViewLayout_Phone = 2131427506;
			
			public const int _WunddokuPhotoItemLayout_Phone = 2131427507;
			
			public const int _ZusatzblattEditGeneralLayout_Phone = 2131427508;
			
			public const int _ZusatzblattEditLayout_Phone = 2131427509;
			
			public const int _ZusatzblattItemLayout_Phone = 2131427510;
			
			public const int _ZusatzblattLayout_Phone = 2131427511;
		}
	}
}

#pragma warning restore 1591
