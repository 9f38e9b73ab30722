/*
 * String constants in braced GUID form, each named for a kind of project or solution item. Some
 * values use lowercase hex digits and others uppercase, so an ordinal comparison against them
 * matches only that exact casing.
 */
namespace Telerik.OpenAccess.Tools.Utilities
{
    /// <summary>
    /// Constants that represent the DTE project kinds
    /// </summary>
    internal class ProjectKinds
    {
        public const string ProjectKindCpp = "{8BC9CEB8-8B4A-11D0-8D11-00A0C91BC942}";
        public const string ProjectKindCSharp = "{FAE04EC0-301F-11D3-BF4B-00C04F79EFBC}";
        public const string ProjectKindVB = "{F184B08F-C81C-45F6-A57F-5ABD9991F28F}";
        public const string ProjectKindWeb = "{E24C65DC-7377-472b-9ABA-BC803B73C61A}";
        public const string ProjectKindJSharp = "{E6FDF86B-F3D1-11D4-8576-0002A516ECE8}";
        public const string ProjectKindSilverlight = "{A1591282-1198-4647-A2B1-27E5FF5F6F3B}";
        public const string WebAppProjectGuid = "{349c5851-65df-11da-9384-00065b846f21}";
        public const string SolutionFolder = "{2150E333-8FDC-42A3-9474-1A3956D46DE8}";
    }
}
