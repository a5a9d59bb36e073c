// Stand-in for System.Windows.Interactivity (not served by the NuGet registry here): behaviours
// attached to an element through the Interaction.Behaviors collection. The behaviours are
// Freezables in a FreezableCollection, so their bindings resolve against the element's DataContext.
using System;
using System.Collections.Specialized;
using System.Windows;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Freezable
    {
        internal abstract void Attach(DependencyObject element);

        internal abstract void Detach();

        protected override Freezable CreateInstanceCore() => (Freezable) Activator.CreateInstance(GetType());
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected T AssociatedObject { get; private set; }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        internal override void Attach(DependencyObject element)
        {
            AssociatedObject = (T) element;
            OnAttached();
        }

        internal override void Detach()
        {
            OnDetaching();
            AssociatedObject = null;
        }
    }

    public static class Interaction
    {
        // Registered under another name than Behaviors, so that XAML reaches the collection
        // through GetBehaviors, which creates it.
        private static readonly DependencyProperty BehaviorCollectionProperty = DependencyProperty.RegisterAttached(
            "BehaviorCollection", typeof(FreezableCollection<Behavior>), typeof(Interaction), new PropertyMetadata(null));

        public static FreezableCollection<Behavior> GetBehaviors(DependencyObject element)
        {
            var behaviors = (FreezableCollection<Behavior>) element.GetValue(BehaviorCollectionProperty);
            if (behaviors == null)
            {
                behaviors = new FreezableCollection<Behavior>();
                ((INotifyCollectionChanged) behaviors).CollectionChanged += (sender, args) =>
                {
                    foreach (Behavior behavior in args.OldItems ?? Array.Empty<Behavior>())
                    {
                        behavior.Detach();
                    }

                    foreach (Behavior behavior in args.NewItems ?? Array.Empty<Behavior>())
                    {
                        behavior.Attach(element);
                    }
                };
                element.SetValue(BehaviorCollectionProperty, behaviors);
            }

            return behaviors;
        }
    }
}
