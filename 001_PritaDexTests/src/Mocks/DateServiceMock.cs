namespace PritaDexTests.Mocks
{
    using System;
    using PritaDex.DomainServices;

    /// <summary>
    /// A clock that tells the time the test sets.
    /// </summary>
    class DateServiceMock : IDateService
    {
        public DateTime Now { get; set; }

        public DateTime Today { get; set; }
    }
}
