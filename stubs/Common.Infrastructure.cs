// Stand-in for the maker's Common.Infrastructure library: the dispatcher, the menu item type, the
// mediator registry, the analytics event names and the extensions that the library calls.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using Prism.Commands;

namespace Common.Infrastructure.ApplicationEnvironment
{
    public interface IDispatcher
    {
        void Invoke(Action action);

        Task InvokeAsync(Action action);
    }

    public class ApplicationDispatcher : IDispatcher
    {
        private readonly Dispatcher _dispatcher;

        public ApplicationDispatcher(Dispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public void Invoke(Action action) => _dispatcher.Invoke(action);

        public Task InvokeAsync(Action action) => _dispatcher.InvokeAsync(action).Task;
    }
}

namespace Common.Infrastructure.MenuItems
{
    public interface ICommonMenuItem
    {
    }
}

namespace Common.Infrastructure.Mediators
{
    public class CommandMediatorContainer
    {
        private readonly Dictionary<Type, object> _mediators = new Dictionary<Type, object>();

        public static CommandMediatorContainer Instance { get; } = new CommandMediatorContainer();

        public void Register<T>(T mediator) => _mediators[typeof(T)] = mediator;

        public T GetMediator<T>() => (T) _mediators[typeof(T)];
    }
}

namespace Common.Infrastructure.Logics.Special
{
    public enum AnalyticsEventsEnum
    {
        Library_ClickNode,
        CreateNewFolder
    }
}

namespace Common.Infrastructure.Extensions
{
    public static class CommonExtensions
    {
        public static T OrThrowIfNull<T>(this T value, string name) where T : class
        {
            return value ?? throw new ArgumentNullException(name);
        }

        public static List<T> GetSafeCopy<T>(this IEnumerable<T> source) => source.ToList();

        public static DelegateCommand ToDelegateCommand<T>(this DelegateCommand<T> command, T parameter)
        {
            return new DelegateCommand(() => command.Execute(parameter));
        }
    }
}

namespace Common.Infrastructure.Common.Extensions
{
    public static class TaskExtensions
    {
        public static void DontAwait(this Task task)
        {
            task.ContinueWith(failed => Trace.TraceError(failed.Exception?.ToString()), TaskContinuationOptions.OnlyOnFaulted);
        }
    }
}
