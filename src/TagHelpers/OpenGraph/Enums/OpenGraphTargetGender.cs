/*
 * Open Graph product target gender, adding Unisex beyond Male and Female.
 */
namespace ElviLor.Web.TagHelpers.OpenGraph.Enums;

public enum OpenGraphTargetGender {
    Male,
    Female,
    Unisex
}
