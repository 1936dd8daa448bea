using System;
using System.Collections.Generic;
using NSubstitute;
using Prism.Ioc;
using Xunit;

namespace JaltaLio.Mobile.Tests.Presentation
{
    // Controls, converters and view models resolve their services through the process-wide ContainerLocator, so these tests run on their own.
    [CollectionDefinition(nameof(PresentationCollection), DisableParallelization = true)]
    public class PresentationCollection
    {
    }

    /// <summary>The container locator answering every service with one substitute per type.</summary>
    internal sealed class FakeServices
    {
        /// <summary>
        /// One substitute per type is cached, so what a test sets up through Get&lt;T&gt;() is the
        /// same instance the code under test resolves.
        /// </summary>
        private readonly Dictionary<Type, object> _services = new Dictionary<Type, object>();

        public FakeServices()
        {
            var container = Substitute.For<IContainerExtension>();
            container.Resolve(Arg.Any<Type>()).Returns(ci => Get((Type)ci[0]));
            // Resetting first lets each new FakeServices replace the previous test's container on
            // the process-wide locator.
            ContainerLocator.ResetContainer();
            ContainerLocator.SetContainerExtension(() => container);
        }

        public T Get<T>() => (T)Get(typeof(T));

        /// <summary>
        /// The substitute is created for the requested type with no constructor arguments.
        /// </summary>
        private object Get(Type type) =>
            _services.TryGetValue(type, out var service) ? service : _services[type] = Substitute.For(new[] { type }, Array.Empty<object>());
    }
}
