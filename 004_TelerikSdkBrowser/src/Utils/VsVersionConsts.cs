/*
 * Each Visual Studio version has two key spellings, without and with a dot, such as "100" and
 * "10.0" for 2010.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public static class VsVersionConsts
    {
        public const string Vs2008Key1 = "90";
        public const string Vs2008Key2 = "9.0";
        public const string Vs2010Key1 = "100";
        public const string Vs2010Key2 = "10.0";
        public const string Vs2012Key1 = "110";
        public const string Vs2012Key2 = "11.0";
    }
}
