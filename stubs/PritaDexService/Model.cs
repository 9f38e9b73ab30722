// Stand-in for the PritaDex domain service's entities: they go to the client under the data
// contract names of 005's generated entities (MelvaBex); a car's rental orders stay on the server,
// where the filters read them.
[assembly: System.Runtime.Serialization.ContractNamespace("http://schemas.datacontract.org/2004/07/MelvaBex", ClrNamespace = "PritaDexService.Model")]

namespace PritaDexService.Model
{
    using System;
    using System.Collections.Generic;
    using System.Runtime.Serialization;

    public class Car
    {
        public int CarID { get; set; }

        public int? CategoryID { get; set; }

        public string Make { get; set; }

        public string Model { get; set; }

        public string ImageFileName { get; set; }

        [IgnoreDataMember]
        public List<RentalOrder> RentalOrders { get; set; }
    }

    public class RentalOrder
    {
        public DateTime RentStartDate { get; set; }

        public DateTime RentEndDate { get; set; }
    }

    public class Category
    {
        public int CategoryID { get; set; }

        public string CategoryName { get; set; }

        public string ImageFileName { get; set; }
    }

    public class RentalRate
    {
        public int RentalRateID { get; set; }

        public int? CategoryID { get; set; }

        public decimal? Daily { get; set; }

        public decimal? Weekly { get; set; }

        public decimal? Monthly { get; set; }
    }
}
