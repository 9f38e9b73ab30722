// ModelCacheTest imports the Silverlight browser namespace, which .NET Framework does not have
// and whose types no test uses: declared here so that the import resolves.
namespace System.Windows.Browser
{
}
