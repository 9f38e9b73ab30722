/*
 * Builds and runs a sample from a SampleCache, and stops all web host instances.
 */
namespace Telerik.Sdk.Browser.Utils
{
    public interface IRunSampleHelper
    {
        void BuildAndRunSample(SampleCache sampleCache);
        void StopAllWebHostInstances();
    }
}
