/*
 * Base for view models: OnPropertyChanged raises PropertyChanged, and CallerMemberName supplies
 * the calling property's name when none is passed.
 */
using System.Runtime.CompilerServices;
using System.ComponentModel;

namespace Valrolor.Cyvelin.ViewModels
{
    public class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
        protected void OnPropertyChanged([CallerMemberName] string? propertyName = null)
            => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

}
