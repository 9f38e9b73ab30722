// Stand-in for WCF RIA Services' client application services namespace: the generated context
// imports it but uses none of its types, so it holds one internal marker that makes the
// namespace exist in this assembly.
namespace System.ServiceModel.DomainServices.Client.ApplicationServices
{
    internal static class NamespaceMarker
    {
    }
}
