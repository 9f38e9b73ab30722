/*
 * Attaches the entries of a RIA Services change set to an OpenAccess context, pairing each client
 * entity with a store entity, checking optimistic concurrency, copying client values and applying
 * inserts and deletes. ConfirmStoreEntities gives each entry a StoreEntity, found by key or newly
 * created; the later phases read it through that entry. Failures do not throw out of these phases:
 * they are recorded as validation errors on the entry, the phase goes on with the remaining
 * entries, and it returns false. A per-entry record holds a swapped flag that the copy and lookup
 * code consults to tell the client instance from the store instance after Entity and StoreEntity
 * have been exchanged.
 */
namespace Telerik.OpenAccess.Ria
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel.DataAnnotations;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.ServiceModel.DomainServices.Server;
    using Telerik.OpenAccess.Metadata;
    using Telerik.OpenAccess.SPI.dataobjects;

    /// <summary>
    /// Implements IEqualityComparer&lt;object&gt; with reference identity so that the instance can
    /// serve as the comparer of its own per-entry dictionary.
    /// </summary>
    internal sealed class AttachChanges : IEqualityComparer<object>
    {
        /// <summary>There is no such object accessible by the current database context.</summary>
        internal const int Error_ObjectNotAccessible = 1001;
        /// <summary>There is a conflicting object.</summary>
        internal const int Error_ObjectVersionMismatch = 1002;
        /// <summary>The entity could not be added.</summary>
        internal const int Error_ObjectNotAdded = 1003;
        /// <summary>The entity could not be deleted.</summary>
        internal const int Error_ObjectNotDeleted = 1004;
        /// <summary>The entity could not be created.</summary>
        internal const int Error_ObjectNotCreated = 1005;
        /// <summary>Could not read a property value.</summary>
        internal const int Error_MemberRead = 1010;
        /// <summary>Could not write a property value.</summary>
        internal const int Error_MemberWrite = 1011;
        /// <summary>Could not compare the original and new value.</summary>
        internal const int Error_MemberCompare = 1012;

        /// <summary>
        /// The single member name that Concurrency_VerifyVersion reports as conflicting when the
        /// client and store versions differ.
        /// </summary>
        internal const string VersionField = "OpenAccess Version";

        private readonly OpenAccessContext _context;
        private readonly ChangeSet _changeSet;
        /// <summary>
        /// One record per registered entry, keyed by reference identity, holding the swapped flag
        /// that tells which of Entity and StoreEntity is the client instance.
        /// </summary>
        private readonly Dictionary<ChangeSetEntry, PerObjectInfo> _objectInfo;
        /// <summary>
        /// Called by CheckConcurrencyControl with the entry and its conflicting member names before
        /// ConflictMembers is set on the entry.
        /// </summary>
        private readonly Func<ChangeSetEntry, System.Collections.Generic.IEnumerable<string>, bool> _conflict;
        private readonly Func<ChangeSetEntry, Exception, bool> _inaccessible;
        private readonly DomainServiceDescription _description;

        /// <summary>
        /// Create a new instance, taking care of updating keys etc.
        /// </summary>
        /// <param name="changeSet">ChangeSet to help attach.</param>
        /// <param name="context">OpenAccess database context.</param>
        /// <param name="fswap">function to swap object - client object after. Client object [1st parameter] will also be updated to final (stored) state</param>
        /// <param name="conflict">Callback function on concurrency conflict.</param>
        /// <param name="inaccessible">Callback function on inaccessible object referred to.</param>
        /// <param name="description">Description of the domain service.</param>
        internal AttachChanges(ChangeSet changeSet, OpenAccessContext context, Action<object, ChangeSetEntry> fswap, Func<ChangeSetEntry, System.Collections.Generic.IEnumerable<string>, bool> conflict, Func<ChangeSetEntry, Exception, bool> inaccessible, DomainServiceDescription description)
        {
            this._changeSet = changeSet;
            this._context = context;
            this._conflict = conflict;
            this._inaccessible = inaccessible;
            this._description = description;

            // Passing this as the comparer makes keys compare by reference, so any Equals or
            // GetHashCode override on ChangeSetEntry plays no part in lookups.
            this._objectInfo = new Dictionary<ChangeSetEntry, PerObjectInfo>(changeSet.ChangeSetEntries.Count, this);

            // Only None, Insert, Update and Delete entries get a record and an association;
            // FindInfo throws for entries with any other operation.
            foreach (ChangeSetEntry e in changeSet.ChangeSetEntries)
            {
                switch (e.Operation)
                {
                    case DomainOperation.None:
                    case DomainOperation.Insert:
                    case DomainOperation.Update:
                    case DomainOperation.Delete:
                        this._objectInfo[e] = new PerObjectInfo(e);
                        // Links the client entity to this entry in the change set and registers
                        // fswap as the transform for them.
                        changeSet.Associate(e.Entity, e, fswap);
                        break;
                    default:
                        //can silently be ignored
                        break;
                }
            }
        }

        /// <summary>
        /// Ensures a StoreEntity for each entry: None, Update and Delete entries are looked up by
        /// key in the context, and Insert entries get a new instance. Failures are reported on
        /// their own entry and the loop continues, so a single call collects errors for every
        /// entry.
        /// </summary>
        internal bool ConfirmStoreEntities()
        {
            bool allFine = true;

            foreach (ChangeSetEntry entry in this._changeSet.ChangeSetEntries)
            {
                switch (entry.Operation)
                {
                    case DomainOperation.None: // N
                        // A None entry without an Entity is skipped and does not count as a
                        // failure.
                        if (entry.Entity != null && this.FindInContextOrReportUnresolvable(entry) == false)
                        {
                            // Means, we must determine if there IS no entity to be attached (e.g. because the query returned no result)
                            // AND if the entity to be attached was provided by the client (thru the domain service). Only in this case it may be ok
                            allFine = false;
                        }

                        break;
                    case DomainOperation.Insert: // I
                        // CreateNewOrReportError keeps a StoreEntity that is already set, so
                        // calling this phase again creates no second instance.
                        if (this.CreateNewOrReportError(entry) == false)
                        {
                            allFine = false;
                        }

                        break;
                    case DomainOperation.Update: // U
                    case DomainOperation.Delete: // D
                        // Update and Delete both need the existing stored object; a failed lookup
                        // is recorded with the delete-conflict flag set for Delete entries.
                        if (this.FindInContextOrReportUnresolvable(entry) == false)
                        {
                            allFine = false;
                        }

                        break;
                    default:
                        break;
                }
            }

            return allFine;
        }

        /// <summary>
        /// Checks Update entries only, and skips those whose persistent type has strategy None. A
        /// conflict is passed to the callback, stored on the entry and makes the result false. An
        /// entry whose lookup fails is reported by FindInContextOrReportUnresolvable but does not
        /// change the result here.
        /// </summary>
        internal bool CheckConcurrencyControl()
        {
            // can only continue if all objects are accessible
            bool allFine = true;

            foreach (ChangeSetEntry entry in this._changeSet.ChangeSetEntries)
            {
                switch (entry.Operation)
                {
                    case DomainOperation.Update:
                        if (this.HasNoneConcurrencyMode(entry) == false)
                        {
                            if (this.FindInContextOrReportUnresolvable(entry))
                            {
                                // Verify returns null when there is no conflict and otherwise
                                // returns the names of the conflicting members.
                                var conflictMembers = this.Verify(entry);
                                if (conflictMembers != null)
                                {
                                    this._conflict(entry, conflictMembers);
                                    entry.ConflictMembers = conflictMembers;
                                    allFine = false;
                                }
                            }
                        }

                        break;
                    default:
                        break;
                }
            }

            return allFine;
        }

        /// <summary>
        /// Inserts copy every public property, and updates copy only the properties whose client
        /// value differs from OriginalEntity. Each pass continues after a failed entry.
        /// </summary>
        internal bool CopyChanges()
        {
            bool allFine = true;

            // first insert and update, to figure out associations
            foreach (ChangeSetEntry entry in _changeSet.ChangeSetEntries)
            {
                if (entry.Operation == DomainOperation.Insert)
                {
                    if (this.CopyAllValues(entry) == false)
                    {
                        allFine = false;
                    }
                }
            }

            // Update entries are handled in a second pass, after every Insert entry has been
            // filled.
            foreach (ChangeSetEntry entry in _changeSet.ChangeSetEntries)
            {
                if (entry.Operation == DomainOperation.Update)
                {
                    if (this.CopyChangedValues(entry) == false)
                    {
                        allFine = false;
                    }
                }
            }

            return allFine;
        }

        /// <summary>
        /// Walks the per-entry records, not the change-set list, and adds Insert targets to or
        /// deletes Delete targets from the context. An exception from the context is recorded with
        /// Error_ObjectNotAdded or Error_ObjectNotDeleted and the loop goes on.
        /// </summary>
        internal bool PerformAddRemove()
        {
            bool allFine = true;
            object target;

            foreach (PerObjectInfo info in this._objectInfo.Values)
            {
                // When the record is swapped, the store instance sits in Entity, so the flag
                // chooses it in either state.
                target = info.swapped ? info.entry.Entity : info.entry.StoreEntity;
                switch (info.entry.Operation)
                {
                    case DomainOperation.Insert:
                        try
                        {
                            this._context.Add(target);
                        }
                        catch (Exception ex)
                        {
                            allFine = false;
                            this.Report(info.entry, ex.Message, Error_ObjectNotAdded, ex.StackTrace, null, false);
                        }

                        break;
                    case DomainOperation.Delete:
                        try
                        {
                            this._context.Delete(target);
                        }
                        catch (Exception ex)
                        {
                            allFine = false;
                            this.Report(info.entry, ex.Message, Error_ObjectNotDeleted, ex.StackTrace, null, false);
                        }

                        break;
                    default:
                        break;
                }
            }

            return allFine;
        }

        /// <summary>
        /// Exchanges Entity and StoreEntity on the entry and toggles the flag, so two calls restore
        /// the original layout. CopyValue, FindChanges and FindConnected read the flag to keep
        /// using the right instance.
        /// </summary>
        private void Swap(PerObjectInfo info)
        {
            object entity = info.entry.Entity;
            info.entry.Entity = info.entry.StoreEntity;
            info.entry.StoreEntity = entity;
            info.swapped = !info.swapped;
        }

        /// <summary>
        /// With final false this toggles the swap. With final true it first restores the unswapped
        /// layout, where Entity is the client instance, and then replaces that client entity with
        /// the store entity in the change set.
        /// </summary>
        internal void SwapEntity(ChangeSetEntry entry, bool final)
        {
            PerObjectInfo po = this.FindInfo(entry);
            if (final)
            {
                if (po.swapped)
                {
                    this.Swap(po);
                }

                // otherwise Item onto Result in DomainService.Submit does not find it, as it was swapped
                // essentially reestablish the association
                this._changeSet.Replace(po.entry.Entity, po.entry.StoreEntity);
            }
            else
            {
                this.Swap(po);
            }
        }

        /// <summary>
        /// Toggles every registered record once; entries that were not registered in the
        /// constructor are untouched.
        /// </summary>
        internal void SwapAllEntities()
        {
            foreach (PerObjectInfo e in this._objectInfo.Values)
            {
                this.Swap(e);
            }
        }

        /// <summary>
        /// Searches from the last entry to the first and matches by reference against either the
        /// client or the store instance. When the object is in several entries, the latest one
        /// wins. Returns null when nothing matches and throws on a null argument.
        /// </summary>
        internal ChangeSetEntry FindChangeSetEntry(object clientOrStore)
        {
            if (clientOrStore == null)
            {
                throw new System.ArgumentNullException("clientOrStore");
            }

            ReadOnlyCollection<ChangeSetEntry> es = this._changeSet.ChangeSetEntries;
            // if called from DomainService.Submit and the result object was created in the query, own entry signals most recent version
            for (int i = es.Count - 1; i >= 0; i--)
            {
                ChangeSetEntry e = es[i];
                if (object.ReferenceEquals(e.Entity, clientOrStore) || object.ReferenceEquals(e.StoreEntity, clientOrStore))
                {
                    return e;
                }
            }

            return null;
        }

        /// <summary>
        /// Copies every property from GetPersistentProperties; a failed property is reported by
        /// CopyValue and the others are still copied.
        /// </summary>
        private bool CopyAllValues(ChangeSetEntry entry)
        {
            bool allFine = true;
            PerObjectInfo po = this.FindInfo(entry);
            foreach (PropertyInfo pi in this.GetPersistentProperties(entry))
            {
                if (!this.CopyValue(po, pi))
                {
                    allFine = false;
                }
            }

            return allFine;
        }

        /// <summary>
        /// FindChanges with forCC false yields the properties whose client value differs from
        /// OriginalEntity. A property that fails to compare has already been reported and is left
        /// out. FindChanges throws on a type mismatch or unknown metadata, and those exceptions are
        /// not caught here.
        /// </summary>
        private bool CopyChangedValues(ChangeSetEntry entry)
        {
            bool allFine = true;
            List<PropertyInfo> changes;
            PerObjectInfo po = this.FindChanges(entry, out changes, false);
            if (changes.Count > 0)
            {
                foreach (PropertyInfo pi in changes)
                {
                    if (!this.CopyValue(po, pi))
                    {
                        allFine = false;
                    }
                }
            }

            return allFine;
        }

        /// <summary>
        /// Enhanced persistent classes implement PersistenceCapable, so this separates references
        /// to entities from other reference types.
        /// </summary>
        private static bool IsPersistenceCapable(Type t)
        {
            return typeof(PersistenceCapable).IsAssignableFrom(t);
        }

        /// <summary>
        /// The exception is caught in CopyValue, which reports it as Error_MemberWrite for this
        /// property.
        /// </summary>
        private static void CheckWritableProperty(PropertyInfo pi)
        {
            if (pi.CanWrite == false)
            {
                throw new System.InvalidOperationException(string.Format("CopyValue failed because target property '{0}:{1}' does not provide a usable setter.", pi.DeclaringType.FullName, pi.Name));
            }
        }

        /// <summary>
        /// Copies one property from the client instance to the store instance, choosing the two
        /// instances by the swapped flag. Entity references are not copied: they are rebuilt from
        /// the entry's Associations, whose int values are indexes into ChangeSetEntries resolved
        /// through FindConnected. Any exception is reported with Error_MemberWrite and the property
        /// name, and false is returned.
        /// </summary>
        private bool CopyValue(PerObjectInfo ai, PropertyInfo pi)
        {
            object client = ai.swapped ? ai.entry.StoreEntity : ai.entry.Entity;
            object target = ai.swapped ? ai.entry.Entity : ai.entry.StoreEntity;

            try
            {
                // dependent on property types
                if (pi.PropertyType.IsValueType || pi.PropertyType == typeof(string))
                {
                    // Value types and strings are copied as they are, because the client value can
                    // be used directly by the store instance.
                    CheckWritableProperty(pi);
                    object v = pi.GetValue(client, null);
                    pi.SetValue(target, v, null);
                }
                else if (IsPersistenceCapable(pi.PropertyType))
                {
                    // [1:1] relationship
                    if (ai.entry.Associations != null && ai.entry.Associations.ContainsKey(pi.Name))
                    {
                        CheckWritableProperty(pi);
                        // A single reference uses only the first index. A null or empty index
                        // array clears the reference, and a property missing from Associations is
                        // left unchanged.
                        int[] con = ai.entry.Associations[pi.Name];
                        if (con == null || con.Length == 0)
                        {
                            pi.SetValue(target, null, null);
                        }
                        else
                        {
                            object o = this.FindConnected(con[0]);
                            pi.SetValue(target, o, null);
                        }
                    }
                }
                else if (pi.PropertyType == typeof(Blob))
                {
                    CheckWritableProperty(pi);
                    Blob blobSrc = (Blob)pi.GetValue(client, null);
                    if (blobSrc == null)
                    {
                        pi.SetValue(target, null, null);
                    }
                    else
                    {
                        // The new Blob must be created in the object scope of the target; a target
                        // with no scope context cannot receive Blob content and raises an
                        // exception that is reported.
                        IObjectContext oc = Database.GetContext(target);
                        IObjectScope scope = oc as IObjectScope;
                        if (scope != null)
                        {
                            Blob blobDest = new Blob(scope);
                            pi.SetValue(target, blobDest, null);

                            // The content is written into whatever the getter returns after the
                            // assignment, not into the locally constructed instance.
                            blobDest = (Blob)pi.GetValue(target, null);
                            this.CopyBlobContent(blobSrc, blobDest);
                        }
                        else
                        {
                            throw new System.NotImplementedException("Blob: Target instance is not a valid StoreEntity, has no database context.");
                        }
                    }
                }
                else if (pi.PropertyType.IsArray)
                {
                    CheckWritableProperty(pi);
                    // Array<PersistenceCapable> and Array<Other>, but no PersistenceCapable[N]
                    Array clientArray = (Array)pi.GetValue(client, null);
                    // For an array of entities, a new array of the resolved store instances is
                    // built, one per index; for example, indexes [0, 2] give a two-element array
                    // holding the instances of entries 0 and 2.
                    if (IsPersistenceCapable(pi.PropertyType.GetElementType()))
                    {
                        // [1:n] relationship
                        if (ai.entry.Associations != null && ai.entry.Associations.ContainsKey(pi.Name))
                        {
                            int[] connected = ai.entry.Associations[pi.Name];
                            if (connected == null || connected.Length == 0)
                            {
                                pi.SetValue(target, null, null);
                            }
                            else
                            {
                                Array storeArray = Array.CreateInstance(pi.PropertyType.GetElementType(), connected.Length);
                                for (int i = 0; i < connected.Length; i++)
                                {
                                    object o = this.FindConnected(connected[i]);
                                    storeArray.SetValue(o, i);
                                }

                                pi.SetValue(target, storeArray, null);
                            }
                        }
                    }
                    else
                    {
                        // hopefully value type
                        if (ai.entry.Operation == DomainOperation.Insert || ai.entry.Operation == DomainOperation.Update)
                        {
                            // Any other array is assigned by reference, so the target holds the
                            // same array object as the client.
                            pi.SetValue(target, clientArray, null);
                        }
                    }
                }
                else
                {
                    // List<PersistenceCapable>, List<Other>, but custom collections???
                    bool associated = ai.entry.Associations != null && ai.entry.Associations.ContainsKey(pi.Name);
                    // Associations hold indexes only when the property name is present; otherwise
                    // the client items themselves are copied.
                    int[] connected = associated ? ai.entry.Associations[pi.Name] : null;

                    IEnumerable clientEnumerable = pi.GetValue(client, null) as IEnumerable;
                    IList storeList = pi.GetValue(target, null) as IList;

                    // Collections are filled only for Insert and Update entries, and only when
                    // both the client value and the target value exist; the target's items are then
                    // replaced. A target collection that is null or not an IList is left untouched.
                    if (ai.entry.Operation == DomainOperation.Insert || ai.entry.Operation == DomainOperation.Update)
                    {
                        if (clientEnumerable != null && storeList != null)
                        {
                            // The target list is cleared before refilling. An associated property
                            // with a null index array is therefore left empty.
                            storeList.Clear();
                            if (associated)
                            {
                                if (connected != null)
                                {
                                    for (int i = 0; i < connected.Length; i++)
                                    {
                                        object o = this.FindConnected(connected[i]);
                                        storeList.Add(o);
                                    }
                                }
                            }
                            else
                            {
                                foreach (object o in clientEnumerable)
                                {
                                    // Unassociated items are added as the client's own objects;
                                    // they are not resolved to store instances.
                                    storeList.Add(o);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // The failure is recorded against this property only, so callers can continue with
                // the other properties.
                this.Report(ai.entry, ex.Message, Error_MemberWrite, ex.StackTrace, new string[] { pi.Name }, false);
                return false;
            }

            return true;
        }

        private void CopyBlobContent(Blob src, Blob dest)
        {
            // The source length is narrowed to int, and the destination is sized to it before any
            // content is written.
            int len = (int)src.Length;
            dest.SetLength(len);
            if (len > 0)
            {
                // read and write 1KB at a time 
                int offset = 0;
                byte[] buf = new byte[1024];
                // Transfers in 1024-byte chunks while more than 1024 bytes remain, then transfers
                // the remainder; for a length of 2500, two chunks leave 452 bytes for the final
                // call when each Read returns a full chunk.
                while (len > buf.Length)
                {
                    int n = src.Read(buf, offset);
                    dest.Write(buf, offset);
                    offset += n;
                    len -= n;
                }
                // read and write rest
                if (len > 0)
                {
                    int n = src.Read(buf, offset, len);
                    dest.Write(buf, offset, len);
                    offset += n;
                }
            }
        }

        /// <summary>
        /// Appends a ValidationResultInfo to the entry, creating the list on first use. An existing
        /// ValidationErrors collection must be a List&lt;ValidationResultInfo&gt;, or the cast
        /// below throws. A null member list becomes empty, and each call overwrites
        /// IsDeleteConflict.
        /// </summary>
        private void Report(ChangeSetEntry entry, string message, int errorCode, string stackTrace, IEnumerable<string> sourceMemberNames, bool delConflict)
        {
            if (entry.ValidationErrors == null)
            {
                entry.ValidationErrors = new List<ValidationResultInfo>();
            }

            if (sourceMemberNames == null)
            {
                sourceMemberNames = new List<string>();
            }

            ((List<ValidationResultInfo>)entry.ValidationErrors).Add(
                new ValidationResultInfo(message, errorCode, stackTrace, sourceMemberNames));
            entry.IsDeleteConflict = delConflict;
        }

        /// <summary>
        /// Records the conflicting members and marks Delete entries as delete conflicts. It adds no
        /// validation error and always returns false.
        /// </summary>
        internal bool ReportConcurrencyConflict(ChangeSetEntry entry, IEnumerable<string> conflictMembers)
        {
            entry.ConflictMembers = conflictMembers;
            if (entry.Operation == DomainOperation.Delete)
            {
                entry.IsDeleteConflict = true;
            }
            return false;
        }

        /// <summary>
        /// Records the exception as Error_ObjectNotAccessible, flags Delete entries as delete
        /// conflicts and always returns false.
        /// </summary>
        internal bool ReportUnresolvable(ChangeSetEntry entry, Exception exception)
        {
            this.Report(entry, exception.Message, Error_ObjectNotAccessible, exception.StackTrace, null, entry.Operation == DomainOperation.Delete);
            return false;
        }

        /// <summary>
        /// Return true if object was found in the context; report and return false if finding it was not possible.
        /// Set StoreEntity in the first case, and leave it NULL if object was not found.
        /// </summary>
        /// <returns>true if the store entity is set</returns>
        private bool FindInContextOrReportUnresolvable(ChangeSetEntry cse)
        {
            try
            {
                // A StoreEntity that is already set is reused, so an entry already resolved by
                // ConfirmStoreEntities is not looked up again by CheckConcurrencyControl.
                if (cse.StoreEntity == null)
                {
                    ObjectKey ok = AttachChanges.GetPersistentIdentity(cse);
                    cse.StoreEntity = this._context.GetObjectByKey(ok);
                }
                return cse.StoreEntity != null;
            }
            catch (Exception ex)
            {
                // Covers exceptions from building the key as well as from the context lookup,
                // including the one GetPersistentIdentity throws for a non-persistent entity.
                this.Report(cse, ex.Message, Error_ObjectNotAccessible, ex.StackTrace, null, cse.Operation == DomainOperation.Delete);
                return false;
            }
        }

        /// <summary>
        /// True only when the entity exists, its persistent type is found in the metadata and its
        /// strategy is explicitly None; NotSet, unknown types and missing entities give false, so
        /// those entries are still checked.
        /// </summary>
        private bool HasNoneConcurrencyMode(ChangeSetEntry entry)
        {
            if (entry != null && entry.Entity != null)
            {
                var mpt = this.FindMetaPersistentType(entry.Entity.GetType());
                return mpt != null && mpt.OptimisticConcurrencyControlStrategy == OptimisticConcurrencyControlStrategy.None;
            }

            return false;
        }

        /// <summary>
        /// Creates the store instance through the client entity's enhanced factory method, so it
        /// has the client's persistent type. A non-persistent entity fails the cast, and a null
        /// result is turned into an exception, so both are reported as Error_ObjectNotCreated.
        /// </summary>
        private bool CreateNewOrReportError(ChangeSetEntry cse)
        {
            if (cse.StoreEntity == null)
            {
                try
                {
                    cse.StoreEntity = ((PersistenceCapable)cse.Entity).OpenAccessEnhancedNewInstance(null);
                    if (cse.StoreEntity == null)
                    {
                        throw new Exception("Instance not created");
                    }
                }
                catch (Exception ex)
                {
                    // Failure is recorded as a validation error on the entry, and the method
                    // returns false.
                    this.Report(cse, ex.Message, Error_ObjectNotCreated, ex.StackTrace, null, false);
                    return false;
                }
            }
            return true;
        }

        private System.Collections.Generic.IEnumerable<string> Verify(ChangeSetEntry entry)
        {
            // The version that the client sent decides the mode: the marker "+" selects a
            // member-by-member comparison against the store, and any other value is compared with
            // the store's current version.
            object oldV = AttachChanges.GetOldVersion(entry);
            if (object.Equals(oldV, "+"))
            {
                return this.Concurrency_FindChangesAndVerifyChanged(entry);
            }
            else
            {
                return this.Concurrency_VerifyVersion(oldV, entry);
            }
        }

        /// <summary>
        /// Tests cheaper cases first: null against non-null is true, and two nulls give false.
        /// Value types and strings use Equals, so 5 against 5 gives false. Entities compare by
        /// object id and Blobs by Equals. Arrays and ICollections compare length or count, then
        /// elements recursively in order. Any other type throws NotImplementedException, which
        /// FindChanges reports as Error_MemberCompare.
        /// </summary>
        private bool IsDifferent(object orig, object client, Type t)
        {
            // faster detection: simple values, privitive and OpenAccess
            if (orig == null && client != null || client == null && orig != null)
            {
                return true;
            }
            else if (orig == null && client == null)
            {
                return false;
            }
            else if (t.IsValueType || t == typeof(string))
            { // covers all numeric types, DateTime and string
                if (orig.Equals(client))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (orig is PersistenceCapable)
            {
                object iorig = ((PersistenceCapable)orig).OpenAccessEnhancedGetObjectId();
                object iclient = ((PersistenceCapable)client).OpenAccessEnhancedGetObjectId();
                if (iorig.Equals(iclient))
                {
                    return false;
                }
                else
                {
                    return true;
                }
            }
            else if (orig is Blob)
            {
                if (orig.Equals(client))
                { // check Blob.Equals
                    return false;
                }
                else
                {
                    return true;
                }
            }
            byte[] dor = orig as byte[];
            byte[] dcl = client as byte[];
            // Two byte arrays of equal content do not return here; they fall through to the array
            // branch, which returns false for them.
            if (dor != null && dcl != null)
            {
                // check Blob content
                int n = dor.Length;
                if (dcl.Length != n)
                {
                    return true;
                }
                else
                {
                    for (int i = 0; i < n; i++)
                    {
                        if (dor[i] != dcl[i])
                        {
                            return true;
                        }
                    }
                }
            }
            if (t.IsArray)
            {
                Array aor = (Array)orig;
                Array acl = (Array)client;
                int n = aor.Length;
                if (n != acl.Length)
                {
                    return true;
                }
                t = t.GetElementType();
                // Array elements are compared using the declared element type, while collection
                // elements below use the runtime type of the original element, or object when that
                // element is null.
                for (int i = 0; i < n; i++)
                {
                    if (this.IsDifferent(aor.GetValue(i), acl.GetValue(i), t))
                    {
                        return true;
                    }
                }
                return false;
            }
            System.Collections.ICollection cor = orig as System.Collections.ICollection;
            System.Collections.ICollection ccl = client as System.Collections.ICollection;
            if (cor != null && ccl != null)
            {
                if (cor.Count != ccl.Count)
                {
                    return true;
                }
                System.Collections.IEnumerator eor = cor.GetEnumerator();
                System.Collections.IEnumerator ecl = ccl.GetEnumerator();
                while (eor.MoveNext() && ecl.MoveNext())
                {
                    if (this.IsDifferent(eor.Current, ecl.Current, eor.Current == null ? typeof(object) : eor.Current.GetType()))
                    {
                        return true;
                    }
                }
                return false;
            }
            throw new System.NotImplementedException("IsDifferent " + t.FullName);
        }

        private OptimisticConcurrencyControlStrategy GetCCStrategy(MetaPersistentType mpt)
        {
            // NotSet is treated as All, so FindChanges never sees NotSet in its switch.
            OptimisticConcurrencyControlStrategy cc = mpt.OptimisticConcurrencyControlStrategy;
            if (cc == OptimisticConcurrencyControlStrategy.NotSet)
            {
                cc = OptimisticConcurrencyControlStrategy.All;
            }

            return cc;
        }

        internal static MetaMember FindMetaMember(MetaPersistentType mpt, string name)
        {
            // Matches either the property name or the member name. SingleOrDefault returns null
            // when nothing matches and throws when more than one member matches.
            return mpt.Members.Where(p => string.Equals(name, p.PropertyName) || string.Equals(name, p.Name)).SingleOrDefault();
        }

        private System.Collections.Generic.IEnumerable<PropertyInfo> GetPersistentProperties(ChangeSetEntry entry)
        {
            // Returns every public property of the client entity's runtime type; the list is not
            // filtered by the persistence metadata.
            return entry.Entity.GetType().GetProperties();
        }

        /// <summary>
        /// Lists the properties of an entry to copy (forCC false) or to check for concurrency
        /// (forCC true). All three instances must share one type, and StoreEntity must be set,
        /// since its type is read. Compare failures are reported per property and that property is
        /// omitted. With no OriginalEntity, reading a value from null throws for each instance
        /// property, so each one is reported.
        /// </summary>
        private PerObjectInfo FindChanges(ChangeSetEntry entry, out List<PropertyInfo> changes, bool forCC)
        {
            Type t = entry.Entity.GetType();
            if (((entry.OriginalEntity != null) && (t != entry.OriginalEntity.GetType()))
                || (t != entry.StoreEntity.GetType()))
            {
                throw new Exception("Original, Client and Store entity do not have the same type.");
            }

            MetaPersistentType mpt = this.FindMetaPersistentType(t);
            if (mpt == null)
            {
                throw new Exception("Entity is not of a known persistent type in the given context.");
            }

            OptimisticConcurrencyControlStrategy cc = this.GetCCStrategy(mpt);

            PerObjectInfo po = this.FindInfo(entry);
            object orig = entry.OriginalEntity;
            // After a swap the client instance sits in StoreEntity, so the flag is needed to
            // compare the right object against the original.
            object clie = po.swapped ? entry.StoreEntity : entry.Entity;

            changes = new List<PropertyInfo>();

            foreach (PropertyInfo pi in this.GetPersistentProperties(entry))
            {
                var mm = AttachChanges.FindMetaMember(mpt, pi.Name);

                // Do not use the navigation properties when verifying for concurrency
                // We do not need to verify them normally.
                // 
                // As their may be up to 3 instances of the object which contain older version of the properties + 1 the persister, to
                // verify just that the concurrency on the master (the 1) is enough, even if relations are updated.
                //
                // When forCC, skip navigation properties. They are checked later, when the master object changes. 
                // Do not check [RoundTrip] navigation properties - they must be master.
                if ((mm is MetaNavigationMember) && (!pi.IsDefined(typeof(RoundtripOriginalAttribute), true)) && forCC)
                {
                    continue;
                }

                // Under the All strategy every non-skipped property is returned without
                // comparison here. Concurrency_FindChangesAndVerifyChanged then compares each of
                // them against the stored state.
                if (forCC && cc == OptimisticConcurrencyControlStrategy.All)
                {
                    // Under All no comparison is done here; the caller compares each returned
                    // property against the store instance.
                    changes.Add(pi);
                    continue;
                }

                try
                {
                    object origValue = pi.GetValue(orig, null);
                    object clieValue = pi.GetValue(clie, null);
                    bool changed = IsDifferent(origValue, clieValue, pi.PropertyType);
                    if (changed)
                    {
                        if (forCC)
                        {
                            // Only changed properties reach this switch. None keeps nothing and
                            // Changed keeps them all. The version strategies drop primitive
                            // members that are not version members, so only version members and
                            // non-primitive members remain.
                            switch (cc)
                            {
                                case OptimisticConcurrencyControlStrategy.None:
                                    //no changes to return => no concurrency conflict
                                    continue;
                                case OptimisticConcurrencyControlStrategy.NotSet:
                                case OptimisticConcurrencyControlStrategy.All:
                                case OptimisticConcurrencyControlStrategy.Changed:
                                    //changed members to return => concurrency conflict if store != orig
                                    break;
                                case OptimisticConcurrencyControlStrategy.Version:
                                case OptimisticConcurrencyControlStrategy.ForceVersion:
                                case OptimisticConcurrencyControlStrategy.Timestamp:
                                    //none or version changes to return
                                    var pm = mm as MetaPrimitiveMember;
                                    if (pm != null && !pm.IsVersion)
                                    {
                                        continue;
                                    }

                                    break;
                                default:
                                    throw new System.NotSupportedException("Unknown ConcurrencyControl value");
                            }
                        }

                        changes.Add(pi);
                    }
                }
                catch (Exception ex)
                {
                    this.Report(entry, ex.Message, Error_MemberCompare, ex.StackTrace, new string[] { pi.Name }, false);
                }
            }
            return po;
        }

        /// <summary>
        /// Decides whether a property type is a collection that concurrency checks skip. Strings,
        /// value types, object and null are not collections. Generic types are matched against
        /// ICollection&lt;&gt;, IList&lt;&gt; and IDictionary&lt;,&gt; among their own and their
        /// interfaces' generic definitions, and non-generic types are matched by assignability to
        /// the non-generic interfaces. Otherwise the base type is checked recursively; for example,
        /// List&lt;int&gt; is a collection through ICollection&lt;&gt;, and int[] through Array's
        /// ICollection.
        /// </summary>
        private static bool IsCollectionType(Type t)
        {
            if (t == null || t == typeof(object) || t.IsValueType || t == typeof(string))
            {
                return false;
            }
            // The generic interface definitions are looked for among the generic definitions of
            // the type and of its interfaces. Non-generic types are checked against the
            // non-generic collection interfaces instead.
            if (t.IsGenericType)
            {
                List<Type> gt = t.GetInterfaces().Where(i => i.IsGenericType).Select(i => i.GetGenericTypeDefinition()).ToList();
                gt.Add(t.GetGenericTypeDefinition());
                if (gt.Contains(typeof(System.Collections.Generic.ICollection<>)))
                {
                    return true;
                }
                if (gt.Contains(typeof(System.Collections.Generic.IList<>)))
                {
                    return true;
                }
                if (gt.Contains(typeof(System.Collections.Generic.IDictionary<,>)))
                {
                    return true;
                }
            }
            else
            {
                // ICollection, IList, IDictionary, other collections may have custom names instead
                if (typeof(System.Collections.ICollection).IsAssignableFrom(t))
                {
                    return true;
                }
                if (typeof(System.Collections.IList).IsAssignableFrom(t))
                {
                    return true;
                }
                if (typeof(System.Collections.IDictionary).IsAssignableFrom(t))
                {
                    return true;
                }
            }
            // check base type
            return IsCollectionType(t.BaseType);
        }

        private System.Collections.Generic.IEnumerable<string> Concurrency_FindChangesAndVerifyChanged(ChangeSetEntry entry)
        {
            // attach changes, without swapping. Check actual differences
            List<PropertyInfo> changes;
            PerObjectInfo po = this.FindChanges(entry, out changes, true);
            // Unlike FindChanges, this picks the store instance, so the original values the client
            // saw are compared with the state now stored; for example, an original Name of "A"
            // against a stored "B" yields ["Name"].
            object clie = po.swapped ? entry.Entity : entry.StoreEntity;
            object orig = po.entry.OriginalEntity;
            List<string> conflicts = new List<string>();
            foreach (PropertyInfo pi in changes)
            {
                Type t = pi.PropertyType;
                if (IsCollectionType(t))
                {
                    // ignore relations
                    continue;
                }
                object origV = pi.GetValue(orig, null);
                object clieV = pi.GetValue(clie, null);
                if (IsDifferent(origV, clieV, pi.PropertyType))
                {
                    conflicts.Add(pi.Name);
                }
            }

            // Null signals no conflict, which is what CheckConcurrencyControl tests for.
            if (conflicts.Count > 0) return conflicts;
            else return null;
        }

        private System.Collections.Generic.IEnumerable<string> Concurrency_VerifyVersion(object oldV, ChangeSetEntry cse)
        {
            // The store's current version is compared with the client's version; both null or
            // Equals means no conflict, and any other combination reports only VersionField.
            object newV = KeyStateManager.GetVersion((PersistenceCapable)cse.StoreEntity);
            if (newV == null && oldV == null)
            {
                return null;
            }
            if (newV != null && oldV != null && newV.Equals(oldV))
            {
                return null;
            }
            return new[] { VersionField }; // we can't use parameterized exceptions here....
        }

        private static ObjectKey GetPersistentIdentity(ChangeSetEntry cse)
        {
            // Uses the key kept with the entity if it has one, and otherwise builds a key from the
            // instance, which covers a freshly created client object. A non-persistent entity
            // throws.
            PersistenceCapable pc = cse.Entity as PersistenceCapable;
            if (pc != null)
            {
                ObjectKey ok = KeyStateManager.GetFrom(pc);
                if (ok != null)
                {
                    return ok;
                }

                // this is valid when the client just created the object and it has invalid identity flag
                return ObjectKey.Create(pc);
            }
            else
            {
                throw new System.InvalidOperationException("Attempt to attach non-persistent or non-enhanced instance.");
            }
        }

        private static object GetOldVersion(ChangeSetEntry client)
        {
            var pc = client.Entity as PersistenceCapable;
            if (pc != null)
            {
                // The client version comes from the entity's object id when that id is a
                // KeyStateManager; otherwise "-" is returned, which is not "+", so Verify uses the
                // version comparison.
                KeyStateManager ksm = pc.OpenAccessEnhancedGetObjectId() as KeyStateManager;
                if (ksm != null)
                {
                    return ksm.GetClientVersion();
                }

                // dummy, because of no distinction between Insert and Delete
                return "-";
            }
            else
            {
                throw new System.InvalidOperationException("Attempt to attach non-persistent or non-enhanced instance.");
            }
        }

        private MetaPersistentType FindMetaPersistentType(Type t)
        {
            // Uses the metadata of this instance's context.
            return AttachChanges.FindMetaPersistentType(t, this._context);
        }

        private static MetaPersistentType FindMetaPersistentType(Type t, OpenAccessContextBase b)
        {
            // Matches by full type name and takes the first match; null means the type is unknown
            // to the context, which FindChanges turns into an exception.
            return b.Metadata.PersistentTypes.FirstOrDefault(
                x => x.FullName == t.FullName);
        }

        #region PerObjectInfo handling
        /// <summary>
        /// Holds an entry and whether its Entity and StoreEntity are currently exchanged; false
        /// means Entity is the client instance and StoreEntity the store instance.
        /// </summary>
        private class PerObjectInfo
        {
            internal readonly ChangeSetEntry entry;
            internal bool swapped = false;

            internal PerObjectInfo(ChangeSetEntry e)
            {
                this.entry = e;
            }
        }

        private PerObjectInfo FindInfo(ChangeSetEntry entry)
        {
            PerObjectInfo po;
            // Lookup is by reference through the dictionary's comparer, so only the exact entry
            // objects registered in the constructor are found.
            if (this._objectInfo.TryGetValue(entry, out po))
            {
                return po;
            }
            else
            {
                throw new ArgumentOutOfRangeException("entry", entry, "Unknown ChangeSetEntry");
            }
        }
        #endregion

        // helper structures and methods
        private object FindConnected(int clientId)
        {
            // Turns a change-set index into the store-side instance of that entry, following its
            // swap state; for example, index 2 gives ChangeSetEntries[2].StoreEntity while it is
            // unswapped. An index outside the list throws, which CopyValue reports as a write
            // error.
            if (clientId < 0 || clientId >= this._changeSet.ChangeSetEntries.Count)
            {
                throw new ArgumentOutOfRangeException("clientId", clientId, "No description for such an entity in the change set.");
            }
            ChangeSetEntry e = this._changeSet.ChangeSetEntries[clientId];
            PerObjectInfo p = this.FindInfo(e);
            if (!p.swapped)
            {
                return e.StoreEntity;
            }
            return e.Entity;
        }

        #region IEqualityComparer<object> Members

        bool IEqualityComparer<object>.Equals(object x, object y)
        {
            // Equality and hash both use object identity, so they stay consistent with each other
            // for dictionary keys.
            return object.ReferenceEquals(x, y);
        }

        int IEqualityComparer<object>.GetHashCode(object obj)
        {
            // The runtime identity hash ignores any GetHashCode override, matching the reference
            // equality above.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(obj);
        }

        #endregion
    }
}
