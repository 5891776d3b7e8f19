/*
 * Lets a WPF screen list, edit, save, delete and reload cooling strategy rows kept in one
 * observable collection that the view binds to. The constructor builds the commands and starts
 * LoadCoolingStrategies, which queries the database on a worker thread and fills the collection
 * through the dispatcher. RefreshCommand repeats the load synchronously through
 * CoolingStrategyService. SaveAllChanges writes the whole collection in one context after
 * rejecting any steel grade and thickness pair that repeats. DeleteStrategy removes a row only
 * after the user confirms. Database errors are caught and shown in Telerik dialogs instead of
 * being thrown to callers.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Input;
using System.Windows.Threading;
using DataLayer.Models.Database;
using GalaSoft.MvvmLight.Command;
using Microsoft.EntityFrameworkCore;
using ZalraTro.Models;
using Valrolor.Services;
using Telerik.Windows.Controls;

namespace ZalraTro.ViewModels;

public class CoolingStrategyViewModel : ViewModelBase, INotifyPropertyChanged
{
    /// <summary>
    /// Used by delete and refresh; the first load and the save open their own AppDbContext instead.
    /// </summary>
    private readonly CoolingStrategyService _strategyService;

    #region Cooling Strategy Section
    private ObservableCollection<ValrolorCoolingStrategy> _coolingStrategies;

    public ObservableCollection<ValrolorCoolingStrategy> CoolingStrategies
    {
        get => _coolingStrategies;
        set
        {
            if (Equals(_coolingStrategies, value)) return;
            _coolingStrategies = value;
            // A new instance also notifies RefreshCommand, so bindings read the command again;
            // assigning the same instance raises nothing.
            OnPropertyChanged(nameof(RefreshCommand));
            OnPropertyChanged(nameof(CoolingStrategies));
        }
    }

    private string _steelGrade = string.Empty;

    /// <summary>
    /// Fixed choice list with ids 1 to 3; it has no setter, so bindings always see this same
    /// instance.
    /// </summary>
    public ObservableCollection<StrategyMode> StrategyModes { get; } = new(new[]
    {
        new StrategyMode { Id = 1, Name = "fast" },
        new StrategyMode { Id = 2, Name = "late" },
        new StrategyMode { Id = 3, Name = "isothermal" }
    });

    #endregion

    public CoolingStrategyViewModel(CoolingStrategyService strategyService)
    {
        _strategyService = strategyService;

        // The collection must exist before LoadCoolingStrategies runs, because its dispatcher
        // callback clears and refills this instance rather than replacing it.
        CoolingStrategies = new ObservableCollection<ValrolorCoolingStrategy>();
        SaveCommand = new RelayCommand(SaveAllChanges);
        DeleteCommand = new RelayCommand<ValrolorCoolingStrategy>(DeleteStrategy);
        // Returns without waiting; rows are added later through the dispatcher.
        LoadCoolingStrategies();
    }
    /// <summary>
    /// Sets IsLoading, reads every row ordered by steel grade then thickness on a pool thread, and
    /// hands the list to the UI thread, because an ObservableCollection bound to WPF controls has
    /// to be changed on the dispatcher thread.
    /// </summary>
    public void LoadCoolingStrategies()
    {
        IsLoading = true;

        Task.Run(() =>
        {
            // Background thread: fetch data from DB
            List<ValrolorCoolingStrategy> strategies;
            try
            {
                // A fresh context for each load, disposed when the try block ends, so no tracked
                // entities outlive the query.
                using var context = new AppDbContext();
                strategies = context.ValrolorCoolingStrategies
                    .OrderBy(s => s.SteelGrade)
                    .ThenBy(s => s.Thickness)
                    .ToList();
                // Holds the worker another second after the query, so on success IsLoading stays
                // true at least that long.
                Thread.Sleep(1000);
            }
            catch (Exception)
            {
                // Show error dialog on UI thread
                Application.Current.Dispatcher.Invoke(() =>
                {
                    RadWindow.Alert(new DialogParameters
                    {
                        Content = "Error accessing the database. Please check your connection and try again.",
                        Header = "Database Error",
                        OkButtonContent = "OK"
                    });
                });

                // An empty list lets the UI step below still run, clearing the grid and resetting
                // IsLoading after a failed query.
                strategies = new List<ValrolorCoolingStrategy>();
            }

            // Switch to UI thread to update ObservableCollection
            Application.Current.Dispatcher.Invoke(() =>
            {
                // Clearing and then adding keeps the bound instance; each Add raises its own
                // collection change.
                CoolingStrategies.Clear();
                foreach (var strategy in strategies)
                    CoolingStrategies.Add(strategy);

                // Reset here, on the UI thread, only after all rows are in, on both the success
                // and the failure path.
                IsLoading = false;
            });
        });
    }

    public string SteelGrade
    {
        get => _steelGrade;
        set
        {
            // Ordinal comparison: a change of letter case alone counts as a new value and
            // notifies.
            if (string.Equals(_steelGrade, value, StringComparison.Ordinal)) return;
            _steelGrade = value;
            OnPropertyChanged();
        }
    }

    private decimal _thickness;
    private byte _strategy;
    private short _coolingRate1;
    private short _coolingRate2;
    private decimal _isothermalTime;
    private decimal _isothermalTemp;
    private decimal _ct;
    private string _station = string.Empty;
    private string _operator = string.Empty;
    private bool _useFeedback;
    private int _id;
    private ValrolorCoolingStrategy? _selectedStrategy;
    private bool _isDuplicate;
    private bool _isLoading;

    /// <summary>
    /// Each setter returns early on an equal value, so bindings get PropertyChanged only for real
    /// changes; decimal.Equals treats 1.0 and 1.00 as equal, so typing 1.00 over 1.0 raises
    /// nothing.
    /// </summary>
    public decimal Thickness
    {
        get => _thickness;
        set
        {
            if (decimal.Equals(_thickness, value)) return;
            _thickness = value;
            OnPropertyChanged();
        }
    }

    public byte Strategy
    {
        get => _strategy;
        set
        {
            if (_strategy == value) return;
            _strategy = value;
            OnPropertyChanged();
        }
    }

    public short CoolingRate1
    {
        get => _coolingRate1;
        set
        {
            if (_coolingRate1 == value) return;
            _coolingRate1 = value;
            OnPropertyChanged();
        }
    }

    public short CoolingRate2
    {
        get => _coolingRate2;
        set
        {
            if (_coolingRate2 == value) return;
            _coolingRate2 = value;
            OnPropertyChanged();
        }
    }

    public decimal IsothermalTime
    {
        get => _isothermalTime;
        set
        {
            if (decimal.Equals(_isothermalTime, value)) return;
            _isothermalTime = value;
            OnPropertyChanged();
        }
    }

    public decimal IsothermalTemp
    {
        get => _isothermalTemp;
        set
        {
            if (decimal.Equals(_isothermalTemp, value)) return;
            _isothermalTemp = value;
            OnPropertyChanged();
        }
    }

    public decimal Ct
    {
        get => _ct;
        set
        {
            if (decimal.Equals(_ct, value)) return;
            _ct = value;
            OnPropertyChanged();
        }
    }

    public bool UseFeedback
    {
        get => _useFeedback;
        set
        {
            if (_useFeedback == value) return;
            _useFeedback = value;
            OnPropertyChanged();
        }
    }

    public string Station
    {
        get => _station;
        set
        {
            if (string.Equals(_station, value, StringComparison.Ordinal)) return;
            _station = value;
            OnPropertyChanged();
        }
    }

    public string Operator
    {
        get => _operator;
        set
        {
            if (string.Equals(_operator, value, StringComparison.Ordinal)) return;
            _operator = value;
            OnPropertyChanged();
        }
    }

    public int Id
    {
        get => _id;
        set
        {
            if (_id == value) return;
            _id = value;
            OnPropertyChanged();
        }
    }

    public ValrolorCoolingStrategy? SelectedStrategy
    {
        get => _selectedStrategy;
        set
        {
            if (Equals(_selectedStrategy, value)) return;
            _selectedStrategy = value;
            OnPropertyChanged();
        }
    }

    public bool IsDuplicate
    {
        get => _isDuplicate;
        set
        {
            if (_isDuplicate != value)
            {
                _isDuplicate = value;
                OnPropertyChanged();
            }
        }
    }

    /// <summary>
    /// True from the start of LoadCoolingStrategies until its dispatcher callback finishes;
    /// RefreshCoolingStrategies shows a wait cursor instead and leaves this alone.
    /// </summary>
    public bool IsLoading
    {
        get => _isLoading;
        set
        {
            if (_isLoading == value) return;
            _isLoading = value;
            OnPropertyChanged();
        }
    }

    private bool _hasChanges;

    public bool HasChanges
    {
        get => _hasChanges;
        set
        {
            if (_hasChanges == value) return;
            _hasChanges = value;
            OnPropertyChanged();
        }
    }

    public ICommand SaveCommand { get; }
    public ICommand DeleteCommand { get; }

    private ICommand? _refreshCommand;

    /// <summary>
    /// Created on first read and then cached, so every binding gets the same command instance.
    /// </summary>
    public ICommand RefreshCommand =>
        _refreshCommand ??= new RelayCommand(RefreshCoolingStrategies);

    /// <summary>
    /// Runs on the calling thread. It checks every row for a repeated steel grade and thickness,
    /// then updates rows whose Id is already stored and adds the rest, committing them with a
    /// single SaveChanges.
    /// </summary>
    public void SaveAllChanges()
    {
        // A copy of the current rows; both loops and the success count use it.
        var strategies = CoolingStrategies.ToList();
        List<string> duplicateMessages = new();

        try
        {
            using var context = new AppDbContext();

            // AsNoTracking reads the stored values for comparison only; the context tracks nothing
            // from this query.
            var existingStrategies = context.ValrolorCoolingStrategies.AsNoTracking().ToList();

            foreach (var strategy in strategies)
            {
                // A stored row with another Id but the same grade and thickness is a clash; the Id
                // test lets a row match its own stored copy. Stored values are compared, so two
                // rows that swap grades in one edit are both flagged.
                var existsInDb = existingStrategies.Any(s =>
                    s.SteelGrade == strategy.SteelGrade &&
                    s.Thickness == strategy.Thickness &&
                    s.Id != strategy.Id);

                // Skips the row itself, so two new rows both set to grade S355 and thickness 12
                // each flag the other.
                var existsInCurrentList = strategies.Any(s =>
                    s != strategy &&
                    s.SteelGrade == strategy.SteelGrade &&
                    s.Thickness == strategy.Thickness);

                if (existsInDb || existsInCurrentList)
                {
                    duplicateMessages.Add(
                        $"Grade={strategy.SteelGrade}, Thickness={strategy.Thickness} already exist.");
                }
            }

            // Those two rows produce identical messages, and Distinct collapses them to one line;
            // any clash aborts before anything is written.
            if (duplicateMessages.Count > 0)
            {
                RadWindow.Alert(new DialogParameters
                {
                    Header = "Error",
                    Content = string.Join("\n", duplicateMessages.Distinct())
                });
                return;
            }

            foreach (var strategy in strategies)
            {
                // Reads the table again for each row and matches by Id in memory; the context
                // tracks the rows it returns, so SetValues marks the changed columns for update.
                var existing = context.ValrolorCoolingStrategies.ToList().FirstOrDefault(s => s.Id == strategy.Id);

                if (existing != null)
                {
                    // Copies the edited values onto the tracked row instead of attaching the
                    // grid's own object.
                    context.Entry(existing).CurrentValues.SetValues(strategy);
                }
                else
                {
                    // Rows with no stored match are inserted as new entities.
                    context.ValrolorCoolingStrategies.Add(strategy);
                }
            }

            // One call commits all updates and inserts together.
            context.SaveChanges();

            // The count covers every row in the list, changed or not: with 5 rows and one edit it
            // still reports 5.
            RadWindow.Alert(new DialogParameters
            {
                Header = "Success",
                Content = $"✅ {strategies.Count} record(s) saved successfully."
            });
        }
        catch (Exception ex)
        {
            // Any failure, including one from SaveChanges, lands here; the grid keeps its edited
            // values.
            RadWindow.Alert(new DialogParameters
            {
                Header = "Database Error",
                Content = "Unable to save data. Please check your database connection.\nError: " + ex.Message
            });
        }
    }


    // ------------------ DELETE ------------------
    private void DeleteStrategy(ValrolorCoolingStrategy? strategy)
    {
        // A null row is ignored without a dialog.
        if (strategy is null)
        {
            return;
        }

        // The delete runs in the dialog's Closed callback after the user answers; only a
        // DialogResult of true goes ahead, and any other result leaves the row.
        RadWindow.Confirm(new DialogParameters
        {
            Content = $"Are you sure to delete SteelGrade='{strategy.SteelGrade}' and Thickness='{strategy.Thickness}'?",
            Header = "Confirm",
            OkButtonContent = "Yes",
            CancelButtonContent = "No",
            Closed = (s, args) =>
            {
                if (args.DialogResult == true) // User confirmed
                {
                    try
                    {
                        // The service deletes first, and the row leaves the grid only if that call
                        // returns normally.
                        _strategyService.DeleteCoolingStrategy(strategy);
                        CoolingStrategies.Remove(strategy);
                        RadWindow.Alert(new DialogParameters { Content = "✅ Record deleted successfully" });
                    }
                    catch (DbUpdateConcurrencyException)
                    {
                        // On a concurrency failure the row is still dropped from the grid and the
                        // user is told it changed elsewhere.
                        CoolingStrategies.Remove(strategy);
                        RadWindow.Alert(new DialogParameters
                            { Content = "⚠ Record already deleted or modified by another user!" });
                    }
                    catch (Exception ex)
                    {
                        // Other errors keep the row in the grid.
                        RadWindow.Alert(new DialogParameters
                        {
                            Header = "Database Error",
                            Content = "Unable to delete data. Please check your database connection.\nError: " + ex.Message
                        });
                    }
                }
            }
        });
    }

    /// <summary>
    /// Hides the base class's event; because this class itself lists INotifyPropertyChanged,
    /// interface subscribers such as WPF bindings attach here, and OnPropertyChanged raises only
    /// this event.
    /// </summary>
    public new event PropertyChangedEventHandler? PropertyChanged;

    /// <summary>
    /// CallerMemberName fills in the calling property's name when no name is passed.
    /// </summary>
    protected void OnPropertyChanged([CallerMemberName] string? name = null)
        => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));

    /// <summary>
    /// Synchronous reload on the UI thread through the service; unlike LoadCoolingStrategies it
    /// blocks the window and leaves IsLoading unchanged.
    /// </summary>
    private void RefreshCoolingStrategies()
    {
        try
        {
            // Optional: show busy cursor
            Mouse.OverrideCursor = Cursors.Wait;

            // Clear current data to force refresh
            CoolingStrategies.Clear();

            // Get fresh data from database
            var strategies = _strategyService.GetCoolingStrategy();

            // The grid was already cleared, so a null or empty result leaves it empty; the finally
            // block still restores the cursor after this return.
            if (strategies == null || !strategies.Any())
            {
                RadWindow.Alert(new DialogParameters
                {
                    Header = "Info",
                    Content = "No records found in database."
                });
                return;
            }

            // Populate the ObservableCollection again
            foreach (var strategy in strategies.OrderBy(s => s.SteelGrade).ThenBy(s => s.Thickness).ToList())
            {
                // Same order as the first load: steel grade, then thickness.
                CoolingStrategies.Add(strategy);
            }
        }
        catch (Exception ex)
        {
            // A failure also leaves the grid empty, since the clear happened before the query.
            RadWindow.Alert(new DialogParameters
            {
                Header = "Database Error",
                Content = "Could not refresh data. Please check your connection.\nError: " + ex.Message
            });
        }
        finally
        {
            Mouse.OverrideCursor = null; // restore cursor
        }
    }
}
