// Stand-in for WCF RIA Services' client Entity: property and data-member change notifications,
// validation of each new value, and identity.
namespace System.ServiceModel.DomainServices.Client
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        internal EntitySet EntitySet { get; set; }

        public virtual object GetIdentity()
        {
            return null;
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Only the Edit check is made in this stub; RIA Services also starts change tracking here,
        /// keeping original values and marking the entity modified.
        /// </summary>
        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (this.EntitySet != null && (this.EntitySet.SupportedOperations & EntitySetOperations.Edit) == 0)
            {
                throw new NotSupportedException(this.GetType().Name + " entities cannot be edited.");
            }
        }

        protected void RaiseDataMemberChanged(string propertyName)
        {
            this.RaisePropertyChanged(propertyName);
        }

        protected void ValidateProperty(string propertyName, object value)
        {
            Validator.ValidateProperty(value, new ValidationContext(this, null, null) { MemberName = propertyName });
        }
    }
}
