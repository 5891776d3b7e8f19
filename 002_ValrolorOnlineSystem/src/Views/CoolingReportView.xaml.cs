/*
 * Code-behind for a paged report list. It loads page 1 when the control loads or a search runs,
 * and steps pages with the previous and next buttons. Each load passes the page index and the
 * search text to the view model.
 */
using System.Windows;
using System.Windows.Controls;
using ZalraTro.ViewModels;

namespace ZalraTro.Views
{
    public partial class CoolingReportView : UserControl
    {
        private readonly CoolingReportViewModel _viewModel;

        public CoolingReportView(CoolingReportViewModel viewModel)
        {
            InitializeComponent();
            DataContext = _viewModel = viewModel;
            Loaded += async (s, e) => await LoadPageAsync(1);
        }

        private async Task LoadPageAsync(int pageIndex)
        {
            _viewModel.PageIndex = pageIndex;
            await _viewModel.LoadCoolingReportsAsync(pageIndex, SearchBox.Text.Length > 0 ? SearchBox.Text : null);
        }

        private async void Search_Click(object sender, RoutedEventArgs e) => await LoadPageAsync(1);

        private async void Previous_Click(object sender, RoutedEventArgs e)
        {
            if (_viewModel.PageIndex > 1)
                await LoadPageAsync(_viewModel.PageIndex - 1);
        }

        private async void Next_Click(object sender, RoutedEventArgs e)
        {
            // Next moves on only while the pages shown so far hold fewer rows than TotalItems.
            // With PageSize 20 and TotalItems 45, page 3 gives 60, which is not below 45, so there
            // is no fourth page.
            if (_viewModel.PageIndex * _viewModel.PageSize < _viewModel.TotalItems)
                await LoadPageAsync(_viewModel.PageIndex + 1);
        }
    }
}
