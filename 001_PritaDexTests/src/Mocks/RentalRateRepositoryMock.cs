/*
 * Serves a test-set rental-rate list through the repository's callback method, calling back before
 * returning, so the result is there at once.
 */
namespace PritaDexTests.Mocks
{
    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDex.Repositories;

    /// <summary>
    /// Hands back the preset rental rates at once.
    /// </summary>
    class RentalRateRepositoryMock : RentalRateRepository
    {
        public RentalRateRepositoryMock()
                : base(null)
        { }

        public IEnumerable<RentalRate> RentalRates { get; set; }

        public override void GetAllRentalRates(Action<IEnumerable<RentalRate>> completedAction)
        {
            // The callback gets RentalRates as set, which is null if the test never assigned it.
            completedAction(RentalRates);
        }
    }
}
