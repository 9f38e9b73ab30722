// Stand-in for the maker's scheduler appointment base: the appointment members 005's
// RentalAppointment builds on, with property change notification. Stands on no WPF type.
namespace Telerik.Windows.Controls.Scheduler
{
    using System;
    using System.ComponentModel;

    public enum Importance
    {
        None,
        Low,
        High
    }

    public interface IAppointment
    {
        IAppointment Copy();

        void CopyFrom(IAppointment other);
    }

    public abstract class AppointmentBase : IAppointment, INotifyPropertyChanged
    {
        private string uniqueId;
        private DateTime start;
        private DateTime end;
        private string subject;
        private bool isAllDayEvent;
        private Importance importance;
        private string recurrenceRule;
        private string timeMarker;
        private TimeZoneInfo timeZone;
        private readonly ResourceCollection resources = new ResourceCollection();

        protected AppointmentBase()
        {
            this.uniqueId = Guid.NewGuid().ToString();
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public string UniqueId
        {
            get { return this.uniqueId; }
            set { this.SetProperty(ref this.uniqueId, value, "UniqueId"); }
        }

        public DateTime Start
        {
            get { return this.start; }
            set { this.SetProperty(ref this.start, value, "Start"); }
        }

        public DateTime End
        {
            get { return this.end; }
            set { this.SetProperty(ref this.end, value, "End"); }
        }

        public string Subject
        {
            get { return this.subject; }
            set { this.SetProperty(ref this.subject, value, "Subject"); }
        }

        public bool IsAllDayEvent
        {
            get { return this.isAllDayEvent; }
            set { this.SetProperty(ref this.isAllDayEvent, value, "IsAllDayEvent"); }
        }

        public Importance Importance
        {
            get { return this.importance; }
            set { this.SetProperty(ref this.importance, value, "Importance"); }
        }

        public string RecurrenceRule
        {
            get { return this.recurrenceRule; }
            set { this.SetProperty(ref this.recurrenceRule, value, "RecurrenceRule"); }
        }

        public string TimeMarker
        {
            get { return this.timeMarker; }
            set { this.SetProperty(ref this.timeMarker, value, "TimeMarker"); }
        }

        public TimeZoneInfo TimeZone
        {
            get { return this.timeZone; }
            set { this.SetProperty(ref this.timeZone, value, "TimeZone"); }
        }

        public ResourceCollection Resources
        {
            get { return this.resources; }
        }

        public abstract IAppointment Copy();

        public virtual void CopyFrom(IAppointment other)
        {
            AppointmentBase source = (AppointmentBase)other;
            this.UniqueId = source.UniqueId;
            this.Start = source.Start;
            this.End = source.End;
            this.Subject = source.Subject;
            this.IsAllDayEvent = source.IsAllDayEvent;
            this.Importance = source.Importance;
            this.RecurrenceRule = source.RecurrenceRule;
            this.TimeMarker = source.TimeMarker;
            this.TimeZone = source.TimeZone;
            this.Resources.Clear();
            foreach (IResource resource in source.Resources)
            {
                this.Resources.Add(resource);
            }
        }

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler propertyChanged = this.PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        private void SetProperty<T>(ref T field, T value, string propertyName)
        {
            if (!Equals(field, value))
            {
                field = value;
                this.OnPropertyChanged(propertyName);
            }
        }
    }
}
