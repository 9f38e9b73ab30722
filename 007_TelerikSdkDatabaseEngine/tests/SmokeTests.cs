using Microsoft.VisualStudio.TestTools.UnitTesting;
namespace Telerik.Sdk.DatabaseEngine.Tests
{
    [TestClass]
    public class SmokeTests
    {
        [TestMethod]
        public void Works() { Assert.AreEqual("a|b", new DatabaseInstance("a", "b").ToString()); }
    }
}
