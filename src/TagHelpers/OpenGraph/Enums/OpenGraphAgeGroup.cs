/*
 * Open Graph age group choices: Adult is 0, Kids is 1.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphAgeGroup {
    Adult,
    Kids
}
