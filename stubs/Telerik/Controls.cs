// Stand-in for Telerik UI for WPF (Telerik.Windows.Controls): windows, dialogs, buttons and the view-model base, on the nearest WPF types.
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Telerik.Windows.Controls
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;
    }

    public class RadButton : Button
    {
    }

    public class RadPathButton : Button
    {
    }

    public class DialogParameters
    {
        public object? Content { get; set; }
        public object? Header { get; set; }
        public object? OkButtonContent { get; set; }
        public object? CancelButtonContent { get; set; }
        public EventHandler<WindowClosedEventArgs>? Closed { get; set; }
    }

    public class WindowClosedEventArgs : EventArgs
    {
        public bool? DialogResult { get; set; }
    }

    public class RadWindow : Window
    {
        public object? Header
        {
            get => Title;
            set => Title = value?.ToString();
        }

        public bool CanClose { get; set; } = true;

        public static void Alert(object content) => Alert(new DialogParameters { Content = content });

        public static void Alert(DialogParameters parameters)
            => MessageBox.Show($"{parameters.Content}", $"{parameters.Header}");

        public static void Confirm(DialogParameters parameters)
        {
            // The captions in OkButtonContent and CancelButtonContent are ignored here, whereas
            // Telerik's Confirm shows them on its dialog buttons.
            var answer = MessageBox.Show($"{parameters.Content}", $"{parameters.Header}", MessageBoxButton.OKCancel);
            parameters.Closed?.Invoke(null, new WindowClosedEventArgs { DialogResult = answer == MessageBoxResult.OK });
        }
    }
}
