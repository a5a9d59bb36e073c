using System;
using System.Windows;
using System.Windows.Controls;
using Common.Infrastructure.ApplicationEnvironment;
using Common.Infrastructure.Mediators;
using Sydalin.DAM.Core.Mediators;
using Sydalin.DAM.Core.Services;
using Sydalin.DAM.Library.Logics;
using Sydalin.DAM.Library.ViewModels;
using Sydalin.DAM.Library.Views;

namespace Sydalin.DAM.Start
{
    /// <summary>
    /// Shows the library panel for the catalog file named on the command line, beside the list of
    /// the selected node's images that the host would show.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            var application = new Application();
            var nodeManager = new NodeManager(args[0]);

            // Every node view model looks the mediator up when it is built.
            CommandMediatorContainer.Instance.Register<IDAMCommandMediatorContainer>(new DAMCommandMediatorContainer(nodeManager));

            var eventAggregator = EventContainer.EventInstance.EventAggregator;
            var libraryViewModel = new LibraryViewModel(nodeManager, new ApplicationDispatcher(application.Dispatcher), eventAggregator);

            var imagesList = new ImagesList(eventAggregator);
            Grid.SetColumn(imagesList, 1);
            var layout = new Grid();
            layout.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(320) });
            layout.ColumnDefinitions.Add(new ColumnDefinition());
            layout.Children.Add(new LibraryView(libraryViewModel));
            layout.Children.Add(imagesList);

            var window = new Window { Title = "Library", Width = 960, Height = 640, Content = layout };
            window.ContentRendered += (sender, e) => nodeManager.Initialize();
            application.Run(window);
        }
    }
}
