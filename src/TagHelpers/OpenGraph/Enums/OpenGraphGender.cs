/*
 * Open Graph profile gender values: Male is 0, Female is 1.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphGender {
    Male,
    Female
}
