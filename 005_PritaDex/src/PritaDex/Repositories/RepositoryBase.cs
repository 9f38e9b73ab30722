namespace PritaDex.Repositories {

    using System;
    using System.Collections.Generic;
    using System.ServiceModel.DomainServices.Client;
    using PritaDexService;

    ///<summary>
    /// The base of the repositories: loads queries through the context it was given.
    ///</summary>
    public abstract class RepositoryBase {
        ///<summary>
        /// Initializes a new instance of class.
        ///</summary>
        protected RepositoryBase(PritaDexContext context) {
            this.Context = context;
        }

        ///<summary>
        /// Gets the context.
        ///</summary>
        protected PritaDexContext Context { get; private set; }

        ///<summary>
        /// Loads the query and hands the loaded entities to the completed action.
        ///</summary>
        protected void Load<TEntity>(EntityQuery<TEntity> query, Action<IEnumerable<TEntity>> completedAction) where TEntity: Entity {
            this.Context.Load(query, operation => completedAction(operation.Entities), null);
        }
    }
}
