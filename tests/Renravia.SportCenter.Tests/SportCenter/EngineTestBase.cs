using System;
using Renravia.SportCenter;
using System.Web.Mvc;
using SmartStore.Core.Events;
using SmartStore.Core.Infrastructure;
using SmartStore.Web.Framework.Events;
using SmartStore.Web.Framework.Mvc;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Renravia.SportCenter.Tests
{
    /// <summary>
    /// Starts the engine over the plug-in, as the host does (first start installs it), and one request scope per test.
    /// </summary>
    public abstract class EngineTestBase : IDisposable
    {
        private readonly IDisposable _request;

        protected EngineTestBase()
        {
            // Each test starts its own engine over the plug-in assembly.
            Engine = EngineContext.Initialize(typeof(Plugin).Assembly);
            // Held until Dispose, so all resolves in one test share this request scope.
            _request = Engine.BeginRequest();
        }

        protected Engine Engine { get; private set; }

        protected T Resolve<T>() => Engine.Resolve<T>();

        /// <summary>
        /// Saves an admin edit page as the host does: the tab's model under CustomProperties[key], then ModelBoundEvent.
        /// </summary>
        protected void Save(string key, object model, object entity)
        {
            var bound = new EditModel();
            bound.CustomProperties[key] = model;
            // The form is empty because handlers read the tab's model from CustomProperties.
            Resolve<IEventPublisher>().Publish(new ModelBoundEvent(bound, entity, new FormCollection()));
        }

        protected class EditModel : TabbableModel
        {
        }

        public void Dispose()
        {
            // The request scope comes from the engine, so it is disposed first.
            _request.Dispose();
            Engine.Dispose();
        }
    }
}
