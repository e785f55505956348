using System;
using Renravia.SportCenter;
using SmartStore.Core.Infrastructure;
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
            Engine = EngineContext.Initialize(typeof(Plugin).Assembly);
            _request = Engine.BeginRequest();
        }

        protected Engine Engine { get; private set; }

        protected T Resolve<T>() => Engine.Resolve<T>();

        public void Dispose()
        {
            _request.Dispose();
            Engine.Dispose();
        }
    }
}
