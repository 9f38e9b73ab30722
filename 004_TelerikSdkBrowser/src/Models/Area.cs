/*
 * Pairs an area name with a state string. ImageUrl is recomputed from State by UIHelper on every
 * read, and the one-argument constructor sets State to an empty string.
 */
using Telerik.Sdk.Browser.Utils;

namespace Telerik.Sdk.Browser.Models
{
    public class Area
    {
        public string Name
        {
            get;
            set;
        }

        public string State
        {
            get;
            set;
        }

        public string ImageUrl
        {
            get
            {
                return UIHelper.GetStateImageUrl(this.State);
            }
        }

        public Area(string name)
            : this(name, string.Empty)
        {
        }

        public Area(string name, string state)
        {
            this.Name = name;
            this.State = state;
        }
    }
}
