// Stand-in for the maker's Common.MVVM library: the observable base class, the context menu's item
// types and the visual tree helpers that the library calls.
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using Common.Infrastructure.MenuItems;

namespace Common.MVVM
{
    public class ObservableItem : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}

namespace Common.MVVM.DataModels
{
    public class MenuSelectableItem : ObservableItem, ICommonMenuItem
    {
        private string _name;
        private ICommand _command;
        private bool _isChecked;

        public MenuSelectableItem()
        {
        }

        public MenuSelectableItem(string name, ICommand command)
        {
            _name = name;
            _command = command;
        }

        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged(nameof(Name));
            }
        }

        public ICommand Command
        {
            get => _command;
            set
            {
                _command = value;
                RaisePropertyChanged(nameof(Command));
            }
        }

        public bool IsChecked
        {
            get => _isChecked;
            set
            {
                _isChecked = value;
                RaisePropertyChanged(nameof(IsChecked));
            }
        }
    }

    public class MenuSeparator : ICommonMenuItem
    {
    }
}

namespace Common.MVVM.Helper
{
    public static class UIHelper
    {
        public static T FindParent<T>(DependencyObject element) where T : DependencyObject
        {
            for (var parent = element == null ? null : VisualTreeHelper.GetParent(element); parent != null;
                 parent = VisualTreeHelper.GetParent(parent))
            {
                if (parent is T found)
                {
                    return found;
                }
            }

            return null;
        }

        public static T FindChild<T>(this DependencyObject element) where T : DependencyObject
        {
            for (int i = 0; i < VisualTreeHelper.GetChildrenCount(element); i++)
            {
                var child = VisualTreeHelper.GetChild(element, i);
                var found = child as T ?? child.FindChild<T>();
                if (found != null)
                {
                    return found;
                }
            }

            return null;
        }
    }
}
