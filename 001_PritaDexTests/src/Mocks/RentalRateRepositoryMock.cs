namespace PritaDexTests.Mocks
{
    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDex.Repositories;
    using PritaDexService;

    /// <summary>
    /// Hands back the preset rental rates at once.
    /// </summary>
    class RentalRateRepositoryMock : RentalRateRepository
    {
        public RentalRateRepositoryMock()
                : base((PritaDexContext)null)
        { }

        public IEnumerable<RentalRate> RentalRates { get; set; }

        public override void GetAllRentalRates(Action<IEnumerable<RentalRate>> completedAction)
        {
            completedAction(RentalRates);
        }
    }
}
