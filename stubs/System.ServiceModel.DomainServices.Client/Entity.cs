// Stand-in for WCF RIA Services' client Entity: property and data-member change notifications,
// validation of each new value, identity, and the edit tracking that SubmitChanges sends.
namespace System.ServiceModel.DomainServices.Client
{
    using System.ComponentModel;
    using System.ComponentModel.DataAnnotations;
    using System.Runtime.Serialization;

    public enum EntityState
    {
        Detached,
        Unmodified,
        Modified
    }

    [DataContract]
    public abstract class Entity : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        public EntityState EntityState { get; internal set; }

        internal EntitySet EntitySet { get; set; }

        /// <summary>
        /// The values the entity had before its first edit since it was loaded or submitted.
        /// </summary>
        internal Entity Original { get; set; }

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

        protected void RaiseDataMemberChanging(string propertyName)
        {
            if (this.EntitySet != null && (this.EntitySet.SupportedOperations & EntitySetOperations.Edit) == 0)
            {
                throw new NotSupportedException(this.GetType().Name + " entities cannot be edited.");
            }
            if (this.EntityState == EntityState.Unmodified)
            {
                this.Original = (Entity)this.MemberwiseClone();
                this.EntityState = EntityState.Modified;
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

        internal void AcceptChanges()
        {
            this.Original = null;
            this.EntityState = EntityState.Unmodified;
        }
    }
}
