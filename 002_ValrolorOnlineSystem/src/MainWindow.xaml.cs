/*
 * Hosts the main window: it takes the MainViewModel as DataContext, resolves a CoolingReportView
 * from the service provider once the window has loaded, and handles the strategy grid's events.
 * When a row is added or a cell edit ends, the grid checks the database for another strategy with
 * the same SteelGrade and Thickness. On a match it cancels and shows an alert, and either way it
 * marks the cooling strategy view model as changed. Exiting commits pending grid edits, then shuts
 * down directly or, when HasChanges is set, awaits a Yes/No/Cancel dialog whose answer decides
 * whether SaveAllChanges runs before shutdown.
 */
using DataLayer.Models.Database;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using ZalraTro.ViewModels;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using ZalraTro.Views;
using Telerik.Windows.Controls;
using Telerik.Windows.Controls.GridView;



namespace ZalraTro
{
    public partial class MainWindow : Window
    {
        /// <summary>
        /// Kept from construction so the report view can be resolved later, in the Loaded handler.
        /// </summary>
        private readonly IServiceProvider _serviceProvider;

        public MainWindow(MainViewModel mainViewModel, IServiceProvider serviceProvider)
        {
            InitializeComponent();
            DataContext = mainViewModel;
            // A null provider fails here at construction rather than later when Loaded fires.
            _serviceProvider = serviceProvider ?? throw new ArgumentNullException(nameof(serviceProvider));
            Loaded += MainWindow_Loaded;
        }

        private void MainWindow_Loaded(object sender, RoutedEventArgs e)
        {
            // GetRequiredService throws if CoolingReportView is not registered; the view is only
            // created and placed into CoolingReportHost after the window has loaded.
            var coolingReportView = _serviceProvider.GetRequiredService<CoolingReportView>();
            CoolingReportHost.Content = coolingReportView;
        }
        private async void ExitButton_Click(object sender, RoutedEventArgs e)
        {
            var mainVm = this.DataContext as MainViewModel;
            var coolingVm = mainVm?.CoolingStrategyVM;

            // Without a cooling view model there is nothing to save, so the app closes at once.
            if (coolingVm == null)
            {
                System.Windows.Application.Current.Shutdown(); // fallback
                return;
            }
            // مطمئن شو هیچ ردیفی در حالت ویرایش نیست
            StrategyDataGrid.CommitEdit();
            StrategyDataGrid.CommitEdit();

            // HasChanges is read only after the grid commits above, so it reflects the grid's
            // committed state.
            if (!coolingVm.HasChanges)
            {
                System.Windows.Application.Current.Shutdown();
                return;
            }

            // Awaiting keeps the UI responsive while the non-modal dialog is open; the switch
            // below depends on the exact button strings the dialog returns.
            var result = await ShowSaveConfirmAsync();

            switch (result)
            {
                case "Yes":
                    coolingVm.SaveAllChanges();
                    System.Windows.Application.Current.Shutdown();
                    break;
                case "No":
                    System.Windows.Application.Current.Shutdown();
                    break;
                // Cancel leaves the window open with all edits kept.
                case "Cancel":
                    break;
            }
        }
        /// <summary>
        /// Builds a small RadWindow in code and bridges its button clicks to a Task through a
        /// TaskCompletionSource. The task completes with "Yes", "No" or "Cancel" when the matching
        /// button is clicked, and each click also closes the window.
        /// </summary>
        private Task<string> ShowSaveConfirmAsync()
        {
            var tcs = new TaskCompletionSource<string>();

            var window = new RadWindow
            {
                Header = "Confirm Exit",
                Width = 350,
                Height = 150,
                WindowStartupLocation = System.Windows.WindowStartupLocation.CenterOwner,
                Owner = this,
                CanClose = true
            };

            var yesBtn = new System.Windows.Controls.Button { Content = "Yes", Width = 70, Margin = new System.Windows.Thickness(5) };
            var noBtn = new System.Windows.Controls.Button { Content = "No", Width = 70, Margin = new System.Windows.Thickness(5) };
            var cancelBtn = new System.Windows.Controls.Button { Content = "Cancel", Width = 70, Margin = new System.Windows.Thickness(5) };

            var buttons = new System.Windows.Controls.StackPanel
            {
                Orientation = System.Windows.Controls.Orientation.Horizontal,
                HorizontalAlignment = System.Windows.HorizontalAlignment.Center,
                VerticalAlignment = System.Windows.VerticalAlignment.Bottom,
                Margin = new System.Windows.Thickness(0, 10, 0, 10)
            };

            buttons.Children.Add(yesBtn);
            buttons.Children.Add(noBtn);
            buttons.Children.Add(cancelBtn);

            var content = new System.Windows.Controls.StackPanel();
            content.Children.Add(new System.Windows.Controls.TextBlock
            {
                Text = "Changes detected.\nDo you want to save before exit?",
                TextAlignment = System.Windows.TextAlignment.Center,
                Margin = new System.Windows.Thickness(10)
            });
            content.Children.Add(buttons);
            window.Content = content;

            yesBtn.Click += (s, e) => { tcs.SetResult("Yes"); window.Close(); };
            noBtn.Click += (s, e) => { tcs.SetResult("No"); window.Close(); };
            cancelBtn.Click += (s, e) => { tcs.SetResult("Cancel"); window.Close(); };

            // Show returns immediately; the caller waits on the returned task instead of on the
            // window.
            window.Show();
            return tcs.Task;
        }

        private void StrategyDataGrid_AddingNewDataItem(object sender, Telerik.Windows.Controls.GridView.GridViewAddingNewEventArgs e)
        {
            // Assumes DataContext is a MainViewModel; otherwise this dereference throws.
            var vm = (this.DataContext as MainViewModel).CoolingStrategyVM;

            if (e.NewObject is not ValrolorCoolingStrategy newStrategy)
                return;

            using var db = new AppDbContext();
            // All strategies are read untracked into memory and the pair match is done in LINQ to
            // Objects, so the check sees only rows already saved to the database, not unsaved grid
            // rows.
            var exists = db.ValrolorCoolingStrategies.AsNoTracking().ToList()
                .Any(s => s.SteelGrade == newStrategy.SteelGrade && s.Thickness == newStrategy.Thickness);

            if (exists)
            {
                e.Cancel = true; // جلوگیری از ایجاد ردیف جدید
                Telerik.Windows.Controls.RadWindow.Alert(new Telerik.Windows.Controls.DialogParameters
                {
                    Header = "Error",
                    Content = $"Cannot add. Grade={newStrategy.SteelGrade} and Thickness={newStrategy.Thickness} already exist."
                });
            }
            // Runs whether or not the add was cancelled above.
            vm.HasChanges = true;
        }




        private void StrategyDataGrid_CellEditEnded(object sender, GridViewCellEditEndedEventArgs e)
        {
            var vm = (this.DataContext as MainViewModel).CoolingStrategyVM;

            if (e.Cell.DataContext is ValrolorCoolingStrategy editedStrategy)
            {
                using var db = new AppDbContext();
                // Same in-memory check as when adding, but excluding the row's own Id so a row
                // keeping its current Grade and Thickness does not collide with itself; editing
                // row Id 5 with unchanged values matches only Id 5 and passes.
                var exists = db.ValrolorCoolingStrategies.AsNoTracking().ToList()
                    .Any(s => s.SteelGrade == editedStrategy.SteelGrade &&
                              s.Thickness == editedStrategy.Thickness &&
                              s.Id != editedStrategy.Id); // مستثنی بودن خودش

                if (exists)
                {
                    (sender as RadGridView).CancelEdit();
                    RadWindow.Alert(new DialogParameters
                    {
                        Header = "Error",
                        Content = "Cannot update. Same Grade and Thickness already exist."
                    });
                }
                vm.HasChanges = true;
            }

        }


        private void StrategyDataGrid_CellValidating(object sender, GridViewCellValidatingEventArgs e)
        {
            // The column is matched by its header text, so renaming the Grade header turns this
            // check off.
            if (e.Cell.Column.Header.ToString() == "Grade")
            {
                // A null NewValue passes null to TryParse, which fails, so an emptied Grade cell
                // is rejected too; "12" passes, "12a" fails.
                if (!int.TryParse(e.NewValue?.ToString(), out _))

                {

                    e.IsValid = false;

                    e.ErrorMessage = "Only numeric values allowed!";

                }

            }

        }
    }
}
