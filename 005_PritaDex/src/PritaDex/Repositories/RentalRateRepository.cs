namespace PritaDex.Repositories {

    using System;
    using System.Collections.Generic;
    using MelvaBex;
    using PritaDexService;

    ///<summary>
    /// The rental rate repository.
    ///</summary>
    public class RentalRateRepository: RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        public RentalRateRepository(PritaDexContext context)
            : base(context) {
        }

        ///<summary>
        /// Gets all rental rates.
        ///</summary>
        public virtual void GetAllRentalRates(Action<IEnumerable<RentalRate>> completedAction) {
            this.Load(this.Context.GetRentalRatesQuery(), completedAction);
        }
    }
}
