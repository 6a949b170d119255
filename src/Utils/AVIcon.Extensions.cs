/*
 * Turns an icon value into the file name of its PNG asset. A single switch picks a base name for
 * the icon, then a size suffix and an optional tint suffix are appended in that fixed order before
 * the ".png" extension. The method only builds a string, keeps no state and does not check that
 * such a file exists.
 */
using Pelbedor.Components;

namespace Pelbedor.Utils
{
    public static class AVIconExtensions
    {
        /// <summary>
        /// Returns a file name, not a full path. With the defaults, Search gives
        /// "pelbedor_search.png".
        /// </summary>
        public static string Path(this AVIcon icon, AVIconSize size = AVIconSize.Regular, string tint = null)
        {
            // The switch has no default, so an icon with no matching case keeps this empty stem,
            // and with the defaults the result is just ".png".
            string name = "";
			switch (icon)
			{
				// Each case only sets the stem; the suffixes below are applied the same way for
				// every icon.
				case AVIcon.Building:
					name = "pelbedor_building";
					break;
				case AVIcon.Bullseye:
					name = "pelbedor_bullseye";
					break;
                case AVIcon.ArrowsCorners:
                    name = "pelbedor_arrows_corners";
                    break;
                case AVIcon.Inbox:
					name = "pelbedor_inbox";
					break;
				case AVIcon.Calendar:
					name = "pelbedor_calendar";
					break;
				case AVIcon.PeopleArrows:
					name = "pelbedor_people_arrows";
					break;
				// Stems are literal resource names and need not echo the member name: PeopleRemove
				// gives "pelbedor_person_remove". Renaming an enum member or an asset file means
				// editing the matching string here.
				case AVIcon.PeopleRemove:
					name = "pelbedor_person_remove";
					break;
				case AVIcon.RightLeftArrows:
					name = "pelbedor_right_left_arrow";
					break;
				case AVIcon.LayerGroup:
					name = "pelbedor_layergroup";
					break;
				case AVIcon.Contract:
					name = "pelbedor_contract";
					break;
				case AVIcon.MoneyBill:
					name = "pelbedor_money_bill";
					break;
				case AVIcon.Binoculars:
					name = "pelbedor_binoculars";
					break;
				case AVIcon.UserTie:
					name = "pelbedor_user_tie";
					break;
				case AVIcon.UserInjured:
					name = "pelbedor_user_injured";
					break;
				// ChevronUpDown maps to the short stem "pelbedor_updown"; with the Small size it
				// becomes "pelbedor_updown_sm.png".
				case AVIcon.ChevronUpDown:
					name = "pelbedor_updown";
					break;
				case AVIcon.UserClock:
					name = "pelbedor_user_clock";
					break;
				case AVIcon.UserGroup:
					name = "pelbedor_user_group";
					break;
				case AVIcon.Check:
					name = "pelbedor_check";
					break;
				case AVIcon.Sitemap:
					name = "pelbedor_sitemap";
					break;
				case AVIcon.ChartLineUp:
					name = "pelbedor_chart_line_up";
					break;
				case AVIcon.Shirt:
					name = "pelbedor_shirt";
					break;
				case AVIcon.ArrowsRotate:
					name = "pelbedor_arrows_rotate";
					break;
				case AVIcon.ArrowTrendDown:
					name = "pelbedor_arrow_trend_down";
					break;
				case AVIcon.ArrowTrendUp:
					name = "pelbedor_arrow_trend_up";
					break;
				case AVIcon.ArrowTrendStable:
					name = "pelbedor_arrow_trend_stable";
					break;
				case AVIcon.Awards:
					name = "pelbedor_awards";
					break;
				case AVIcon.Ban:
					name = "pelbedor_ban";
					break;
				case AVIcon.Bars:
					name = "pelbedor_bars";
					break;
				case AVIcon.Baseball:
					name = "pelbedor_baseball";
					break;
				case AVIcon.Basketball:
					name = "pelbedor_basketball";
					break;
				case AVIcon.Bell:
					name = "pelbedor_bell";
					break;
				case AVIcon.Book:
					name = "pelbedor_book";
					break;
				case AVIcon.Bookmark:
					name = "pelbedor_bookmark";
					break;
				case AVIcon.BookmarkFilled:
					name = "pelbedor_bookmark_filled";
					break;
				case AVIcon.ChartSimple:
					name = "pelbedor_chart_simple";
					break;
				case AVIcon.ChevronDown:
					name = "pelbedor_chevron_down";
					break;
				case AVIcon.ChevronUp:
					name = "pelbedor_chevron_up";
					break;
				case AVIcon.ChevronRight:
					name = "pelbedor_chevron_right";
					break;
				case AVIcon.ChevronLeft:
					name = "pelbedor_chevron_left";
					break;
				case AVIcon.Clock:
					name = "pelbedor_clock";
					break;
				case AVIcon.Clover:
					name = "pelbedor_clover";
					break;
				case AVIcon.DollarSign:
					name = "pelbedor_dollar_sign";
					break;
				// DoubleArrowRight uses the plural stem "pelbedor_double_arrows_right", so the
				// asset must carry that exact name.
				case AVIcon.DoubleArrowRight:
					name = "pelbedor_double_arrows_right";
					break;
				case AVIcon.Download:
					name = "pelbedor_download";
					break;
				case AVIcon.EarthAmerica:
					name = "pelbedor_earth_america";
					break;
				case AVIcon.EllipsisVertical:
					name = "pelbedor_ellipsis_vertical";
					break;
				case AVIcon.Exclamation:
					name = "pelbedor_exclamation";
					break;
				case AVIcon.CircleExclamation:
					name = "pelbedor_circle_exclamation";
					break;
				case AVIcon.Exit:
					name = "pelbedor_exit";
					break;
				case AVIcon.Filter:
					name = "pelbedor_filter";
					break;
				case AVIcon.FloppyDisk:
					name = "pelbedor_floppy_disk";
					break;
				case AVIcon.Football:
					name = "pelbedor_football";
					break;
				case AVIcon.Gear:
					name = "pelbedor_gear";
					break;
				case AVIcon.Graduation:
					name = "pelbedor_graduation";
					break;
				case AVIcon.Info:
					name = "pelbedor_info";
					break;
				case AVIcon.Keyboard:
					name = "pelbedor_keyboard";
					break;
				case AVIcon.ListNumber:
					name = "pelbedor_list_number";
					break;
				case AVIcon.Lock:
					name = "pelbedor_lock";
					break;
				case AVIcon.MailOpen:
					name = "pelbedor_mail_open";
					break;
				case AVIcon.Medal:
					name = "pelbedor_medal";
					break;
				case AVIcon.Newspaper:
					name = "pelbedor_newspaper";
					break;
				case AVIcon.Plus:
					name = "pelbedor_plus";
					break;
				case AVIcon.Minus:
					name = "pelbedor_minus";
					break;
				case AVIcon.Puck:
					name = "pelbedor_puck";
					break;
				case AVIcon.RankingStar:
					name = "pelbedor_ranking_star";
					break;
				case AVIcon.Search:
					name = "pelbedor_search";
					break;
				case AVIcon.Sliders:
					name = "pelbedor_sliders";
					break;
				case AVIcon.Star:
					name = "pelbedor_star";
					break;
				case AVIcon.StarFilled:
					name = "pelbedor_star_filled";
					break;
				case AVIcon.Trophy:
					name = "pelbedor_trophy";
					break;
				case AVIcon.Umbrella:
					name = "pelbedor_umbrella";
					break;
				case AVIcon.UserPen:
					name = "pelbedor_user_pen";
					break;
				case AVIcon.XMark:
					name = "pelbedor_x_mark";
					break;
				// The three step icons differ only by the spelled-out number at the end of the
				// stem.
				case AVIcon.StepsOne:
					name = "pelbedor_steps_one";
					break;
				case AVIcon.StepsTwo:
					name = "pelbedor_steps_two";
					break;
				case AVIcon.StepsThree:
					name = "pelbedor_steps_three";
					break;
				case AVIcon.Dove:
					name = "pelbedor_dove";
					break;
                case AVIcon.Bug:
                    name = "pelbedor_bug";
                    break;
                // FaceStar maps to the plural "pelbedor_face_stars", while the other face icons
                // keep the member's own word.
                case AVIcon.FaceStar:
                    name = "pelbedor_face_stars";
                    break;
                case AVIcon.FaceHappy:
                    name = "pelbedor_face_happy";
                    break;
                case AVIcon.FaceMeh:
                    name = "pelbedor_face_meh";
                    break;
                case AVIcon.FaceSad:
                    name = "pelbedor_face_sad";
                    break;
                case AVIcon.FaceAngry:
                    name = "pelbedor_face_angry";
                    break;
                case AVIcon.Trash:
                    name = "pelbedor_trash";
                    break;
                case AVIcon.ChartDiagram:
                    name = "pelbedor_chart_diagram";
                    break;
                // ChartPie likewise uses a plural stem, "pelbedor_charts_pie".
                case AVIcon.ChartPie:
                    name = "pelbedor_charts_pie";
                    break;
                case AVIcon.Suitcase:
                    name = "pelbedor_suitcase";
                    break;
                case AVIcon.MagicWand:
                    name = "pelbedor_magic_wand";
                    break;
				// The ball-field stems run their words together without underscores, so
				// BallFieldOneTwo gives "pelbedor_ballfieldonetwo", unlike most other stems.
				case AVIcon.BallFieldOne:
					name = "pelbedor_ballfieldone";
					break;
				case AVIcon.BallFieldTwo:
					name = "pelbedor_ballfieldtwo";
					break;
				case AVIcon.BallFieldThree:
					name = "pelbedor_ballfieldthree";
					break;
				case AVIcon.BallFieldOneTwo:
					name = "pelbedor_ballfieldonetwo";
					break;
				case AVIcon.BallFieldOneThree:
					name = "pelbedor_ballfieldonethree";
					break;
				case AVIcon.BallFieldTwoThree:
					name = "pelbedor_ballfieldtwothree";
					break;
				case AVIcon.BallField:
					name = "pelbedor_ballfield";
					break;
				case AVIcon.BallFieldOneTwoThree:
					name = "pelbedor_ballfieldtonewothree";
					break;
				case AVIcon.Play:
					name = "pelbedor_play";
					break;
				case AVIcon.Pause:
					name = "pelbedor_pause";
					break;
				case AVIcon.Forward:
					name = "pelbedor_forward";
					break;
				// Members written with an underscore map to ordinary snake-case stems: Arrow_Left
				// gives "pelbedor_arrow_left".
				case AVIcon.Arrow_Left:
					name = "pelbedor_arrow_left";
					break;
				case AVIcon.Arrow_Right:
					name = "pelbedor_arrow_right";
					break;
			}
			// Only Small adds a suffix. Regular and any other size value leave the stem as it is,
			// and the size suffix always comes before the tint.
			if (size == AVIconSize.Small) name += "_sm";
			// A null tint adds nothing. Any other tint string is appended as given after an
			// underscore, with no case change or check.
			if (tint is not null) name += $"_{tint}";
			// Example: Bell, Small, tint "white" gives "pelbedor_bell_sm_white.png".
			name += ".png";
			return name;
		}
    }
}
