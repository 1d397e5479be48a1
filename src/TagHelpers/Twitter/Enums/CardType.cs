/*
 * Twitter card types, from App at 0 to SummaryLargeImage at 3.
 */
namespace ElviLor.Web.TagHelpers.Twitter.Enums;

public enum CardType {
    App,
    Player,
    Summary,
    SummaryLargeImage
}
