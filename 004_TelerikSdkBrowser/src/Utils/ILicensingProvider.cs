/*
 * Covers license steps for samples: acquiring one for a SampleCache, finding the file path,
 * reading it as a Stream, checking a path, and providing it to an example.
 */
using System.IO;

namespace Telerik.Sdk.Browser.Utils
{
    public interface ILicensingProvider
    {
        void AcquireLicense(SampleCache sampleCache);
        string GetLicenseFilePath();
        Stream GetLicenseBinary();
        bool CheckLicense(string licenseFilePath);
        void ProvideLicenseForExample(SampleCache sampleCache, string licenseFilePath);
    }
}
