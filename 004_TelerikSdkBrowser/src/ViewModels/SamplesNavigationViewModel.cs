/*
 * Keeps the list of samples shown for navigation and filters it by area, language and complexity,
 * where the string "All" means no filter. Once MEF has set SamplesProvider, OnImportsSatisfied
 * copies the provider's samples into availableSamples in sorted order, groups them by area name
 * and builds Areas with "All" first. Each change to SelectedArea, SelectedLanguage or
 * SelectedComplexity reruns RefreshSamples. RefreshSamples refills Samples from availableSamples
 * and selects the first match. The filter getters turn null into "All", so RefreshSamples can
 * compare against that literal without null checks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Linq;
using Telerik.Sdk.Browser.Contracts;
using Telerik.Sdk.Browser.Models;
using Telerik.Sdk.Browser.Utils;
using Telerik.Sdk.Browser.Utils.Comparers;

namespace Telerik.Sdk.Browser.ViewModels
{
    [Export]
    public class SamplesNavigationViewModel : ViewModelBase<ISamplesNavigationView>, IPartImportsSatisfiedNotification
    {
        /// <summary>
        /// Compared case-insensitively with Sample.State in GenerateAreasList to tag an area; "new"
        /// outranks "updated".
        /// </summary>
        public const string NewState = "new";
        public const string UpdatedState = "updated";
        private Area selectedArea = null;
        /// <summary>
        /// Full sorted sample set that RefreshSamples filters; it stays empty until
        /// OnImportsSatisfied runs, so a refresh before then yields no samples.
        /// </summary>
        private ObservableCollection<Sample> availableSamples;
        private ObservableCollection<Area> areas;
        /// <summary>
        /// RefreshSamples clears and refills this collection instead of replacing it, so bindings
        /// to it keep the same instance.
        /// </summary>
        private ObservableCollection<Sample> samples;
        /// <summary>
        /// Null here stands for "All"; the getter of SelectedLanguage stores "All" on first read,
        /// and the same holds for selectedComplexity.
        /// </summary>
        private string selectedLanguage = null;
        private string selectedComplexity = null;
        private Sample selectedSample = null;

        [ImportingConstructor]
        public SamplesNavigationViewModel(ISamplesNavigationView view) : base(view)
        {
            this.availableSamples = new ObservableCollection<Sample>();
            Initialize();
        }

        /// <summary>
        /// Set by MEF after construction, so it is still null inside the constructor;
        /// GetSamplesForeachArea throws if it is unset.
        /// </summary>
        [Import]
        public ISamplesProvider SamplesProvider
        {
            get;
            set;
        }

        private void Initialize()
        {
            this.Languages = new List<string>();
            // "All" must match the literal that RefreshSamples tests to skip the language filter.
            this.Languages.Add("All");
            this.Languages.Add("C#");
            this.Languages.Add("VB");

            this.Complexities = new List<string>();
            this.Complexities.Add("All");
            // Every entry except "All" is later passed to int.Parse, so each must be an integer
            // string.
            this.Complexities.Add("100");
            this.Complexities.Add("200");
            this.Complexities.Add("300");
            this.Complexities.Add("400");
        }

        public Area SelectedArea
        {
            get
            {
                if (this.selectedArea == null)
                {
                    // Setting SelectedArea to null resets the filter, because the next read
                    // creates a fresh "All" area.
                    this.selectedArea = new Area("All");
                }
                return this.selectedArea;
            }
            set
            {
                this.selectedArea = value;
                // Refreshes before notifying, so listeners of SelectedArea already see the new
                // Samples; the language and complexity setters notify first and refresh after.
                this.RefreshSamples();
                this.OnPropertyChanged("SelectedArea");
            }
        }

        /// <summary>
        /// Builds the query step by step and adds one Where per criterion that isn't "All". For
        /// example, area "Grid", language "C#" and complexity "200" keep only samples whose Areas
        /// contain "Grid", whose Language is "C#" and whose Complexity is 200.
        /// </summary>
        private void RefreshSamples()
        {
            IQueryable<Sample> samplesQuery = this.availableSamples.AsQueryable();

            if (!this.SelectedArea.Name.Equals("All"))
            {
                samplesQuery = samplesQuery.Where(
                    x => x.Areas.Contains(this.SelectedArea.Name));
            }

            if (!this.SelectedLanguage.Equals("All"))
            {
                samplesQuery = samplesQuery.Where(
                    x => x.Language == this.SelectedLanguage);
            }

            if (!this.SelectedComplexity.Equals("All"))
            {
                samplesQuery = samplesQuery.Where(
                    x => x.Complexity == int.Parse(this.SelectedComplexity));
            }

            // The query is deferred; ToList evaluates it once before Samples is changed.
            List<Sample> samplesToShow = samplesQuery.ToList();

            this.Samples.Clear();
            if (samplesToShow.Count > 0)
            {
                foreach (Sample sample in samplesToShow)
                {
                    this.Samples.Add(sample);
                }
            }
            // Selects the first match, or null when nothing matches; this raises the
            // SelectedSample notification that SamplesViewModel forwards to the details view.
            this.SelectedSample = this.Samples.FirstOrDefault();
        }

        /// <summary>
        /// Created on first read; the setter raises a notification only when the reference changes,
        /// while GenerateAreasList changes the contents in place.
        /// </summary>
        public ObservableCollection<Area> Areas
        {
            get
            {
                if (areas == null)
                {
                    this.areas = new ObservableCollection<Area>();
                }

                return areas;
            }
            set
            {
                if (areas != value)
                {
                    this.areas = value;
                    this.OnPropertyChanged("Areas");
                }
            }
        }

        public ObservableCollection<Sample> Samples
        {
            get
            {
                if (samples == null)
                {
                    this.samples = new ObservableCollection<Sample>();
                }

                return this.samples;
            }
            set
            {
                this.samples = value;
                this.OnPropertyChanged("Samples");
            }
        }

        /// <summary>
        /// Filled once in Initialize with the options the view offers for SelectedLanguage.
        /// </summary>
        public List<string> Languages
        {
            get;
            set;
        }

        /// <summary>
        /// Any value other than "All" is compared with Sample.Language using ordinal string
        /// equality.
        /// </summary>
        public string SelectedLanguage
        {
            get
            {
                if (this.selectedLanguage == null)
                {
                    this.selectedLanguage = "All";
                }

                return this.selectedLanguage;
            }
            set
            {
                this.selectedLanguage = value;
                this.OnPropertyChanged("SelectedLanguage");
                this.RefreshSamples();
            }
        }

        public List<string> Complexities
        {
            get;
            set;
        }

        /// <summary>
        /// Any value other than "All" is parsed and compared with Sample.Complexity.
        /// </summary>
        public string SelectedComplexity
        {
            get
            {
                if (this.selectedComplexity == null)
                {
                    this.selectedComplexity = "All";
                }

                return this.selectedComplexity;
            }
            set
            {
                this.selectedComplexity = value;
                this.OnPropertyChanged("SelectedComplexity");
                this.RefreshSamples();
            }
        }

        /// <summary>
        /// The setter raises PropertyChanged even when the value is unchanged, so every refresh
        /// notifies listeners, including one that keeps the same sample.
        /// </summary>
        public Sample SelectedSample
        {
            get
            {
                return this.selectedSample;
            }
            set
            {
                if (this.selectedSample != value)
                {
                    this.selectedSample = value;
                }

                this.OnPropertyChanged("SelectedSample");
            }
        }

        /// <summary>
        /// MEF calls this after SamplesProvider is set. availableSamples must be filled before
        /// RefreshSamples runs, or the first refresh shows nothing.
        /// </summary>
        public void OnImportsSatisfied()
        {
            // Orders by state through SamplesStateComparer, then by complexity from high to low
            // within the same state rank. For example, two samples with equal state rank and
            // complexities 100 and 400 come out as 400, then 100.
            this.availableSamples = new ObservableCollection<Sample>(this.SamplesProvider.Samples.OrderBy(s => s.State, new SamplesStateComparer()).ThenByDescending(s => s.Complexity));
            SortedDictionary<string, List<Sample>> areasWithSamples = this.GetSamplesForeachArea();

            this.GenerateAreasList(areasWithSamples);
            this.RefreshSamples();
        }

        /// <summary>
        /// Maps each area name to the samples listing it, with keys in sorted order. A sample with
        /// three areas lands in three lists and a sample with none lands in none. The lists follow
        /// the provider's order, not the sorted order of availableSamples.
        /// </summary>
        internal SortedDictionary<string, List<Sample>> GetSamplesForeachArea()
        {
            if (this.SamplesProvider == null)
            {
                throw new InvalidOperationException("Unable to retrieve samples. The samples provider is not initialized.");
            }

            SortedDictionary<string, List<Sample>> areasWithSamples = new SortedDictionary<string, List<Sample>>();
            List<Sample> samples = this.SamplesProvider.Samples;
            foreach (Sample sample in samples)
            {
                foreach (string areaKey in sample.Areas)
                {
                    if (!areasWithSamples.ContainsKey(areaKey))
                    {
                        areasWithSamples[areaKey] = new List<Sample>();
                    }

                    areasWithSamples[areaKey].Add(sample);
                }
            }

            return areasWithSamples;
        }

        /// <summary>
        /// Tags each area with "new" if any of its samples is new, otherwise with "updated" if any
        /// is updated, otherwise with no state. For example, an area holding one new and one
        /// updated sample is tagged "new".
        /// </summary>
        internal void GenerateAreasList(SortedDictionary<string, List<Sample>> areasWithSamples)
        {
            if (areasWithSamples == null)
            {
                throw new ArgumentNullException("areasWithSamples");
            }

            // Refills the existing collection, "All" first and then the dictionary keys in their
            // sorted order.
            this.Areas.Clear();
            this.Areas.Add(new Area("All"));

            bool containsNew, containsUpdated;
            foreach (string areaKey in areasWithSamples.Keys)
            {
                containsNew = areasWithSamples[areaKey].Any(s => string.Equals(s.State, NewState, StringComparison.OrdinalIgnoreCase));
                if (containsNew)
                {
                    Areas.Add(new Area(areaKey, NewState));
                }
                else
                {
                    containsUpdated = areasWithSamples[areaKey].Any(s => string.Equals(s.State, UpdatedState, StringComparison.OrdinalIgnoreCase));
                    if (containsUpdated)
                    {
                        Areas.Add(new Area(areaKey, UpdatedState));
                    }
                    else
                    {
                        Areas.Add(new Area(areaKey));
                    }
                }
            }
        }

    }
}
